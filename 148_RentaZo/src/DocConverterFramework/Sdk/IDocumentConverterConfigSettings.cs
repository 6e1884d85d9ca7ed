using RentaZo.Server.Api.DocConverters.Model.Common;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Manage the transfer of data between converter setting and dataContent.
    /// </summary>
    /// <typeparam name="T">Setting type of converter</typeparam>
    public interface IDocumentConverterConfigSettings<T> where T : FilterConfigurationSettingsBaseDto
    {
        /// <summary>
        /// Apply setting to dataContent.
        /// </summary>
        /// <param name="setting">New data setting</param>
        void UpdateDataContent(T setting);

        /// <summary>
        /// Get data content
        /// </summary>
        T GetDataContent();
    }
}
