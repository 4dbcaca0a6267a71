/*
 * Shows a global or country leaderboard in a recycled list of rows: the top records, one hidden
 * separator row, then the personal records around the player. SetLeaderboard stores both boards,
 * checks whether this install's id is in the top list, sets the footer note and sizes the
 * recycler. The recycler then calls SetEntry for each row. The Global and Local buttons flip
 * _currentIsCountry, ask the popup state to switch boards and disable the button of the active
 * mode.
 */
using System;
using IXBERO.Cloud;
using IXBERO.Core;
using UnityEngine;
using LanvoRix;

public class LeaderboardsPopupView : PopupBaseView
{
	#region Serializable Fields
	
	[SerializeField] private Color selfColor = new Color(0.8f, 0.75f, 1f, 0.4f);

	#endregion
	
	#region Public Fields
	
	public UnityRecyclerView recyclerView = default(UnityRecyclerView);
	public UIWidget panelBackground = default(UIWidget);
	public UIButton globalButton = default(UIButton);
	public UIButton localButton = default(UIButton);

	#endregion

	[SerializeField]
	private UILabel	footerTextLabel;
	[SerializeField]
	private UIButton footerTextButton;

	#region Members

	/// <summary>
	/// Starts false, so the global button is disabled and the local one enabled until the mode is
	/// switched.
	/// </summary>
	private bool _currentIsCountry;
	private bool _isInTop;
	
	private string _sagid = string.Empty;
	private Leaderboard _currentTop;
	private Leaderboard _currentLocal;

	#endregion

	#region Private Properties
	
	/// <summary>
	/// Row count for the recycler. With personal records it is top + separator + personal, so 10
	/// top and 3 personal give 14. With no personal records, a player already in the top list adds
	/// nothing. Otherwise two rows are added: the hidden separator and a fake row built from the
	/// local game state.
	/// </summary>
	private int ItemCount
	{
		get
		{
			if (this._currentLocal.Records.Count == 0)
			{
				return this._currentTop.Records.Count + (this._isInTop ? 0 : 2);
			}

			return this._currentTop.Records.Count + 1 + this._currentLocal.Records.Count;
		}
	}
	#endregion

	#region Button Callbacks
	
	public void OnGlobalClicked()
	{
		// Clicking the already active mode does nothing, so the same board is not requested again.
		if (this._currentIsCountry)
		{
			(this.State as LeaderboardsPopupState).SwitchToGlobal();
			_currentIsCountry = false;
			this.SetButtonStates();
		}
	}
		
	public void OnLocalClicked()
	{
		if (!this._currentIsCountry)
		{
			(this.State as LeaderboardsPopupState).SwitchToCountry();
			_currentIsCountry = true;
			this.SetButtonStates();
		}
	}

	public void OnLoginClicked()
	{
		(this.State as LeaderboardsPopupState).OpenLoginPopup();
	}
	
	#endregion

	#region Initialization
	
	public void SetLeaderboard(Leaderboard top, Leaderboard personal)
	{
		this.SetButtonStates();

		this._sagid = SingletonMonobehaviour<CIGQuanoTroServices>.Instance.Playernames.InstallUuid;
		this._currentTop = top;
		this._currentLocal = personal;
		this._isInTop = false;
		// Entries are matched against this install's uuid to decide whether the player already
		// appears in the top list.
		foreach (LeaderboardEntry entry in this._currentTop.Records)
		{
			if (entry.Sagid == this._sagid)
			{
				this._isInTop = true;
				break;
			}
		}
		// Logged-out players see a note with the login button enabled. Logged-in players whose
		// rank is in neither the top list nor the personal records see a "rank not processed" note
		// with the button disabled.
		if (SingletonMonobehaviour<CIGQuanoTroServices>.Instance.IsLogedInAndLinked())
		{
			if (this._isInTop || this._currentLocal.Records.Count > 0)
			{
				footerTextLabel.gameObject.SetActive(false);
			}
			else
			{
				footerTextLabel.gameObject.SetActive(true);
				footerTextButton.isEnabled = false;
				footerTextLabel.text = Localization.Get("rank_not_processed");
			}
		}
		else
		{
			footerTextLabel.gameObject.SetActive(true);
			footerTextLabel.text = Localization.Get("quanotro.leaderboard.note");
			footerTextButton.isEnabled = true;
		}

		// SetEntry is the recycler's per-row callback, so both boards must be stored before this
		// call.
		this.recyclerView.Initialize(this.ItemCount, this.SetEntry);
	}

	public void SetEntry(GameObject go, int index)
	{
		if (_currentTop == null || _currentLocal == null)
		{
			Debug.LogError("LeaderboardView doesn't have _currentTop or _currentLocal");
			return;
		}
		
		// Valid indices run from 0 to ItemCount-1.
		if(index < 0 || index > this.ItemCount - 1)
		{
			Debug.LogError("Invalid index for leaderboard view: " + index);
			return;
		}

		int topCount = this._currentTop.Records.Count;
		int offset = topCount + 1;

		// Rows alternate tints, alpha 0.2 on even rows and 0.05 on odd rows; the player's own row
		// uses selfColor instead.
		Color color = new Color(1, 1, 1, index % 2 == 0 ? 0.2f : 0.05f);
		
		go.SetActive(true);
		if (index < topCount)
		{
			LeaderboardEntry record = this._currentTop.Records[index];
			LeaderboardItem uiElement = go.GetComponent<LeaderboardItem>();
			bool self = record.Sagid == this._sagid;
			uiElement.Initialize(this._currentTop, record, self ? this.selfColor : color, self);
		}
		else if (index == topCount)
		{
			// The row right after the top list is the separator and stays hidden.
			go.SetActive(false);
		}
		else
		{
			LeaderboardItem uiElement = go.GetComponent<LeaderboardItem>();

			if (this._currentLocal.Records.Count > 0)
			{
				// Personal rows start after the separator, so index topCount+1 maps to personal
				// record 0.
				LeaderboardEntry record = this._currentLocal.Records[index - offset];
				bool self = record.Sagid == this._sagid;
				uiElement.Initialize(this._currentLocal, record, self ? this.selfColor : color, self);

			}
			else
			{
				// With no personal records, the only row past the separator shows the player built
				// from the local game state.
				uiElement.InitializeFake(this.selfColor);
			}
		}
	}
	#endregion

	#region Private Methods

	protected void SetButtonStates()
	{
		this.globalButton.isEnabled = this._currentIsCountry;
		this.localButton.isEnabled = !this._currentIsCountry;
	}
	
	#endregion
}
