// Stand-in for the native share-sheet plugin: a share is logged.
using UnityEngine;

public static class SocialPluginManager
{
    public static void ShareWin()
    {
        Debug.Log("SocialPluginManager: share win");
    }
}
