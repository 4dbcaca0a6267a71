using System;
using System.Collections.Generic;
using System.Linq;
using CrossSelling;
using IXBERO.Core;
using IXBERO.Scheduling;
using UnityEngine;

namespace IXBERO.Promo
{
    /// <summary>
    /// The maker's other games, from the cross-sell list that a CrossSellLoader downloads and caches with their icons;
    /// promo images come from the promo URL of each game.
    /// </summary>
    public class QuanoTroGames : MonoBehaviour
    {
        [SerializeField]
        private string listUrl = "https://crossselling.gamestudio.example/crossselling/{0}.json";
        [SerializeField]
        private string promoUrl = "https://crossselling.gamestudio.example/crossselling/promo/{0}.png";

        private CrossSellLoader loader;

        private IScheduler Scheduler
        {
            get { return ServiceLocator.Find<IScheduler>(); }
        }

        public void Initialise(string quanotroGameId, OpenAppInStore openInStore, IsAppInstalled isAppInstalled)
        {
            loader = new CrossSellLoader(Scheduler, quanotroGameId, string.Format(listUrl, quanotroGameId), isAppInstalled, openInStore);
        }

        /// <summary>
        /// Loads the list and calls back with the other games whose icons could be had (the installed ones too when
        /// asked), once the list is in or, when asked, once the icons are in too.
        /// </summary>
        public void GetMoreGamesList(bool includeInstalled, Action<QuanoTroGame[]> done, bool downloadIcons)
        {
            CrossSellLoader.CrossSellingLoadedEventHandler loaded = null;
            loaded = (sender, e) =>
            {
                loader.SettingsLoaded -= loaded;
                loader.IconsLoaded -= loaded;
                done(e.Items.Where(item => item.Active && !item.IsSelf && (includeInstalled || !item.Installed)).Select(item => new QuanoTroGame(item)).ToArray());
            };
            if (downloadIcons)
            {
                loader.IconsLoaded += loaded;
            }
            else
            {
                loader.SettingsLoaded += loaded;
            }
            loader.StartLoadRoutine();
        }

        public void DownloadGameIcon(QuanoTroGame game, Action<QuanoTroGame> done)
        {
            Scheduler.StartCoroutine(Download(game, game.Item.IconUrl, true, done));
        }

        public void DownloadPromoImage(QuanoTroGame game, Action<QuanoTroGame> done)
        {
            Scheduler.StartCoroutine(Download(game, string.Format(promoUrl, game.Item.ApplicationId), false, done));
        }

        private IEnumerator<IYieldStatement> Download(QuanoTroGame game, string url, bool icon, Action<QuanoTroGame> done)
        {
            yield return Scheduler.StartCoroutine(loader.LoadTexture(game.Item, icon ? game.AppIcon : game.PromoImage, url, icon));
            done(game);
        }
    }
}
