using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of ListFilteredTopicsAndSaveSettingsToProfile.</summary>
    [Serializable]
    public class FilterTopicsAndSaveSettingsParam
    {
    }
}
