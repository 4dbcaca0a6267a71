/*
 * A Unity component that holds only a public array of ShopItem entries.
 */
using LanvoRix;

public class ShopItems : UnityEngine.MonoBehaviour {
    public ShopItem[] items;
}
