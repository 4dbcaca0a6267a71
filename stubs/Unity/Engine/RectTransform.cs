// Stand-in for the Unity engine: RectTransform, the Transform of a UI element. Nothing is added to Transform:
// scripts only hold it in fields. GameObjects are made with a plain Transform, never with this one.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
    }
}
