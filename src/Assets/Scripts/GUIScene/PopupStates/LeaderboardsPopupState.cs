using System.Collections;
using IXBERO.Cloud;
using IXBERO.Core;

/// <summary>
/// The leaderboards popup: the top and local boards, global or of the player's country, fetched from the
/// leaderboard server when it opens.
/// </summary>
public class LeaderboardsPopupState : PopupBaseState
{
	private bool country;

	private ILeaderboardController Boards
	{
		get { return SingletonMonobehaviour<CIGQuanoTroServices>.Instance.Leaderboards; }
	}

	public override void Enter(State oldState)
	{
		base.Enter(oldState);
		country = false;
		Show();
		StartCoroutine(Refresh());
	}

	private IEnumerator Refresh()
	{
		yield return Boards.UpdateLeaderboards();
		Show();
	}

	private void Show()
	{
		LeaderboardsPopupView view = (LeaderboardsPopupView)View;
		if (country)
		{
			view.SetLeaderboard(Boards.GetCountryTop(), Boards.GetCountryLocal());
		}
		else
		{
			view.SetLeaderboard(Boards.GetGlobalTop(), Boards.GetGlobalLocal());
		}
	}

	public void SwitchToGlobal()
	{
		country = false;
		Show();
	}

	public void SwitchToCountry()
	{
		country = true;
		Show();
	}

	/// <summary>
	/// Tells the player, over the leaderboards, how to get a player name to be ranked with.
	/// </summary>
	public void OpenLoginPopup()
	{
		PopupManager.Instance.OpenPopup<GenericPopupState>().UpdateInfo(null, null, Localization.Get("quanotro.login.title"), Localization.Get("quanotro.login.body"), Localization.Get("ok"), null, null, null, null, true);
	}
}
