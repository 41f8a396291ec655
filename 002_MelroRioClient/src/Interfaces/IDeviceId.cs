namespace MelroRio.Client.Interfaces
{
    /// <summary>
    /// The platform's unique id of this device, sent with every request as DeviceVendorId.
    /// </summary>
    public interface IDeviceId
    {
        string GetDeviceId();
    }
}
