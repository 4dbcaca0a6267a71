using System;
using IXBERO.Base;
using IXBERO.Promo;
using UnityEngine;


using IXBERO.System;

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
