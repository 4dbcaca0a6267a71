// Stand-in for NGUI: UISlider, a bar filled to a value from 0 to 1. Data only; nothing is drawn.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    [SerializeField] float mValue;

    /// <summary>The fill, clamped to 0..1.</summary>
    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}
