/*
 * Shows OK, cancel and optional flip buttons plus an optional hint text, and passes each button
 * click to HUDConfirmState. Init, Open and Close only defer to the base view.
 */
using UnityEngine;

public class HUDConfirmView : GUIView {

	public UILabel hintLabel;

	public UIButton okButton,cancelButton,flipButton;

	public override void Init()
	{
		base.Init();
	}
	
	public override void Open() {
		base.Open();
	}
	public override void Close()
	{
		base.Close();
	}

	public void SetFlipButtonVisible(bool visible) {
		flipButton.gameObject.SetActive(visible);
	}

	public void OnOKButtonClicked() {
		((HUDConfirmState)State).OKClicked();

	}
	public void OnCancelButtonClicked() {
		((HUDConfirmState)State).CancelClicked();

	}
	public void OnFlipButtonClicked() {
		((HUDConfirmState)State).FlipClicked();

	}

	public void HideHint() {
		hintLabel.gameObject.SetActive(false);
	}

	public void SetHintText(string text) {
		// Setting the text also reshows a hint that HideHint had hidden.
		this.hintLabel.gameObject.SetActive(true);
		this.hintLabel.text = text;
	}
}
