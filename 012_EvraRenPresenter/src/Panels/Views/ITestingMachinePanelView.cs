/*
 * Testing machine panel with a write-only machine name, a sensor data display and a UI enable
 * switch.
 */
using EvraRen.Domain.Testers;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

public interface ITestingMachinePanelView : IPanelView
{
    string TestingMachineName { set; }

    void ShowSensorData(SensorData sensorData);

    void UiEnabled(bool enabled);
}
