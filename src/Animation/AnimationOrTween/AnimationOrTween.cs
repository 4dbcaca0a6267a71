namespace AnimationOrTween
{
	/// <summary>
	/// Trigger state.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// Condition on which the target can be disabled, if at all.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The values equal those of Direction: -1 matches Reverse and 1 matches Forward, with 0
		/// meaning no disabling.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Condition that must be met in order for the target to be enabled, if at all.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	/// <summary>
	/// Direction that the tween plays in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Toggle is zero, and Forward and Reverse are negatives of each other.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
