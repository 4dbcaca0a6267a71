// Stand-in for Unity UI: GridLayoutGroup, which lays its children out in a grid. Only the component itself:
// scripts use it as the parent of the items they add; no layout is computed.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour
    {
    }
}
