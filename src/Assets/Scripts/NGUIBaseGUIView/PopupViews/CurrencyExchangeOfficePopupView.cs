/*
 * Replaces the grid's exchange buttons with one per deal, tells each one whether the deal before
 * it is active, and lays the grid out a frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LanvoRix;

public class CurrencyExchangeOfficePopupView : PopupBaseView {
	public UIGrid Grid;
	public GameObject ExchangeCurrencyButtonPrefab;

	List<GameObject> instantiatedObjects = new List<GameObject>();

	public void DisplayDeals(CIGCurrencyExchangeOffice.ExchangeDeal[] deals)
	{
		foreach(var obj in instantiatedObjects)
		{
			Destroy(obj);
		}
		instantiatedObjects.Clear();
		for( int i = 0; i < deals.Length; i++)
		{
			var obj = NGUITools.AddChild(Grid.gameObject, ExchangeCurrencyButtonPrefab);
			instantiatedObjects.Add(obj);
			obj.name = i + obj.name; // so that they'll be sorted correctly
			var exchangeButton = obj.GetComponent<ExchangeButton>();

			// The first deal has no predecessor, so it is treated as having an active one.
			bool parentIsActive = i > 0 ? deals[i-1].Active : true;
			exchangeButton.SetExchangeDeal(deals[i], State as PopupBaseState, parentIsActive);
			exchangeButton.Panel.depth = 101;
		}
		StartCoroutine(WaitOneFrame());
	}

	/// <summary>
	/// Destroyed buttons are only removed at the end of the frame, so waiting one frame keeps them
	/// out of the layout.
	/// </summary>
	IEnumerator WaitOneFrame()
	{
		yield return null;
		Grid.enabled = true;
		Grid.Reposition();
	}
}
