// Stand-in for Unity Ads (UnityEngine.Advertisements): imported by the game but unused, so only the namespace exists.
namespace UnityEngine.Advertisements
{
    internal static class Placeholder { }
}
