/*
 * Gates startup first on a remote version check and then on Google Play Games sign-in before
 * loading the main menu scene. Start hides the update and no-internet panels and starts LoadJSON,
 * which fetches a JSON document and then shows the update panel, shows the retry panel, or
 * schedules Initialize. Initialize activates Play Games and, depending on the saved autologin and
 * skiplogin flags, either authenticates or goes straight to GoToMainMenu; both GoToMainMenu and
 * OnAuthComplete are virtual for subclasses.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using UnityEngine.UI;
using GooglePlayGames.OurUtils;

namespace SellaVan
{
    public class SplashScrManager : MonoBehaviour
    {
        public int CurrentBundleIdentifier;	
        public string MainMenuScene;
        public string VersionCheckUrl;
        public string StoreUrl;
        public GameObject VersionUpdateLabel;
        public Button UpdateButton;
        public GameObject NoInternetLabel;
        public Button TryAgainButton;

        private bool _authResult = false;
        private bool _skipLogin = false;
        private bool _autoLogin = false;

        private void Start()
        {
            //hide the version update label
            if (VersionUpdateLabel != null)
            {
                VersionUpdateLabel.SetActive(false);
            }
            //add onclick event in button
            if (UpdateButton != null)
            {
                UpdateButton.onClick.AddListener(OnUpdateClicked);
            }
            //hide no internet connection label
            if (NoInternetLabel != null)
            {
                NoInternetLabel.SetActive(false);
            }
            //add onclick event in try again button
            if (TryAgainButton != null)
            {
                TryAgainButton.onClick.AddListener(OnTryAgainClicked);
            }

            CheckVersion();
        }

        private void CheckVersion()
        {
            StartCoroutine(LoadJSON());
        }

        IEnumerator LoadJSON()
        {
            WWW www = new WWW(VersionCheckUrl);

            // Waits at most about 10 seconds of frame time; a timeout leaves isDone false, which
            // falls to the no-internet branch below, just as a download error does.
            float _timeOutCount = 10f;
            do
            {
                _timeOutCount -= Time.deltaTime;
                yield return null;
            } while (_timeOutCount > 0f && !www.isDone);

            if (www.isDone && www.error == null)
            {
                JSONObject jsonObject = new JSONObject(www.text);

                // Compares the numeric minimum_version field with CurrentBundleIdentifier. With a
                // minimum of 12 and a current value of 11, the update panel appears and startup
                // stops there; a current value of 12 or higher continues to Initialize after half
                // a second.
                if (jsonObject["minimum_version"].n > CurrentBundleIdentifier)
                {
                    //show version update label
                    VersionUpdateLabel.SetActive(true);
                }
                else
                {
                    Invoke("Initialize", 0.5f);
                }
            }
            else
            {
                NoInternetLabel.SetActive(true);
            }
        }

        //update button online store
        private void OnUpdateClicked()
        {
            Application.OpenURL(StoreUrl);
        }

        //retry the version check
        private void OnTryAgainClicked()
        {
            NoInternetLabel.SetActive(false);
            CheckVersion();
        }

        private void Initialize()
        {
            // Activate the Google Play Games platform
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();

            PlayGamesHelperObject.CreateObject();

            _skipLogin = PlayerPrefs.GetInt("skiplogin", 0) == 1;
            _autoLogin = PlayerPrefs.GetInt("autologin", 0) == 1;

            // Authenticates unless the player declined earlier. A first launch has both flags at 0
            // and signs in; after a failed first attempt skiplogin is 1 and autologin is 0, so
            // later launches go straight to the menu.
            if (_autoLogin || !_skipLogin)
            {
                Social.localUser.Authenticate((bool success) =>
                {
                    _authResult = success;
                    // The sign-in callback is not assumed to run on the game thread, so the result
                    // is stored in _authResult and handled there.
                    PlayGamesHelperObject.RunOnGameThread(OnAuthCompleteInternal);
                });
            }
            else
            {
                GoToMainMenu();
            }
        }

        private void OnAuthCompleteInternal()
        {
            bool success = _authResult;
            // Success remembers the sign-in. A failure sets skiplogin only when autologin was not
            // already set, so a player who once signed in is asked again on the next launch.
            if (success)
            {
                PlayerPrefs.SetInt("autologin", 1);
                PlayerPrefs.SetInt("skiplogin", 0);
            }
            else if (!_autoLogin)
            {
                PlayerPrefs.SetInt("skiplogin", 1);
            }

            OnAuthComplete(success);
            // The menu loads whether or not sign-in succeeded.
            GoToMainMenu();
        }

        public virtual void OnAuthComplete(bool success)
        {

        }

        public virtual void GoToMainMenu()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(MainMenuScene);
        }
    }
}
