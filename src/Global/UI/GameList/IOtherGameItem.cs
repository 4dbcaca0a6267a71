using UnityEngine;

namespace CrossSelling.UI.GameList
{
    /// <summary>
    /// Interface for the OtherGameItem
    /// </summary>
    [System.Obsolete]
    public interface IOtherGameItem
    {
        /// <summary>
        /// Initializes the OtherGameItem
        /// </summary>
        /// <param name="contents">The item to populate this with</param>
        void Init( CrossSellItem contents, string promo );
    }
}
