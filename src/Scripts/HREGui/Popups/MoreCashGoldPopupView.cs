/*
 * Singleton popup that lists payment options for buying more currency. UpdateInfo sets the title,
 * destroys the previous button instances and creates one button per option under the grid. It then
 * repositions the grid and fits the background two frames later. Button clicks are forwarded to
 * the MoreCashGoldPopupState held in State.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IXBERO.Core;

public class MoreCashGoldPopupView : SingletonMonobehaviour<MoreCashGoldPopupView>
{
	#region Serializable Fields
	
	public MoreCashGoldPopupState State;
	
	public UILabel TitleLabel = default(UILabel);
	public UIGridPivot Grid = default(UIGridPivot);
	public UIEnvelopContent Background;
	
	public GameObject PaymentButtonPrefab;

	#endregion

	private BuyMoreCurrencyButton.BuyMoreCurrency[] paymentButtons;
	private List<GameObject> instances = new List<GameObject>();
	
	#region Methods Implementation
	
	public void UpdateInfo(string title, string spriteName, string IAP, BuyMoreCurrencyButton.BuyMoreCurrency[] paymentOptions)
	{
		TitleLabel.text = title;
		
		paymentButtons = paymentOptions;
		
		for (int i = instances.Count - 1; i > -1; --i)
		{
			// Destroy only takes effect at the end of the frame, so detaching first takes the old
			// button out of the grid at once and Reposition below does not lay it out.
			instances[i].transform.parent = null;
			Destroy(instances[i]);
			instances.RemoveAt(i);
		}
		
		for (int i = 0; i < paymentButtons.Length; ++i)
		{
			GameObject btn = NGUITools.AddChild(Grid.gameObject, PaymentButtonPrefab);
			BuyMoreCurrencyButton bmcb = btn.GetComponent<BuyMoreCurrencyButton>();
			
			bmcb.Data = paymentButtons[i];
			
			instances.Add(btn);
		}
		
		Grid.enabled = true;
		Grid.Reposition();
		StartCoroutine(WaitOneFrame());
	}
	
	/// <summary>
	/// Waits two frames before fitting the background around the newly created buttons.
	/// </summary>
	private IEnumerator WaitOneFrame()
    {	
        yield return null;

        yield return null;

        Background.Execute();
    }
	
	#endregion

	#region
	
	public void OnBuyClicked()
	{
		State.BuyIAP();
	}
	
	public void OnGoToBankClicked()
	{
		State.OpenBank();
	}
	
	public void OnCloseClicked()
	{
		State.ClosePopup(false, false);
	}

	#endregion
}
