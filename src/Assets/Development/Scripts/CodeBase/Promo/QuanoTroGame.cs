using CrossSelling;
using UnityEngine;

namespace IXBERO.Promo
{
    /// <summary>
    /// One of the maker's other games, as the cross-sell list holds it: its name, icon and promo image once downloaded,
    /// whether it is installed, and its store page.
    /// </summary>
    public class QuanoTroGame
    {
        internal QuanoTroGame(CrossSellItem item)
        {
            Item = item;
            Campaign = CrossSellLoader.LoadingScreenCampaign;
        }

        internal CrossSellItem Item { get; private set; }

        /// <summary>
        /// The campaign the store page is opened for.
        /// </summary>
        public string Campaign { get; set; }

        public string DisplayName
        {
            get { return Item.Name; }
        }

        public Texture2D AppIcon
        {
            get { return Item.IconTexture; }
        }

        public Texture2D PromoImage
        {
            get { return Item.ImageTexture; }
        }

        public bool IsInstalled
        {
            get { return Item.Installed; }
        }

        public void OpenInAppStore()
        {
            Item.OpenAppStore(Campaign);
        }
    }
}
