// The scene registry: names and build indices, as the engine's build settings would list them.
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene("Splash", 0, BuildSplash);
            Engine.RegisterScene("Game", 1, BuildGame);
            Engine.RegisterScene("MainMenu", 2, BuildMainMenu);
            Engine.RegisterScene("Result", 3, BuildResult);
            Engine.RegisterScene("Standalone", 4, BuildStandalone);
            Engine.RegisterScene("TestAnimation", 5, BuildTestAnimation);
        }
    }
}
