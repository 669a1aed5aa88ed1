// Scene TestAnimation (5): TestAnimation's cube (turning with ActRotatorExample) and UI object,
// each with two clips (left/right first, up/down second).
using CodeStage.AntiCheat.Examples;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildTestAnimation()
        {
            var test = Build.Add<TestAnimation>("TestAnimation");

            var cube = Build.Obj("Cube");
            Build.Animation(cube, "CubeLeftRight", "CubeUpDown");
            cube.AddComponent<ActRotatorExample>().speed = 90;
            test.CubeTest = cube;

            var canvas = Build.Obj("Canvas");
            var ui = Build.Text("UITest", canvas, "UI Test").gameObject;
            Build.Animation(ui, "UILeftRight", "UIUpDown");
            test.UITest = ui;
        }
    }
}
