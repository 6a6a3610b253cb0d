namespace Prometheus.Binding.ReadOnly
{
    /// <summary>
    /// Both is meant to cover the two directions listed above it; None turns group syncing off.
    /// </summary>
    public enum GroupUpdateMode
    {
        None,

        /// <summary>
        /// When the group binding property set, the target static bindings will updated.
        /// </summary>
        UpdateTargetWhenGroupFromData,
        
        /// <summary>
        /// When one of the target bindings property set, the group binding will updated.
        /// </summary>
        UpdateTargetWhenGroupToData,
        
        Both,
    }
}
