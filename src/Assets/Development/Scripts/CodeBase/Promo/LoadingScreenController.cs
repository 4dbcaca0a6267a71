/*
 * Shows a scrollable grid of other games. Start hides the screen, and Initialise sets up the
 * QuanoTroGames list with the platform's store-opening and installed-check callbacks, then
 * requests the list. The list is delivered to Show, which builds one MoreGamesIcon per game under
 * the grid and scrolls to the top. An empty list keeps the screen hidden.
 */
using LanvoRix;
using UnityEngine;
using UnityEngine.UI;

namespace IXBERO.Promo
{
    public class LoadingScreenController : MonoBehaviour
    {
        [SerializeField]
        protected GameObject root;

        [SerializeField]
        private GridLayoutGroup grid;

        [SerializeField]
        private ScrollRect scrollView;

        [SerializeField]
        protected GameObject otherGamePrefab;

        [SerializeField]
        protected QuanoTroGames moreGames;

        protected void Start()
        {
            Hide();
        }

        public void Initialise(string quanotroGameId)
        {
            INativeBindings nativeBindings = MultiplatformManager.Instance.NativeBindings;

            moreGames.Initialise(quanotroGameId, nativeBindings.OpenAppInStore, nativeBindings.IsAppInstalled);
            moreGames.GetMoreGamesList(true, (items)=>Show(items), true);
        }

        protected virtual void Show(QuanoTroGame[] items)
        {
            if (items.Length > 0)
            {
                root.SetActive(true);
                foreach (QuanoTroGame item in items)
                {
                    CreateMoreGameItem(item);
                }

                // A normalized vertical position of 1 is the top of the scroll content, so the
                // first games are in view.
                scrollView.verticalNormalizedPosition = 1f;
            }
            else
            {
                Hide();
            }
        }

        protected void Hide()
        {
            root.SetActive(false);
        }

        protected virtual void CreateMoreGameItem(QuanoTroGame item)
        {
            GameObject newObject = GameObject.Instantiate(otherGamePrefab);
            newObject.transform.SetParent(grid.transform);
            // SetParent keeps world scale by default, which can leave a compensating local scale;
            // resetting it to one lets the grid alone decide the item's size.
            newObject.transform.localScale = Vector3.one;
            newObject.name = item.DisplayName;

            // The prefab is expected to carry a MoreGamesIcon, which Init fills from the game
            // entry.
            MoreGamesIcon icon = newObject.GetComponent<MoreGamesIcon>();

            icon.Init(item);

        }


    }
}
