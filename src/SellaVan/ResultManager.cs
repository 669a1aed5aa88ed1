/*
 * Shows the last score from GameData.Score on the results screen. It offers two buttons: one
 * reloads the game scene and the other returns to the main menu, using the scene names set on the
 * component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace SellaVan
{
    public class ResultManager : MonoBehaviour
    {
        public Text Score;

        public Button RetryButton;
        public Button MainMenuButton;

        public string MainMenuSceneName = "MainMenu";
        public string GameSceneName     = "Game";

        // Use this for initialization
        void Start ()
        {
            GooglePlayGames.OurUtils.PlayGamesHelperObject.CreateObject();

            if (RetryButton != null)
                RetryButton.onClick.AddListener(OnRetryClicked);

            if (MainMenuButton != null)
                MainMenuButton.onClick.AddListener(OnMainMenuClicked);

            if (Score != null)
                Score.text = string.Empty + GameData.Score;
        }

        void OnRetryClicked()
        {
            SceneManager.LoadScene(GameSceneName);
        }

        void OnMainMenuClicked()
        {
            SceneManager.LoadScene(MainMenuSceneName);
        }
    }
}
