/*
 * Shows one promoted game on a loading screen. Initialise requests the game list, and LoadedGames
 * picks one entry and downloads its icon into _item. Show displays that entry once its icon
 * exists, and otherwise re-checks every frame until it does. Start hides the root so nothing
 * appears before then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoRix;
using UnityEngine;
using UnityEngine.UI;

namespace IXBERO.Promo
{
    public class SingleItemLoadingScreenController : MonoBehaviour
    {
        [SerializeField]
        protected GameObject root;
        [SerializeField]
        private RectTransform rootTransform;

        [SerializeField]
        private Text MoreGamesText;


        [SerializeField]
        private MoreGamesIcon anotherGame;

        [SerializeField]
        VerticalLayoutGroup thisGroup;


        [SerializeField]
        protected QuanoTroGames moreGames;

        private QuanoTroGame _item;


        protected void Start()
        {
            Hide();
        }

        public void Initialise(string quanotroGameId)
        {
            INativeBindings nativeBindings = MultiplatformManager.Instance.NativeBindings;

            moreGames.Initialise(quanotroGameId, nativeBindings.OpenAppInStore, nativeBindings.IsAppInstalled);
            moreGames.GetMoreGamesList(true, (items) => LoadedGames(items), false);
        }

        public void Show()
        {
            // Both the chosen entry and its downloaded texture must exist; until then the else
            // branch keeps retrying.
            if (_item != null && _item.AppIcon != null)
            {
                MoreGamesText.text = Localization.Get("MORE_GAMES_BUTTON_LABEL");

                root.SetActive(true);

                InitAnotherGameIcon(_item);

                // Range with int bounds excludes the maximum, so pos is 0, 1 or 2, placing the
                // block at the top, middle or bottom on the left.
                int pos = UnityEngine.Random.Range(0, 3);
                if (pos == 0)
                {
                    thisGroup.childAlignment = TextAnchor.UpperLeft;

                }
                else if (pos == 1)
                {
                    thisGroup.childAlignment = TextAnchor.MiddleLeft;

                }
                else if (pos == 2)
                {
                    thisGroup.childAlignment = TextAnchor.LowerLeft;

                }
            }
            else
            {
                StartCoroutine(WaitForIconDownload());
            }
        }

        /// <summary>
        /// Prefers the first game that is not installed and falls back to the first game if all are
        /// installed. An empty list leaves _item null, so Show keeps waiting.
        /// </summary>
        private void LoadedGames(QuanoTroGame[] items)
        {
            foreach (QuanoTroGame item in items)
            {
                if (!item.IsInstalled)
                {
                    moreGames.DownloadGameIcon(item, (i) =>
                    {
                        _item = i;
                    });
                    // Returning here ends the scan, so only one icon download is started.
                    return;
                }
            }
            if (items.Length > 0)
            {
                moreGames.DownloadGameIcon(items[0], (i) =>
               {
                   _item = i;
               });
            }
        }

        IEnumerator WaitForIconDownload()
        {
            // Yielding a plain value waits one frame; Show then checks again and starts another
            // wait if the icon is still missing.
            yield return _item != null && _item.AppIcon != null;
            Show();
        }

        private void Hide()
        {
            root.SetActive(false);
        }

        private void InitAnotherGameIcon(QuanoTroGame item)
        {
            anotherGame.Init(item);
        }
    }
}
