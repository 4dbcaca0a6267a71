/*
 * Popup view that resets its scroll view to the start position every time the object is enabled.
 */
using System;
using IXBERO.Promo;
using UnityEngine;



	public class OtherGamesPopupView : PopupBaseView
	{
		#region Serializable fields

		public UIScrollView Scrollview;
		#endregion

		#region Unity Methods

		private void OnEnable()
		{
			Scrollview.ResetPosition();
		}

		#endregion
	}
