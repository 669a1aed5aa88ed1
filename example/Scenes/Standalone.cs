// Scene Standalone: built in code as the engine's scene file would hold it.
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildStandalone()
        {
        }
    }
}
