/// <summary>
/// The HUD over the island, the game's screen when no other one is up.
/// </summary>
public class HUDState : State {

	public void SetInviteButtonState(bool state)
	{
		((HUDView)View).inviteButton.gameObject.SetActive(state);
	}
}
