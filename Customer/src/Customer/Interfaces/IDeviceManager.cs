/*
 * Contract exposing device and app facts, including screen size, time zone, IP address, device id,
 * model and OS version, plus Init.
 */
namespace Customer.Interfaces
{
    public interface IDeviceManager
    {
        string AppVer { get; }
        int ScreenWidth { get; }
        int ScreenHeight { get; }
        int DeviceTimeZone { get; }
        string DeviceIpAddress { get; }
        bool IsIPhone { get; }
        string DeviceId { get; }
        string OSVer { get; }
        string PhoneModel { get; }
        void Init();
    }
}
