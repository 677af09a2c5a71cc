namespace AnimationOrTween
{
	/// <summary>
	/// Direction that the animations will play in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// The sign gives the play direction, so Reverse and Forward are exact opposites.
		/// </summary>
		Reverse = -1, // Play in reverse
		Toggle = 0, // Play in the opposite direction from the current one
		Forward = 1, // Play forward.
	}

	/// <summary>
	/// What action to perform when enable is set.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0, // Do nothing
		EnableThenPlay = 1, // Enable the collider before playing the animations
		IgnoreDisabledState = 2, // Play regardless of the collider's state
	}

	/// <summary>
	/// What action to perform when the animation has finished playing.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Uses the same -1/0/1 signs as Direction to choose which finished direction disables the
		/// collider.
		/// </summary>
		DisableAfterReverse = -1, // Disable the collider after animations play in reverse
		DoNotDisable = 0, // Do not disable the collider after playback finishes
		DisableAfterForward = 1, // Disable the collider after animations play in a forward direction
	}

	/// <summary>
	/// Trigger condition used to determine when to play the animation.
	/// </summary>

	public enum Trigger
	{
		OnClick, // Not used anymore. Use the Button Message instead.
		OnHover, // MonoBehaviour.OnHover (isOver == true) equivalent.
		OnPress, // MonoBehaviour.OnPress (isOver == true) equivalent.
		OnHoverTrue, // Only trigger on mouse enter event
		OnHoverFalse, // Only trigger on mouse exit event
		OnPressTrue, // Only trigger on mouse down event. Note that 'Click' is a UIButtonMessage.
		OnPressFalse, // Only trigger on mouse up event.
		OnActivate, // Not used anymore. Use the Button Message instead.
		OnActivateTrue, // Not used anymore. Use the Button Message instead.
		OnActivateFalse, // Not used anymore. Use the Button Message instead.
		OnDoubleClick, // MonoBehaviour.OnDoubleClick equivalent.
		OnSelect, // MonoBehaviour.OnSelect (isSelected == true) equivalent.
		OnSelectTrue, // Only trigger on the select event
		OnSelectFalse, // Only trigger on the deselect event
	}
}
