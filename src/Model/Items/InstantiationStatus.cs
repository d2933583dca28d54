namespace Model.Items
{
    /// <summary>
    /// instantiation status of any given item blueprint
    /// </summary>
    public enum InstantiationStatus
    {
        /// <summary>
        /// Value 0 is BlueprintInvalid, so an unset status reads as a failure.
        /// </summary>
        BlueprintInvalid,
        CreationOk,
        SurfaceUnusable,
        BPLimitReached,
        LifemanErrorBlueprintNotFound
    }
}
