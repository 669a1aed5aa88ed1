// Stand-in for the engine's ads service (UnityEngine.Advertisements): only the show-result values
// the scripts name.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}
