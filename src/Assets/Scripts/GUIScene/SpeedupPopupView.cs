/// <summary>
/// The timewarp popup: what it costs in gold and how long it speeds the island up; its buttons confirm or cancel.
/// </summary>
public class SpeedupPopupView : PopupBaseView
{
	public UILabel costLabel;
	public UILabel timeLabel;

	public void UpdateInfo(string cost, string time)
	{
		costLabel.text = cost;
		timeLabel.text = time;
	}

	public void OnConfirmClicked()
	{
		((SpeedupPopupState)State).Confirm();
	}

	public void OnCancelClicked()
	{
		((SpeedupPopupState)State).Cancel();
	}
}
