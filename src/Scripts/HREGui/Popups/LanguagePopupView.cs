/*
 * Runs the language picker popup. On open, each LanguageItem child is shown only if Language.Get
 * finds its language, and the grid is then repositioned to close the gaps. A click looks up the
 * item's language again and passes it to the owning LanguagePopupState.
 */
using System.Collections.Generic;
using UnityEngine;
using LanvoRix;

public class LanguagePopupView : PopupBaseView
{
    #region Unity Methods

    public override void Open()
    {
        base.Open();

        List<LanguageItem> list = new List<LanguageItem>(GetComponentsInChildren<LanguageItem>());
        foreach (LanguageItem item in list)
        {
            bool found = Language.Get(item.language) != null;
            item.gameObject.SetActive(found);
        }

        // Because not all of the elements are always active we need to reposition the grid.
        UIGridPivot grid = GetComponentInChildren<UIGridPivot>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    #endregion

    #region

    public void OnLanguageSelected(GameObject go)
    {
        // Clicks from objects that have no LanguageItem are ignored.
        LanguageItem item = go.GetComponent<LanguageItem>();
        if (item != null)
        {
            (State as LanguagePopupState).SelectLanguage(Language.Get(item.language));
        }
    }


    #endregion
}
