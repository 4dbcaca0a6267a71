// Stand-in for the Unity engine: the namespace UnityEngine.Assertions, which a script imports and uses nothing of.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
