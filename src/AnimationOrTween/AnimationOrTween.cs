namespace AnimationOrTween
{
	/// <summary>
	/// Which method will be used to play animations.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Input events that can trigger an animation; the True/False variants fire on just one
		/// state of the event.
		/// </summary>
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
		OnSelectFalse
	}

	/// <summary>
	/// What to do with animations.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Values are signed so the direction can serve as a play sign: -1 backward, 1 forward.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// What to do when the animation completes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signed to match Direction: disable after playing in that direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// What to do with the script when the object gets enabled.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Whether enabling the object restarts the animation.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
