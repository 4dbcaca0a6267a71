/*
 * Fills one leaderboard row either from a cloud leaderboard entry or, when the player has no
 * personal entry, from the local game state. Both paths set the same labels, progress slider and
 * highlight colour. The fake path stores a null record and shows "?" as the rank.
 */
using System;
using UnityEngine;
using LanvoRix;

public class LeaderboardItem : MonoBehaviour
{
	#region Serializable Fields
	
	[SerializeField] protected UILabel nameLabel = default(UILabel);
	[SerializeField] protected UILabel levelLabel = default(UILabel);
	[SerializeField] protected UILabel citizensLabel = default(UILabel);
	[SerializeField] protected UILabel levelProgressLabel = default(UILabel);
	[SerializeField] protected UILabel rankLabel = default(UILabel);
	[SerializeField] protected UISprite highlight = default(UISprite);
	[SerializeField] protected UISlider levelProgress = default(UISlider);
	
	#endregion

	#region Members

	protected IXBERO.Cloud.LeaderboardEntry _record;

	#endregion
	
	#region Initialization

	public void Initialize(IXBERO.Cloud.Leaderboard board, IXBERO.Cloud.LeaderboardEntry record, Color highlightColor, bool self)
	{
		this._record = record; 
		
		this.nameLabel.text = record.Username.ToString();
		this.levelLabel.text = record.PrimaryScore.ToString();
		this.citizensLabel.text = record.SecondaryScore.ToString();
		// TertiaryScore is treated as a 0–100 percentage, so 45 becomes 0.45 for both the
		// formatted label and the slider.
		this.levelProgressLabel.text = Formatter.Instance.Percentage(record.TertiaryScore / 100f);
		this.levelProgress.value = record.TertiaryScore / 100f;
		// The rank is asked of the board, not the entry, and gets a trailing dot, e.g. "3.".
		this.rankLabel.text = board.GetRank(record) + ".";
		
		this.highlight.color = highlightColor;
		// Resizes the highlight's collider to its current widget size.
		this.highlight.ResizeCollider();
		
	}
	public void InitializeFake(Color highlightColor)
	{
		CIGQuanoTroServices appContext = IXBERO.Core.SingletonMonobehaviour<CIGQuanoTroServices>.Instance;
		CIGGameState gameState = IXBERO.Core.SingletonMonobehaviour<CIGGameState>.Instance;
		
		
		this._record = null;
		
		string name = IXBERO.Core.SingletonMonobehaviour<CIGQuanoTroServices>.Instance.Playernames.PlayerName;
		// The install's default player name is replaced by the account name only when the player
		// is logged in and linked.
		if(appContext.IsLogedInAndLinked()) name = appContext.GetPlayerName();
		
		this.nameLabel.text = name;
		this.levelLabel.text = gameState.Level.ToString();
		this.citizensLabel.text = gameState.Population.ToString();
		this.levelProgressLabel.text = Formatter.Instance.Percentage(gameState.LevelProgress);
		this.levelProgress.value = gameState.LevelProgress;
		this.rankLabel.text = "?";
		
		this.highlight.color = highlightColor;
		this.highlight.ResizeCollider();
		
	}
	
	#endregion
}
