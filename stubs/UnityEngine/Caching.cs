// Stand-in for UnityEngine.Caching: the engine's cache of downloaded asset bundles. Nothing is
// downloaded here, so the cache is always empty and cleaning it succeeds.
namespace UnityEngine
{
    public static class Caching
    {
        public static bool CleanCache() { return true; }
    }
}
