/*
 * Declares what a filter configuration form exposes: its configuration, import config repository
 * and config info collection, plus flags for whether chaining and removal of chained configs are
 * enabled.
 */
using System.Windows.Forms;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;

namespace RentaZo.DocConverterConfiguration
{
    public interface IFilterConfigForm
    {
        IConfigurableFilterObject Configuration { get; }
        ImportConfigRepository ConfigRepository { get; }
        ConfigInfoCollection ConfigInfoCollection { get; }
        bool ChainingEnabled { get; }
        bool ChainedConfigRemovalEnabled { get; }
    }
}
