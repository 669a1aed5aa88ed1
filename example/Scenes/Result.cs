// Scene Result (3): ResultManager with the score text, Retry and Main Menu.
using SellaVan;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildResult()
        {
            var canvas = Build.Obj("Canvas");
            var manager = Build.Add<ResultManager>("ResultManager");
            manager.Score = Build.Text("Score", canvas);
            manager.RetryButton = Build.Button("RetryButton", canvas, "Retry");
            manager.MainMenuButton = Build.Button("MainMenuButton", canvas, "Main Menu");
        }
    }
}
