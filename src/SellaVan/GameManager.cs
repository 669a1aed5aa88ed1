/*
 * Runs the main menu and global input for the quiz game as a scene singleton. On Start it restores
 * total score, perfect and complete counts from obscured prefs, pushes the stored score to the
 * leaderboard, wires each menu button to its handler plus a click sound, and sets which panels
 * begin visible. Opening and closing panels is delegated to AnimationManager, while QuizManager,
 * PowerUpManager and LiveShopManager are read on each Escape press so the key closes whichever
 * overlay is on top. Leaderboard submission and speed-hack detection report back through the
 * public OnScoreSubmitted and OnSpeedHackDetected delegates, with callbacks moved to the game
 * thread before subscribers run.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using UnityEngine.UI;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

namespace SellaVan
{
	public class GameManager : MonoBehaviour 
	{
		// Instance
		private static GameManager instance;
		/// <summary>
		/// Returns the registered instance, or creates a new GameObject with a GameManager if none
		/// exists; such an object has no Inspector references, so every null-checked button and
		/// panel in its Start is skipped.
		/// </summary>
		public static GameManager Instance
		{
			get
			{
				if (instance == null)
				{
					Debug.Log("Generate new GameManager");
					instance = (new GameObject("GameManager")).AddComponent<GameManager>();
				}
				return instance;
			}
		}
		
		// Scene Names
		[Header("Scenes")]
		public string GameSceneName;
		
		
		// Menus
		[Header("Menus and Buttons")]
		public GameObject MainMenu;
		public Button OpenCurtainButton;
		public Button OptionButton;
		public Button ExitOptionButton;
		public GameObject OptionMenu;
		public Button ExitQuitButton;
		public GameObject QuitMenu;
		public Button AboutUsButton;
		public Button ExitAboutUs;
		public GameObject AboutUsLabel;
		public Button VoucherButton;
		public Button HelpButton;
		public Button ExitHelpButton;
		public GameObject HelpLabel;
		
		// Google Play
		[Header("Google Play")]
		public Button LeaderboardButton;
		public Button AchievementButton;
		public string DefaultLeaderboard = "YOUR_LEADERBOARD_ID";

        /// <summary>
        /// Raised on the game thread with the success flag after a leaderboard report finishes;
        /// never raised when the local user is not authenticated, since no report is made then.
        /// </summary>
        public System.Action<bool> OnScoreSubmitted;

        private System.Action _onSpeedHackDetected;
        /// <summary>
        /// Detection runs only while a handler is attached. With +=, the first subscriber turns a
        /// null delegate non-null and starts SpeedHackDetector, and removing the last one with -=
        /// sets it back to null and stops it. Replacing one non-null handler with another leaves
        /// the detector as it is.
        /// </summary>
        public System.Action OnSpeedHackDetected
        {
            get
            {
                //We only enable if someone subscribe
                return _onSpeedHackDetected;
            }

            set
            {
                if (_onSpeedHackDetected == null && value != null)
                {
                    Debug.Log("SpeedHackDetector started");
                    SpeedHackDetector.StartDetection(OnSpeedHackDetectedInternal);
                }
                else if (_onSpeedHackDetected != null && value == null)
                {
                    Debug.Log("SpeedHackDetector stopped");
                    SpeedHackDetector.StopDetection();
                }
                _onSpeedHackDetected = value;
            }
        }
		
		/// <summary>
		/// Registers this object as the instance, then loads saved progress; keys missing from
		/// prefs read as 0, so a first launch submits a score of 0.
		/// </summary>
		private void Start ()
		{
			instance = this;
			GameData.TotalScore = ObscuredPrefs.GetLong (PlayerData.TOTAL_SCORE_KEY, 0);
            SubmitScoreToLeaderboard(GameData.TotalScore);
            
            GameData.TotalPerfect = ObscuredPrefs.GetInt (PlayerData.ACHIEVEMENT_PERFECT, 0);
            
            GameData.TotalComplete = ObscuredPrefs.GetInt (PlayerData.ACHIEVEMENT_COMPLETE, 0);
            
			// google play service
            PlayGamesHelperObject.CreateObject ();
			
			AudioManager.Instance.PlayTitle ();
			
			if (MainMenu != null)
			{
				MainMenu.SetActive (true);
			}
			
			if (OpenCurtainButton != null)
			{
				OpenCurtainButton.gameObject.SetActive (true);
				OpenCurtainButton.onClick.AddListener (OpenCurtain);	
			}
			
			if (OptionButton != null)
			{
				// Each button gets its own handler and OnButtonClicked, so every click also plays
				// the button sound.
				OptionButton.onClick.AddListener (OnOptionClicked);
				OptionButton.onClick.AddListener (OnButtonClicked);
			}
			
			if (ExitOptionButton != null)
			{
				ExitOptionButton.onClick.AddListener (OnExitOptionClicked);
				ExitOptionButton.onClick.AddListener (OnButtonClicked);
			}
			
			if (ExitQuitButton != null)
			{
				ExitQuitButton.onClick.AddListener (OnExitQuitClicked);
				ExitQuitButton.onClick.AddListener (OnButtonClicked);
			}
			
			if (LeaderboardButton != null)
			{
				LeaderboardButton.onClick.AddListener (OnLeaderboardClicked);
				LeaderboardButton.onClick.AddListener (OnButtonClicked);
			}
			
			if (AchievementButton != null)
			{
				AchievementButton.onClick.AddListener (OnAchievementClicked);
				AchievementButton.onClick.AddListener (OnButtonClicked);
			}
			
			if (AboutUsButton != null)
			{
				AboutUsButton.onClick.AddListener (OnAboutUsClicked);
				AboutUsButton.onClick.AddListener (OnButtonClicked);
			}
			
			if (ExitAboutUs != null)
			{
				ExitAboutUs.onClick.AddListener (OnExitAboutUsClicked);
				ExitAboutUs.onClick.AddListener (OnButtonClicked);
			}
			
			// Side panels start hidden and are shown later through AnimationManager.
			if (AboutUsLabel != null)
			{
				AboutUsLabel.SetActive (false);
			}
			
			if (VoucherButton != null)
			{
				// The voucher button stays visible but cannot be clicked, and no listener is
				// attached to it.
				VoucherButton.interactable = false;	
			}
			
			if (HelpButton != null)
			{
				HelpButton.onClick.AddListener (OnHelpClicked);
				HelpButton.onClick.AddListener (OnButtonClicked);
			}
			
			if (ExitHelpButton != null)
			{
				ExitHelpButton.onClick.AddListener (OnExitHelpClicked);
				ExitHelpButton.onClick.AddListener (OnButtonClicked);
			}
			
			if (HelpLabel != null)
			{
				HelpLabel.SetActive (false);
			}
			
			if (OptionMenu != null)
			{
				OptionMenu.SetActive (false);
			}
			
			if (QuitMenu != null)
			{
				QuitMenu.SetActive (false);
			}
		}
        private void OnButtonClicked()
        {
            AudioManager.Instance.PlayButtonClick();
        }
		
		/// <summary>
		/// Clears the static reference only if it still points here, so destroying a second
		/// GameManager does not unregister the active one.
		/// </summary>
		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}
		
		/// <summary>
		/// Clears power-up effects for indices 0, 1 and 2, the same range Update passes for the
		/// three power-up shops.
		/// </summary>
		public void ExitAllPowerUpEffect ()
		{
			AnimationManager.Instance.ExitPowerUpEffect (0);
			
			AnimationManager.Instance.ExitPowerUpEffect (1);
			
			AnimationManager.Instance.ExitPowerUpEffect (2);
		}	
		
		/// <summary>
		/// Escape is resolved by a single if/else chain checked from the topmost overlay down, so
		/// one press handles only the first active item. The loading screen swallows the press,
		/// then come the reward and error labels, the live shop and the three power-up shops (0
		/// delete-key, 1 ask-audience, 2 get-all-answer, each closing its confirmation before its
		/// bar), the about panel, and finally the category or quiz canvas. Moving a branch lower
		/// would let a panel underneath react while an overlay is still open.
		/// </summary>
		private void Update ()
		{
			if (Input.GetKeyDown (KeyCode.Escape))
			{
				if (QuizManager.Instance.LoadingScreen.activeInHierarchy)
				{
					// nothing to do
				}
				else if (QuizManager.Instance.LiveRestoredLabel.activeInHierarchy)
				{
					QuizManager.Instance.CloseReward ();
				}
				else if (QuizManager.Instance.NoInternetLabel.activeInHierarchy || QuizManager.Instance.NoTrackIDLabel.activeInHierarchy)
				{
					QuizManager.Instance.OnBackToCategoryClicked ();
				}
				else if (LiveShopManager.Instance.LiveShop.activeInHierarchy)
				{
					LiveShopManager.Instance.OnBackClicked ();
				}
				else if (PowerUpManager.Instance.DeleteKeyShop.activeInHierarchy)
				{
					if (PowerUpManager.Instance.DeleteKeyConfirmation.activeInHierarchy)
					{
						AnimationManager.Instance.ExitConfirmationShop(0);
					}
					else
					{
						AnimationManager.Instance.ExitShopBar (0);
					}
				}
				else if (PowerUpManager.Instance.AskAudienceShop.activeInHierarchy)
				{
					if (PowerUpManager.Instance.AskAudienceConfirmation.activeInHierarchy)
					{
						AnimationManager.Instance.ExitConfirmationShop(1);
					}
					else
					{
						AnimationManager.Instance.ExitShopBar (1);
					}
				}
				else if (PowerUpManager.Instance.GetAllAnswerShop.activeInHierarchy)
				{
					if (PowerUpManager.Instance.GetAllAnswerConfirmation.activeInHierarchy)
					{
						AnimationManager.Instance.ExitConfirmationShop(2);
					}
					else
					{
						AnimationManager.Instance.ExitShopBar (2);
					}
				}
				else if (AboutUsLabel.activeInHierarchy)
				{
					AnimationManager.Instance.ExitAboutUs ();
				}
				else if (QuizManager.Instance.CanvasCategory.activeInHierarchy)
				{
					if (QuitMenu.activeInHierarchy)
					{
						AnimationManager.Instance.ExitQuitLabel ();					
					}
					else if (OptionMenu.activeInHierarchy)
					{
						AnimationManager.Instance.ExitSettingLabel ();
					}
					else if (HelpLabel.activeInHierarchy)
					{
						AnimationManager.Instance.ExitHelpLabel ();
					}
					else
					{
						AnimationManager.Instance.EnterQuitLabel ();
					}
				}
				else if (QuizManager.Instance.CanvasQuiz.activeInHierarchy)
				{
					if (OptionMenu.activeInHierarchy)
					{
						AnimationManager.Instance.ExitSettingLabel ();
					}
					else if (QuizManager.Instance.CompleteLabel.activeInHierarchy)
					{
						QuizManager.Instance.OnBackToCategoryClicked ();
					}
					else
					{
						QuizManager.Instance.OnBackToCategoryClicked ();
					}
				}
				else if (QuitMenu.activeInHierarchy)
				{
					AnimationManager.Instance.ExitQuitLabel ();					
				}
				else
				{
					AnimationManager.Instance.EnterQuitLabel ();
				}
			}	
		}
		
		private void OpenCurtain ()
		{
			// Disabled first so repeated clicks cannot call QuizManager.OpenCurtain again; nothing
			// here re-enables it.
			OpenCurtainButton.interactable = false;
			QuizManager.Instance.OpenCurtain ();
			AudioManager.Instance.PlayOpenCurtain ();
		}

        /// <summary>
        /// Callback handed to SpeedHackDetector by the OnSpeedHackDetected setter; it logs and
        /// forwards to whatever handlers are attached at that moment.
        /// </summary>
        private void OnSpeedHackDetectedInternal()
        {
            Debug.LogWarning("Speed hack detected");
            if (_onSpeedHackDetected != null)
            {
                _onSpeedHackDetected();
            }
        }
		
		private void OnHelpClicked ()
		{
			AnimationManager.Instance.EnterHelpLabel ();
		}
		
		private void OnExitHelpClicked ()
		{
			AnimationManager.Instance.ExitHelpLabel ();	
		}
		
		private void OnOptionClicked ()
		{
			// Settings do not open while the complete or perfect result label is showing; the
			// click sound still plays, because it is a separate listener.
			if (QuizManager.Instance.CompleteLabel.activeInHierarchy ||
			    QuizManager.Instance.PerfectLabel.activeInHierarchy)
			{
				return;
			}
			
			AnimationManager.Instance.EnterSettingLabel ();
		}
		
		private void OnAboutUsClicked ()
		{
			AnimationManager.Instance.EnterAboutUs ();
		}
		
		private void OnExitAboutUsClicked ()
		{
			AnimationManager.Instance.ExitAboutUs ();	
		}
		
		private void OnExitOptionClicked ()
		{
			AnimationManager.Instance.ExitSettingLabel ();
		}
		
		private void OnExitQuitClicked ()
		{
			AnimationManager.Instance.ExitQuitLabel ();	
		}	
		
		private void OnLeaderboardClicked ()
		{
			Social.ShowLeaderboardUI ();
		}
		
		private void OnAchievementClicked ()
		{
			Social.ShowAchievementsUI ();
		}
		
		/// <summary>
		/// Reports the score only for an authenticated local user and otherwise returns without any
		/// callback. The library callback parks the result in _isScoreSubmitSuccessTemp and queues
		/// OnScoreSubmittedInternal on the game thread to read it.
		/// </summary>
		public void SubmitScoreToLeaderboard(long score)
		{
			if (Social.localUser.authenticated)
			{
                Social.ReportScore(score, DefaultLeaderboard, (bool success) => {
                    _isScoreSubmitSuccessTemp = success;
                    PlayGamesHelperObject.RunOnGameThread(OnScoreSubmittedInternal);
				});
			}
		}

        /// <summary>
        /// Holds the last report result between the library callback and OnScoreSubmittedInternal.
        /// </summary>
        private bool _isScoreSubmitSuccessTemp;
        private void OnScoreSubmittedInternal()
        {
            if (OnScoreSubmitted != null)
            {
                OnScoreSubmitted(_isScoreSubmitSuccessTemp);
            }
        }
	}
}
