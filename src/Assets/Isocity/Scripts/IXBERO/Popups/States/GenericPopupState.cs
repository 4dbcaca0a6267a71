/*
 * Generic popup with green and red buttons whose callbacks come from UpdateInfo. Every close goes
 * through the ClosePopup override. That override appends closeAction to the callback, so the close
 * callback also runs after the green and red buttons and after a dismissal. DismissPopup closes
 * only when the view is dismissable.
 */
using System;

public class GenericPopupState : PopupBaseState
{
    public bool overlayDismisses = true;
    private Action greenButtonAction = null;
    private Action redButtonAction = null;
    private Action closeAction = null;



    public GenericPopupState() : base()
    {

    }

    public override void Enter(State oldState)
    {
        base.Enter(oldState);
        // Resets overlayDismisses to true on each Enter.
        overlayDismisses = true;
    }


    public void GreenButton()
    {
        ClosePopup(greenButtonAction);
    }

    public void RedButton()
    {
        ClosePopup(redButtonAction);
    }

    public void CloseButton()
    {
		ClosePopup (closeAction);
    }

    public override void ClosePopup(Action callback, bool animate = true, bool synchronous = false)
    {
        // The Method check stops duplicates. CloseButton passes closeAction itself, so it runs
        // once, not twice. A null callback becomes closeAction alone.
        if (closeAction != null && (callback == null || callback.Method != closeAction.Method))
        {
            callback += closeAction;
        }
        base.ClosePopup(callback, animate, synchronous);
    }

    public void UpdateInfo(string nguiSpriteName, UnityEngine.Sprite icon, string title, string bodytext, string greentext, string redtext, Action greenButtonAction, Action redButtonAction, Action closeAction, bool dismissable)
    {
        this.redButtonAction = redButtonAction;
        this.greenButtonAction = greenButtonAction;
        this.closeAction = closeAction;
        ((GenericPopupView)View).UpdateInfo(nguiSpriteName, icon, title, bodytext, greentext, redtext, dismissable);
    }

    protected override void DismissPopup()
    {
        if (((GenericPopupView)View).Dismissable)
        {
            ClosePopup(closeAction);
        }
    }


}
