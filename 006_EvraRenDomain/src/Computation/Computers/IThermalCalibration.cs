/*
 * Maps a temperature change in Celsius to an extension in percent.
 */
namespace EvraRen.Domain.Computation.Computers
{
    public interface IThermalCalibration
    {
        double MapTemperatureChangeToExtensionPercent(double temperatureChangeCelsius);
    }
}
