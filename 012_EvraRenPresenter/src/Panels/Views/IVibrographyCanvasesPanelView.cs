/*
 * Vibrography canvas view: shows a scene image, named points and lines, a polygonal grid with
 * validity flags and indices, and the values of the visible primitives.
 */
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

public interface IVibrographyCanvasesPanelView : IPanelView
{
    void DisplaySceneImage(CameraFrameData frame);

    void DisplayPoint(string name, DoublePoint point);

    void DisplayLine(string name, DoubleLine line);

    void DisplayGrid(ReferencePolygonalArea polygonalArea, bool[] validityFlags, uint[] indices);

    /// <summary>
    /// Amplitudes and phases are nullable per entry and share one physical unit string.
    /// </summary>
    void UpdateValuesInVisiblePrimitives(double?[] amplitudes, double?[] phases, string physicalUnit);

    /// <summary>
    /// Takes two color scales, one plain and one circular.
    /// </summary>
    void SetColorScheme(uint[] colorScale, uint[] circularColorScale);
}
