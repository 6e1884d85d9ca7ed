using Bridarix.Utils;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Muse;
using MuseInfo = RentaZo.Muse.Legacy.MuseInfo; // 038's older MuseInfo (built in RentaZo.Muse.Legacy), the one these extensions convert

namespace RentaZo.Muse.GUI.Legacy
{
    /// <summary>
    /// Global methods for withing with MuseInfo and its companions in MTEngineMuse.
    /// </summary>
    internal static class MuseExtensions
    {
        /// <summary>
        /// Convert a local resource information into a standard global information with type overwritten.
        /// </summary>
        public static MuseGlobalInfo ConvertToGlobalInfo(this MuseInfo mi)
        {
            // The type is left at the default ResourceType value; callers that need a specific
            // type must set Type afterwards. Url is not copied here, so a local-to-global-to-local
            // round trip returns a MuseInfo without the original Url.
            return new MuseGlobalInfo(default(ResourceType), mi.LangCodePair, mi.SensitivityValue, mi.PrecisionValue, mi.TrainingSources)
            {
                Guid = mi.Guid,
                Version = mi.Version,
                Name = mi.Name,
                Directory = mi.Directory,
                Description = mi.Description,
                AuthorInfo = mi.AuthorInfo,
                ClientID = mi.ClientID,
                ProjectID = mi.ProjectID,
                DefaultDomain = mi.DefaultDomain,
                DefaultSubject = mi.DefaultSubject,
                ReadOnly = mi.IsReadOnly,
                IsIntact = mi.IsIntact
            };
        }

        /// <summary>
        /// Convert a global resource descriptor to local.
        /// </summary>
        public static MuseInfo ConvertToMuseInfo(this MuseGlobalInfo mi)
        {
            // Arguments are positional and several are strings, so a reordering here would compile
            // but swap fields. ReadOnly and IsIntact are not passed, so they are not carried back
            // into the MuseInfo.
            return new MuseInfo(
                    mi.Guid, 
                    mi.Version, 
                    mi.Directory, 
                    mi.Name, 
                    mi.Description, 
                    mi.AuthorInfo, 
                    mi.ClientID, 
                    mi.ProjectID, 
                    mi.DefaultDomain, 
                    mi.DefaultSubject, 
                    mi.LangCodePair, 
                    mi.Url, 
                    mi.SensitivityValue, 
                    mi.PrecisionValue, 
                    mi.TrainingSources
                );
        }

        /// <summary>
        /// Convert an array of local resource descriptors to a typed global list.
        /// </summary>
        public static MuseGlobalInfoCollection ConvertToGlobalInfoList(this MuseInfo[] items)
        {
            var rv = new MuseGlobalInfoCollection();
            // Throws if items is null. An empty array yields an empty collection, and each element
            // gets its own new global descriptor.
            foreach (var item in items)
                rv.Add(item.ConvertToGlobalInfo());
            return rv;
        }

        /// <summary>
        /// Convert an array of local resource descriptors to a project info list - this is a "compatibility solution" for methods which require a project info list as param.
        /// </summary>
        public static MuseProjectInfoCollection ConvertToProjectInfoList(this MuseInfo[] items)
        {
            var rv = new MuseProjectInfoCollection();
            foreach (var item in items)
                rv.Add(new MuseProjectInfo(item.ConvertToGlobalInfo()));
            return rv;
        }

    }

    /// <summary>
    /// Global information about a Muse Resource
    /// </summary>
    internal class MuseGlobalInfo : GlobalInfo
    {
        public readonly LangCodePair LangCodePair;
        /// <summary>
        /// The readonly modifier only fixes the array reference; callers can still change the
        /// elements of the shared array.
        /// </summary>
        public readonly MuseInfo.TrainingSource[] TrainingSources;
        public readonly int SensitivityValue;
        public readonly int PrecisionValue;

        #region IGlobalInfo Members

        public MuseGlobalInfo(
            ResourceType type,
            LangCodePair langPair,
            int sensitivityValue,
            int precisionValue,
            MuseInfo.TrainingSource[] ts
        )
        {
            Type = type;
            LangCodePair = langPair;
            SensitivityValue = sensitivityValue;
            PrecisionValue = precisionValue;
            TrainingSources = ts;
        }

        public override ResourceType Type
        {
            get;
            set;
        }

        /// <summary>
        /// Whether our Muse instance has been trained.
        /// </summary>
        public bool IsTrained {
            get {
                // A null array and an empty array both count as untrained.
                return ((TrainingSources != null) && (TrainingSources.Length > 0));
            }
        }

        /// <summary>
        /// Returns true if the global version matches the current version, false otherwise
        /// </summary>
        public override bool MatchesCurrentVersion()
        {
            // Any version of -1 or above counts as current; only versions below -1 fail the check.
            if (Version >= -1)
                return true;

            return false;
        }

        #endregion
    }

    /// <summary>
    /// Flattened Muse project information collection.
    /// </summary>
    internal class MuseProjectInfo : ResourceProjectInfo
    {
        public readonly MuseGlobalInfo GlobalInfo;

        public MuseProjectInfo(MuseGlobalInfo gi)
        {
            GlobalInfo = gi;
        }

        public override System.Guid Guid {
            get {
                // Reads through GlobalInfo, so a null passed to the constructor fails here rather
                // than at construction.
                return GlobalInfo.Guid;
            }
        }

        public override GlobalInfo GenericGlobalInfo {
            get { return GlobalInfo; }
        }
    }
}
