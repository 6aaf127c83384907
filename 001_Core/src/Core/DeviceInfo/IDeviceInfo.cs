namespace Core.DeviceInfo
{
    /// <summary>
    /// The device and app, as named in push subscriptions and log headers.
    /// </summary>
    public interface IDeviceInfo
    {
        string Id { get; }
        string DeviceName { get; }
        string SystemName { get; }
        string SystemVersion { get; }
        string AppVersion { get; }
    }
}
