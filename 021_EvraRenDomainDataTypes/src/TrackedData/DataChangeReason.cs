namespace EvraRen.Domain.DataTypes.TrackedData
{
    /// <summary>
    /// Order sets the implicit numbers; append new reasons at the end to keep existing values.
    /// </summary>
    public enum DataChangeReason
    {
        Added,
        AddedPolygonComponent,
        Hidden,
        AllShown,
        Removed,
        RemovedEverything,
        Moved,
        GroupedPointsChanged,
        TensorTypeInSectorChanged,
        GraphDataValueTypesChanged,
        GraphDataSelectorTypesChanged,
        ChainProbeSegmentsChanged,
        StrainGaugeParameterChanged,
        NeckGaugeSectionsChanged,
        PointGroupIndependenceChanged,
        SelectedGridPointsChanged,
        SelectedPathsChanged,
        Renamed,
        /// <summary>
        /// Notifications raised during a complex operation are superseded by this single one.
        /// </summary>
        ComplexOperationFinished, // This will override all notifications that would be sent during the ComplexOperation
        Other, // Cases that do not justify a separate value (too complex, allow or require full reeval)
        LengthMMChanged, // Parameter for graph parameters calculation changed
        BoundingBox,
        CrossSection,
        LayoutPrimitiveRemoved,
        Loaded,
        PrimitiveSelected,
        ProbesAdded,
        StereoCalibration,
        UseExternalReferenceData,
    }
}
