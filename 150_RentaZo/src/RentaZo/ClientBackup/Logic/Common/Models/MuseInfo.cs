/*
 * Mirrors a Muse.Common.MuseInfo as a flat object with public setters, so it can be stored in
 * backup XML and turned back into the live type. The constructor copies the live fields, splits
 * the language pair into SourceLangCode and TargetLangCode, and maps each training source into the
 * nested TrainingSource class. ToMuseInfo reverses this by passing the stored values to the live
 * type's constructor. TrainingSource does the same round trip for one training source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Muse.Common;

namespace RentaZo.ClientBackup.Logic.Common.Models
{
    public class MuseInfo
    {
        /// <summary>
        /// Required by XmlSerializer; a deserialized instance gets its values from the XML
        /// afterwards.
        /// </summary>
        public MuseInfo()
        {
        }

        /// <summary>
        /// muse.LangCodePair and muse.TrainingSources are dereferenced here, so both must be
        /// non-null.
        /// </summary>
        public MuseInfo(Muse.Common.MuseInfo muse)
        {
            AuthorInfo = muse.AuthorInfo;
            ClientID = muse.ClientID;
            DefaultDomain = muse.DefaultDomain;
            DefaultSubject = muse.DefaultSubject;
            Description = muse.Description;
            Directory = muse.Directory;
            Guid = muse.Guid;
            IsIntact = muse.IsIntact;
            IsLocal = muse.IsLocal;
            IsReadOnly = muse.IsReadOnly;
            IsTrained = muse.IsTrained;
            SourceLangCode = muse.LangCodePair.SourceLangCode;
            TargetLangCode = muse.LangCodePair.TargetLangCode;
            Name = muse.Name;
            PrecisionValue = muse.PrecisionValue;
            ProjectID = muse.ProjectID;
            SensitivityValue = muse.SensitivityValue;
            ServerUrl = muse.ServerUrl;
            Version = muse.Version;
            // ToList builds a new list holding one TrainingSource per live source, in the same
            // order.
            TrainingSources = muse.TrainingSources.Select(s => new TrainingSource(s)).ToList();
        }

        public Muse.Common.MuseInfo ToMuseInfo()
        {
            // Each value is read into a named local in the order of the constructor's parameters.
            // Directory is passed as the local file path, and the two language codes are
            // recombined into a LangCodePair.
            var id = Guid;
            var version = Version;
            var localFilePath = Directory;
            var name = Name;
            var description = Description;
            var authorInfo = AuthorInfo;
            var clientId = ClientID;
            var projectId = ProjectID;
            var domain = DefaultDomain;
            var subject = DefaultSubject;
            var langPair = new LangCodePair(SourceLangCode, TargetLangCode);
            var url = ServerUrl;
            var sensitivityValue = SensitivityValue;
            var precision = PrecisionValue;
            // If the XML had no training sources the list is null and a null array is passed on;
            // otherwise each entry is converted back in order.
            var trainingSources = TrainingSources?.Select(ts => ts.ToTrainingSource()).ToArray();
            
            return new Muse.Common.MuseInfo(id, version, localFilePath, name, description, authorInfo, clientId,
                projectId, domain, subject, langPair, url, sensitivityValue, precision, trainingSources);
        }

        public string AuthorInfo { get; set; }
        public string ClientID { get; set; }
        public string DefaultDomain { get; set; }
        public string DefaultSubject { get; set; }
        public string Description { get; set; }
        public string Directory { get; set; }
        public Guid Guid { get; set; }
        public bool IsIntact { get; set; }
        public bool IsLocal { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsTrained { get; set; }
        public string SourceLangCode { get; set; }
        public string TargetLangCode { get; set; }
        public string Name { get; set; }
        public int PrecisionValue { get; set; }
        public string ProjectID { get; set; }
        public int SensitivityValue { get; set; }
        public string ServerUrl { get; set; }
        public int Version { get; set; }
        public List<TrainingSource> TrainingSources { get; set; }

        public class TrainingSource
        {
            public TrainingSource()
            {
            }

            public TrainingSource(Muse.Common.MuseInfo.TrainingSource trainingSource)
            {
                ResourceId = trainingSource.ResourceId;
                ResourceName = trainingSource.ResourceName;
                ResourceType = trainingSource.ResourceType;
                Url = trainingSource.Url;
            }

            public Muse.Common.MuseInfo.TrainingSource ToTrainingSource()
            {
                // The live constructor takes the source type first, then id, URL and name, which
                // is not the order in which the properties are declared.
                return new Muse.Common.MuseInfo.TrainingSource(ResourceType, ResourceId, Url,ResourceName);
            }

            public Guid ResourceId { get; set; }
            public string ResourceName { get; set; }
            /// <summary>
            /// The source type reuses the live enum, so XmlSerializer stores it by its member name.
            /// </summary>
            public Muse.Common.MuseInfo.TrainingSource.SourceTypes ResourceType { get; set; }
            public string Url { get; set; }
            /// <summary>
            /// See https://docs.microsoft.com/en-us/dotnet/framework/xml-and-soap/specifying-forward-compatible-schemas?view=netframework-4.8-
            /// for more details on how this works.
            ///
            /// This made it necessary to create our own serializer as well, because the default one generates an
            /// exception when deserializing an unknown XML element. For the details, see the implementation of 
            /// <see cref="Utils.ManualSerializer.Deserialize{TData}"/>.
            /// </summary>
            [XmlAnyElement]
            public XmlElement[] __forwardCompatibleElements;
        }
    }
}
