/*
 * Declares what a presenter calls on a tools panel: checked, enabled and visible states for the
 * caliper, scale caliper and area section, plus the scale caliper overlay and the 2D coordinate
 * system.
 */
using EvraRen.Domain.Computation;
using EvraRen.Presenter.Base;
using EvraRen.UI.Base.Controls.Overlays;

namespace EvraRen.Presenter.Panels.Views;

public interface IToolsView : IPanelView
{
    void SetCaliperChecked(bool isChecked);

    void SetScaleCaliperChecked(bool isChecked);

    void SetAreaSectionEnabled(bool isEnabled);

    void SetAreaSectionChecked(bool isChecked);

    void SetScaleCaliperLinesOverlay(ScaleCaliperLinesOverlay overlay);

    /// <summary>
    /// Takes no value, so the view must work out the number to show from its own state.
    /// </summary>
    void SetScaleCaliperDistanceNudValue();

    void SetScaleCaliperEnabled(bool isEnabled);

    void SetCaliperEnabled(bool isEnabled);

    void SetPanelVisible(bool isVisible);

    void SetScaleCaliperVisible(bool isVisible);

    void UpdateCoordinateSystem2DWithOverlay();

    void SetCoordinateSystem(CoordinateSystem2D system);

    /// <summary>
    /// Reads back a ScaleCaliperLinesOverlay from the view, the same type that
    /// SetScaleCaliperLinesOverlay accepts.
    /// </summary>
    ScaleCaliperLinesOverlay GetScaleCaliperLinesOverlay();

    void SetSelectionEnabled(bool isEnabled);

    void SetInteractivityEnabled(bool isEnabled);

    void SetManipulationEnabled(bool isEnabled);
}
