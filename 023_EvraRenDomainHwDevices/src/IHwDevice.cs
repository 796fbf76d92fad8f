namespace EvraRen.Domain.HwDevices
{
    /// <summary>
    /// Represents a HW device whose handle some <see cref="IDeviceHandler"/> keeps over the
    /// measurement; the <see cref="DeviceManager"/> finds the devices by their type.
    /// </summary>
    public interface IHwDevice
    {
    }
}
