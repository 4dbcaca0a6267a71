using System.Collections.Generic;
using System.Linq;
using CrossSelling;
using CrossSelling.UI.GameList;
using IXBERO.Core;
using UnityEngine;

/// <summary>
/// The list of the maker's other games, from the cross-sell manager; a tap on one opens its store page.
/// </summary>
public class OtherGamesPopupState : PopupBaseState
{
	public GameObject itemPrefab;

	private readonly List<GameObject> rows = new List<GameObject>();

	public override void Enter(State oldState)
	{
		base.Enter(oldState);
		foreach (GameObject row in rows)
		{
			Destroy(row);
		}
		rows.Clear();
		foreach (CrossSellItem item in ServiceLocator.Find<CrossSellManager>().Items.Where(item => item.Active && !item.IsSelf))
		{
			GameObject row = NGUITools.AddChild(((OtherGamesPopupView)View).Scrollview.gameObject, itemPrefab);
			row.GetComponent<IOtherGameItem>().Init(item, CrossSellLoader.MoreGameCampaign);
			rows.Add(row);
		}
	}
}
