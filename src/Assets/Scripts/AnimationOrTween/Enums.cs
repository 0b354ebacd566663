namespace AnimationOrTween
{
    /// <summary>
    /// Direction that the PlayTween() function should play.
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// Reverse and Forward are -1 and 1, the same numbers as DisableAfterReverse and
        /// DisableAfterForward; keep both enums in step if they are compared as integers.
        /// </summary>
        Reverse = -1,
        /// <summary>
        /// Toggle is 0, so default(Direction) and an unset field of this type both mean Toggle.
        /// </summary>
        Toggle = 0,
        Forward = 1,
    }

    /// <summary>
    /// What to do if the tweened object was disabled prior to playing the animation.
    /// </summary>

    public enum EnableCondition
    {
        /// <summary>
        /// Don't do anything. Leave the object disabled.
        /// </summary>

        DoNothing = 0,

        /// <summary>
        /// Enable the object prior to playing the animation forward.
        /// </summary>

        EnableThenPlay = 1,

        /// <summary>
        /// Enable the object and ignore the current state where it's fully closed.
        /// This is the correct option for tooltips. It essentially plays the 'start' even if it's already 'finished' playing.
        /// </summary>

        IgnoreDisabledState = 2,
    }

    /// <summary>
    /// What to do with an object when an active animation finishes playing.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// Reverse animations will disable the object when they finish playing.
        /// </summary>

        DisableAfterReverse = -1,

        /// <summary>
        /// Don't disable the object after it finishes playing. This overrides the usual action where it would be disabled when played in reverse.
        /// </summary>

        DoNotDisable = 0,

        /// <summary>
        /// Disable the object after it finishes playing a forward animation.
        /// This option seldom works as Forward is usually active, so you may have meant DisableAfterReverse instead.
        /// </summary>

        DisableAfterForward = 1,
    }
}
