/*
 * Checks the TestAnimation scene: keys A and S put the cube's two clips on screen, Z and X do the
 * same for the Canvas/UITest element, and the cube turns 90 degrees about y in one second.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TestAnimationTests : SceneTest
    {
        [Fact] // T1
        public void T1_KeysPlayFirstAndSecondClipsAndCubeTurnsAtSpeed()
        {
            Load("TestAnimation");
            Assert.DoesNotContain("Cube", Screen());

            Run("key A");
            Assert.Contains("Cube anim:CubeLeftRight", Screen());
            Run("key S");
            Assert.Contains("Cube anim:CubeUpDown", Screen());
            Run("key Z");
            Assert.Contains("anim:UILeftRight", Screen("Canvas/UITest"));
            Run("key X");
            Assert.Contains("anim:UIUpDown", Screen("Canvas/UITest"));

            var cube = GameObject.Find("Cube").transform;
            var before = cube.localEulerAngles.y;
            Run("wait 1");
            // Adding 360 before the modulo keeps the turn positive across the wrap, so going from
            // 300 to 30 gives (30 - 300 + 360) % 360 = 90.
            Assert.Equal(90f, (cube.localEulerAngles.y - before + 360f) % 360f, 2);
        }
    }
}
