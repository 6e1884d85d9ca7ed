/*
 * Serializable termbase entry model with a read-only ID and moderation flag, per-language items,
 * an optional image proxy and entry-scoped custom metadata. The short constructors default the
 * text fields to empty strings, the dates to DateTime.MinValue and the ID to INVALID_ID unless one
 * is given. Each of them builds a fresh language container and metadata tank. CloneWithID uses the
 * private constructor to inject parts that are already cloned. The type converts to and from the
 * older TBEntry model. ConvertToVersion rewrites partial-match settings when the target version
 * fails the 3.5.1 minimum check.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using System.Runtime.Serialization;
using RentaZo.Activator.Common;

namespace RentaZo.Termbase.Common
{
    [Serializable()]
    public class TBEntryEx
    {
        /// <summary>
        /// Marks an entry that has no store ID yet. The parameterless constructor, the creator
        /// constructor and FromLegacy all use it.
        /// </summary>
        public const int INVALID_ID = -1;

        private readonly int id;

        /// <summary>
        /// OptionalField lets streams written without this field still deserialize; the field then
        /// keeps its default of false.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        private readonly bool needsModeration;

        public string ClientID;

        public string ProjectID;

        public string Domain;

        public string Subject;

        public string Creator;

        public DateTime Created;

        public string Modifier;

        public DateTime LastModified;

        public string Note;

        public string ImageCaption;

        public TBSatelliteProxy<TBImage> Image;

        private TBLanguageDataEx langData;

        /// <summary>
        /// Also optional in older streams. OnDeserialized replaces a missing value with an empty
        /// entry-scope tank, so CustomMetas is non-null after loading.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        private TBMetaData customMetaData;

        #region Constructors

        /// <summary>
        /// Note is not assigned here, as in the two ID-only constructors, so it stays null.
        /// </summary>
        public TBEntryEx()
        {
            langData = new TBLanguageDataEx();
            id = TBEntryEx.INVALID_ID;
            needsModeration = false;
            Modifier = Creator = "";
            LastModified = Created = DateTime.MinValue;
            Domain = "";
            Subject = "";
            ClientID = "";
            ProjectID = "";
            ImageCaption = "";
            Image = null;
            customMetaData = new TBMetaData(TBMetaScope.Entry);
        }

        public TBEntryEx(int id)
        {
            langData = new TBLanguageDataEx();
            this.id = id;
            needsModeration = false;
            Modifier = Creator = "";
            LastModified = Created = DateTime.MinValue;
            Domain = "";
            Subject = "";
            ClientID = "";
            ProjectID = "";
            ImageCaption = "";
            Image = null;
            
            customMetaData = new TBMetaData(TBMetaScope.Entry);
        }

        public TBEntryEx(int id, bool needsModeration)
        {
            langData = new TBLanguageDataEx();
            this.id = id;
            this.needsModeration = needsModeration;
            Modifier = Creator = "";
            LastModified = Created = DateTime.MinValue;
            Domain = "";
            Subject = "";
            ClientID = "";
            ProjectID = "";
            ImageCaption = "";
            Image = null;
            customMetaData = new TBMetaData(TBMetaScope.Entry);
        }

        /// <summary>
        /// Creator and Modifier, and Created and LastModified, start out equal, because a new
        /// entry's only change so far is its creation.
        /// </summary>
        public TBEntryEx(string creator, DateTime created, string domain, string subject, string clientID, string projectID, string note)
        {
            langData = new TBLanguageDataEx();
            id = TBEntryEx.INVALID_ID;
            needsModeration = false;
            Modifier = Creator = creator;
            LastModified = Created = created;
            Domain = domain;
            Subject = subject;
            ClientID = clientID;
            ProjectID = projectID;
            Note = note;
            ImageCaption = "";
            Image = null;
            customMetaData = new TBMetaData(TBMetaScope.Entry);

        }

        /// <summary>
        /// Full constructor, also used by FromLegacy. A null metadata list yields an empty
        /// entry-scope tank rather than null.
        /// </summary>
        public TBEntryEx(int id,
                         string creator,
                         DateTime created,
                         string modifier,
                         DateTime lastModified,
                         string domain,
                         string subject,
                         string clientID,
                         string projectID,
                         string note,
                         string imageCaption,
                         TBSatelliteProxy<TBImage> image,
                         List<TBMetaInfo> customMetaInfos)
        {
            langData = new TBLanguageDataEx();
            this.id = id;
            needsModeration = false;
            Modifier = modifier;
            Creator = creator;
            LastModified = lastModified;
            Created = created;
            Domain = domain;
            Subject = subject;
            ClientID = clientID;
            ProjectID = projectID;
            Note = note;
            ImageCaption = imageCaption;
            Image = image;

            if (customMetaInfos != null)
            { customMetaData = new TBMetaData(TBMetaScope.Entry, customMetaInfos); }
            else
            { customMetaData = new TBMetaData(TBMetaScope.Entry, new List<TBMetaInfo>()); }
        }

        /// <summary>
        /// Receives parts already cloned by CloneWithID; the caller fills the string fields
        /// afterwards. Null parts are replaced with fresh ones. A metadata tank of any scope other
        /// than Entry throws ArgumentException.
        /// </summary>
        private TBEntryEx(int id, bool needsModeration, TBLanguageDataEx languageData, TBMetaData customMetaData)
        {
            this.id = id;
            this.needsModeration = needsModeration;
            this.langData = (languageData == null ? new TBLanguageDataEx() : languageData);
            this.customMetaData = (customMetaData == null ? new TBMetaData(TBMetaScope.Entry) : customMetaData);
            if (this.customMetaData.MetaScope != TBMetaScope.Entry)
            {
                throw new ArgumentException("Custom meta tank must store metas for the entry level.");
            }
        }

        /// <summary>
        /// Runs after binary deserialization to fill in the optional metadata field for streams
        /// that lacked it.
        /// </summary>
        [OnDeserialized()]
        public void OnDeserialized(StreamingContext sc)
        {
            if (customMetaData == null)
            { customMetaData = new TBMetaData(TBMetaScope.Entry); }
        }

        #endregion

        #region Public Properties

        public TBLanguageDataEx Languages
        {
            get
            {
                return langData;
            }
        }

        public TBMetaData CustomMetas
        {
            get { return customMetaData; }
        }

        public int ID
        {
            get
            {
                return id;
            }
        }

        public bool NeedsModeration
        {
            get
            {
                return needsModeration;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies the entry and keeps the same ID.
        /// </summary>
        public TBEntryEx Clone()
        {
            return this.CloneWithID(id);
        }

        /// <summary>
        /// Language items are cloned one by one through TBLanguageDataEx.Clone, while metadata and
        /// the image proxy go through their own Clone calls. Strings are shared references and
        /// dates are copied by value. Only the ID differs from the source.
        /// </summary>
        public TBEntryEx CloneWithID(int newEntryID)
        {
            TBEntryEx result =
                new TBEntryEx(newEntryID, 
                              needsModeration,
                              (langData != null ? langData.Clone() : null),
                              customMetaData.Clone());
            result.ClientID = ClientID;
            result.ProjectID = ProjectID;
            result.Domain = Domain;
            result.Subject = Subject;
            result.Creator = Creator;
            result.Created = Created;
            result.Modifier = Modifier;
            result.LastModified = LastModified;
            result.Note = Note;
            result.ImageCaption = ImageCaption;
            result.Image = (Image == null ? null : Image.Clone(true));
            return result;
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Down-conversion drops the ID, moderation flag, image, caption and custom metadata.
        /// Languages go through the explicit TBLanguageData operator on TBLanguageDataEx.
        /// </summary>
        public static explicit operator TBEntry(TBEntryEx newEntry)
        {
            TBEntry result = new TBEntry((TBLanguageData)newEntry.langData);
            result.ClientID = newEntry.ClientID;
            result.ProjectID = newEntry.ProjectID;
            result.Domain = newEntry.Domain;
            result.Subject = newEntry.Subject;
            result.Note = newEntry.Note;
            result.Modifier = newEntry.Modifier;
            result.LastModified = newEntry.LastModified;
            result.Creator = newEntry.Creator;
            result.Created = newEntry.Created;
            return result;
        }

        /// <summary>
        /// Up-conversion from the legacy model: the ID becomes INVALID_ID and there is no image or
        /// caption. Each legacy term string becomes a TBTermEx with the default Near case sense and
        /// Half partial matching.
        /// </summary>
        public static TBEntryEx FromLegacy(TBEntry oldEntry)
        {
            TBEntryEx result = 
                new TBEntryEx(TBEntryEx.INVALID_ID, 
                               oldEntry.Creator, 
                               oldEntry.Created, 
                               oldEntry.Modifier, 
                               oldEntry.LastModified,
                               oldEntry.Domain,
                               oldEntry.Subject,
                               oldEntry.ClientID,
                               oldEntry.ProjectID,
                               oldEntry.Note,
                               "",
                               (TBSatelliteProxy<TBImage>)null,
                               null);
            foreach (string lang in oldEntry.Languages)
            {
                TBItem oldLang = oldEntry.LangSection(lang);
                TBItemEx newLang = new TBItemEx(lang, oldLang.Definition);
                result.Languages.Add(newLang);
                foreach (string term in oldLang.Terms)
                {
                    newLang.Terms.Add(new TBTermEx(term));
                }
            }
            return result;
        }

        /// <summary>
        /// Rewrites Custom partial matching to Any in place and returns this same instance, so the
        /// caller's entry is changed rather than a copy.
        /// </summary>
        private TBEntryEx fixPartialMatching()
        {
            foreach (TBItemEx itemEx in this.Languages)
            {
                foreach (TBTermEx termEx in itemEx.Terms)
                {
                    if (termEx.PartialMatch == TBPartialMatch.Custom)
                    {
                        termEx.PartialMatch = TBPartialMatch.Any;
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// A null version is treated as current and leaves the entry unchanged. When
        /// IsVersionMinimum(3.5.1) is false, Custom partial matches become Any on this instance,
        /// and prefix boundaries are left as they are.
        /// </summary>
        public TBEntryEx ConvertToVersion(RentaZoVersion version)
        {
            if (version == null || version.IsVersionMinimum(new RentaZoVersion(3, 5, 1)))
                return this;

            return this.fixPartialMatching();
        }

        #endregion
    }
}
