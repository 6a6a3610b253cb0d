namespace Prometheus.Binding.Core
{
    /// <summary>
    /// Default has value 0, so an unset trigger mode field reads as Default rather than any of the
    /// numbered modes.
    /// </summary>
    public enum jBindingTriggerMode
    {
        Default,

        /// <summary>
        ///  equal to old OnKeyUpAndLostFocus and OnKeyUpLight.
        /// </summary>
        OnKeyUpAndLostFocus = 1,

        /// <summary>
        ///  to just get and set value when focus changed.
        /// </summary>
        OnFocusChanged = 2,

        /// <summary>
        /// update target values by calling Update();
        /// </summary>
        OnUpdateCall = 3,
    }
}
