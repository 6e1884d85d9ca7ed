/*
 * Reads application settings by key and tries to set configuration values.
 */
namespace RentaZo.Common.WCFCommunication.Compatibility
{
    public interface IAppSettingsProvider
    {
        string GetAppSetting(string key);
        bool TrySetConfig(string key, string value);
    }
}
