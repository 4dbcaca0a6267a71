/*
 * Displays one game entry as a clickable icon: Init stores the entry and sets its texture and
 * badge, and OnIconClicked opens that stored entry in the store, so Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;
namespace IXBERO.Promo
{
    public class MoreGamesIcon : MonoBehaviour
    {
        [SerializeField]
        private RawImage icon;

        [SerializeField]
        private Image badge;

        [SerializeField]
        private Sprite NotInstalledBadge;

        [SerializeField]
        private Sprite InstalledBadge;

        private QuanoTroGame item;

        public MoreGamesIcon()
        {
        }

        public void Init(QuanoTroGame item)
        {
            this.item = item;

            icon.texture = item.AppIcon;

            // Installed games are tinted gray and get the installed badge; others keep full colour
            // and the not-installed badge.
            icon.color = item.IsInstalled ? Color.gray : Color.white;

            badge.sprite = item.IsInstalled ? InstalledBadge : NotInstalledBadge;
        }

        public void OnIconClicked()
        {
            item.OpenInAppStore();
        }
    }
}
