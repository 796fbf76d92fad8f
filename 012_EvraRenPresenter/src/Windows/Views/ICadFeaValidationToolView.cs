using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Presenter.Base;
using System.Collections.Generic;

namespace EvraRen.Presenter.Windows.Views;

/// <summary>
/// Dialog contract for comparing computed deformation with an imported FEA model.
/// </summary>
public interface ICadFeaValidationToolView : IModalDialog
{
    /// <summary>
    /// The flipped flag marks a mirrored model, applied together with translation and rotation.
    /// </summary>
    void InitTransformationParams(DoublePoint translation, DoublePoint rotation, bool flipped);

    void SetColorScheme(uint[] colorScale);

    void SetComputedPolygon(FeaModelData data, CameraFrameData[] frames);

    /// <summary>
    /// The cross-sections are taken through the deformed grid that is passed with them.
    /// </summary>
    void SetCrossSections(IList<ISelectedPath> paths, DeformedGridArea gridData);

    /// <summary>
    /// Called when valid FEA data is imported
    /// </summary>
    /// <param name="data"></param>
    void SetImportedPolygon(FeaModelData data);

    /// <summary>
    /// When the table already has a row, just updates the content.
    /// </summary>
    /// <param name="validityFlags"></param>
    /// <param name="groupedIndices">Hole indices for all supported polygons, in a single array.</param>
    /// <param name="values">Null is allowed</param>
    /// <param name="description"></param>
    /// <param name="hideImportedValues">Even though the analysis might be enabled and imported data values will be computed and stored in them, they are better hidden during point-selection phase because the points we are looking at are not precise enough (because we are using nodes, not the true points of contact)</param>
    void UpdateValues(bool[] validityFlags, uint[][] groupedIndices, double[] values, string description, bool hideImportedValues);
}
