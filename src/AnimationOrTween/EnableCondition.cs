namespace AnimationOrTween
{
	/// <summary>
	/// What to do if the target game object is currently disabled.
	/// These choices are applied before the rest of the functions are carried out.
	/// For example, you can enable the object and then start playing the tween animation.
	/// </summary>
	
	public enum EnableCondition
	{
		/// <summary>
		/// Do nothing.
		/// </summary>
		
		DoNothing = 0,
		
		/// <summary>
		/// Enable the target object if it's currently disabled.
		/// </summary>
		
		EnableThenPlay = 1,
		
		/// <summary>
		/// Don't check the object's enabled state at all -- very handy for controlling desired state with another animation.
		/// </summary>
		
		IgnoreDisabledState = 2,
	}
}
