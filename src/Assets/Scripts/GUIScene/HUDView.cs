/// <summary>
/// The HUD's view, with its button that invites friends.
/// </summary>
public class HUDView : GUIView {

	public UIButton inviteButton;
}
