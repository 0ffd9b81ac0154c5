namespace AnimationOrTween
{
    /// <summary>
    /// What to do with the target game object once the tween has finished.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// Do not disable the game object.
        /// </summary>

        DoNotDisable = 0,

        /// <summary>
        /// Disable after Forward play style.
        /// </summary>

        DisableAfterForward = 1,

        /// <summary>
        /// Disable after Reverse play style.
        /// </summary>

        DisableAfterReverse = -1,
    }
}
