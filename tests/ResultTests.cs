/*
 * Loads the Result scene with a set score and checks the shown score and the scene each button
 * loads.
 */
using SellaVan;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ResultTests : SceneTest
    {
        [Fact] // R1
        public void R1_ShowsScoreRetryLoadsGameMainMenuLoadsMainMenu()
        {
            // Set before Load so the scene shows it, and reset to 0 in finally so later tests
            // start without a score.
            GameData.Score = 4321;
            try
            {
                Load("Result");
                Assert.Contains("Score \"4321\"", Screen("Canvas"));
            }
            finally { GameData.Score = 0; }

            Run("click Canvas/RetryButton");
            Assert.Equal("Game", Engine.CurrentScene);
            // The scene command reloads Result before the second button is tried.
            Run("scene Result", "click Canvas/MainMenuButton");
            Assert.Equal("MainMenu", Engine.CurrentScene);
        }
    }
}
