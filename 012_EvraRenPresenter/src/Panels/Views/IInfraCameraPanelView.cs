/*
 * Refreshes shown infrared camera values, and enables each setting control separately with one
 * flag per control.
 */
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

public interface IInfraCameraPanelView : IPanelView
{
    void UpdateValues();

    void EnableControls(bool shownTemperatures, bool loadCalibration, bool emissivity, bool ambientTemperature, bool transmittance,
        bool airTemperature,
        bool humidity,
        bool objectDistance);
}
