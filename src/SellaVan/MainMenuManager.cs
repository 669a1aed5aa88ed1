/*
 * Drives the main menu. Start wires button listeners, and Play loads the game scene. The Google
 * Play submenu opens only for an authenticated Social user, and a click while signed out starts
 * sign-in instead. The sign-in result is stored in _authResult and handed to the main thread,
 * where login preferences are saved and the virtual OnAuthComplete hook runs. Logout signs out,
 * hides the submenu and calls OnLogoutComplete, so subclasses can react to both events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace SellaVan
{
    public class MainMenuManager : MonoBehaviour
    {
        public Button PlayButton;
        public Button GooglePlayButton;
        public GameObject GooglePlayMenu;
        public Button LeaderboardButton;
        public Button AchievementButton;
        public Button LogoutButton;
        public string GameSceneName = "Game";           // Scene name of the main game

        /// <summary>
        /// Carries the sign-in result from the authentication callback to OnAuthCompleteInternal on
        /// the game thread.
        /// </summary>
        private bool _authResult = false;

        // Before any Start methods are called
        void Awake ()
        {
            if(PlayButton == null)
                Debug.LogWarning("MainMenuManager - PlayButton variable is not assigned");

            if(GooglePlayButton == null)
                Debug.LogWarning("MainMenuManager - GooglePlayButton variable is not assigned");

            if(GooglePlayMenu == null)
                Debug.LogWarning("MainMenuManager - GooglePlayMenu variable is not assigned");

            if(LeaderboardButton == null)
                Debug.LogWarning("MainMenuManager - LeaderboardButton variable is not assigned");

            if(AchievementButton == null)
                Debug.LogWarning("MainMenuManager - AchievementButton variable is not assigned");

            if(LogoutButton == null)
                Debug.LogWarning("MainMenuManager - LogoutButton variable is not assigned");
        }

        // Use this for initialization
        void Start ()
        {
            // Creates the helper object that RunOnGameThread uses in OnGPGButtonClicked.
            GooglePlayGames.OurUtils.PlayGamesHelperObject.CreateObject();

            if(PlayButton != null)
                PlayButton.onClick.AddListener(OnPlayButtonClicked);

            if(GooglePlayButton != null)
                GooglePlayButton.onClick.AddListener(OnGPGButtonClicked);
            
            if(GooglePlayMenu != null)
                GooglePlayMenu.SetActive(false);

            if(LeaderboardButton != null)
                LeaderboardButton.onClick.AddListener(OnLeaderboardClicked);

            if(AchievementButton != null)
                AchievementButton.onClick.AddListener(OnAchievementClicked);

            if(LogoutButton != null)
                LogoutButton.onClick.AddListener(OnLogoutClicked);

            if(GooglePlayMenu != null)
                GooglePlayMenu.SetActive(false);
        }

        // Update is called once per frame
        void Update () {

        }

        void OnPlayButtonClicked()
        {
            SceneManager.LoadScene(GameSceneName);
        }

        void OnGPGButtonClicked()
        {
            // An already signed-in user gets the submenu at once, without another authentication
            // round.
            if (Social.localUser.authenticated)
            {
                if(GooglePlayMenu != null)
                    GooglePlayMenu.SetActive(true);
            }
            else
            {
                // The callback does not open the submenu itself. After a successful sign-in, the
                // menu appears only through an OnAuthComplete override or a second click.
                Social.localUser.Authenticate((bool success) => {
                    _authResult = success;

                    //this callback is not on Unity's main thread so we need this 
                    //code to force the rest of the code to run in the main thread.
                    GooglePlayGames.OurUtils.PlayGamesHelperObject.RunOnGameThread(() =>
                        OnAuthCompleteInternal());
                });
            }
        }

        void OnAuthCompleteInternal()
        {
            bool success = _authResult;

            if(success)
            {
                // Only a successful sign-in writes these PlayerPrefs keys. A failure leaves both
                // keys as they were.
                PlayerPrefs.SetInt("autologin", 1);
                PlayerPrefs.SetInt("skiplogin", 0);
            }

            OnAuthComplete(success);
        }

        void OnLeaderboardClicked()
        {
            Social.ShowLeaderboardUI();
        }

        void OnAchievementClicked()
        {
            Social.ShowAchievementsUI();
        }

        void OnLogoutClicked()
        {
            // Signs out through the Play Games platform instance rather than through Social.
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            if(GooglePlayMenu != null)
                GooglePlayMenu.SetActive(false);
            OnLogoutComplete();
        }

        /// <summary>
        /// Empty hooks for subclasses. This one receives the sign-in result on the main thread.
        /// </summary>
        public virtual void OnAuthComplete(bool success)
        {

        }

        public virtual void OnLogoutComplete()
        {

        }
    }   // End of MainMenuManager class definition
}
