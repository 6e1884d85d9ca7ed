/*
 * Holds the automatic project archiving settings and resolves the placeholders in archive file
 * names. Extension methods map an ArchiveLocationPlaceholderType to its placeholder string and to
 * resource-based UI text. AutoArchiveSettings carries conditions and scheduling, with Clone and a
 * field-by-field Equals. PlaceholderResolver fills the base class's replacementDictionary from
 * dates, language codes and project data, and its constructors chain in that order.
 */
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerConfig.AutoArchiveProject {
    public static class ArchiveLocationPlaceholderTypeHelper {
        public static string GetPlaceholderString(this ArchiveLocationPlaceholderType t) {
            return GenericPlaceholderTypeHelper.GetPlaceholderString<ArchiveLocationPlaceholderType>(t);
        }

        public static string GetLocalizedUIString(this ArchiveLocationPlaceholderType t) {
            // The resource id is built from the enum member name, for example
            // "Server.ArchiveLocation.Placeholders.ProjectName"; renaming a member changes which
            // resource string is looked up.
            string id = $"Server.ArchiveLocation.Placeholders.{t.ToString()}";
            return RentaZo.Common.RentaZoResourceManager.Instance.GetString(id);
        }

        public static string GetLocalizedDescription(this ArchiveLocationPlaceholderType t) {
            // Uses the same id as the UI string with ".Description" appended.
            string id = $"Server.ArchiveLocation.Placeholders.{t.ToString()}.Description";
            return RentaZo.Common.RentaZoResourceManager.Instance.GetString(id);
        }
    }

    [Serializable]
    public class AutoArchiveSettings {
        //Condition settings
        public bool EnableAutomaticArchiving = false;
        public bool ArchiveIfProjectWrappedUp = true;

        public bool ArchiveIfDeadlinePassed = false;
        public int ArchiveIfDeadlinePassedInDays = 3;

        public bool ArchiveIfEveryDocumentConfirmed = false;
        public bool ArchiveIfEveryDocumentDelivered = false;

        [OptionalField]
        public bool ArchiveIfLastModifiedPassed = false;

        [OptionalField]
        public int ArchiveIfLastModifiedPassedInDays = 30;

        // Job setting
        public int AutoArchiveFrequencyInDays = 14;

        /// <summary>
        /// Captured when each instance is built, so two default instances created at different
        /// moments do not compare equal in Equals.
        /// </summary>
        public DateTime AutoArchiveStartAt = DateTime.Now;

        public bool AutoArchiveStopIfRunsLonger = false;
        public int AutoArchiveStopIfRunsLongerInHours = 3;

        public string ArchiveFileNameWithPlaceholders = ArchiveLocationPlaceholderTypeHelper.GetPlaceholderString(ArchiveLocationPlaceholderType.ProjectName);

        public string[] ProjectFilesystemContents = new string[] { "" };

        /// <summary>
        /// What becomes of the Language Terminal counterpart of an archived project: a
        /// LTProjectConnectionRemovalPolicy name (EnumFutureCompatibleSerialization), null in older data.
        /// </summary>
        [OptionalField]
        public string LTProjectConnectionRemovalPolicy;

        /// <summary>
        /// Copies every field and clones ProjectFilesystemContents, so changes to the clone's array
        /// do not reach this instance.
        /// </summary>
        public AutoArchiveSettings Clone() {
			return new AutoArchiveSettings() {
				EnableAutomaticArchiving = this.EnableAutomaticArchiving,
				ArchiveIfProjectWrappedUp = this.ArchiveIfProjectWrappedUp,
				ArchiveIfDeadlinePassed = this.ArchiveIfDeadlinePassed,
				ArchiveIfDeadlinePassedInDays = this.ArchiveIfDeadlinePassedInDays,
				ArchiveIfEveryDocumentConfirmed = this.ArchiveIfEveryDocumentConfirmed,
				ArchiveIfEveryDocumentDelivered = this.ArchiveIfEveryDocumentDelivered,
				ArchiveIfLastModifiedPassed = this.ArchiveIfLastModifiedPassed,
				ArchiveIfLastModifiedPassedInDays = this.ArchiveIfLastModifiedPassedInDays,
				AutoArchiveFrequencyInDays = this.AutoArchiveFrequencyInDays,
				AutoArchiveStartAt = this.AutoArchiveStartAt,
				AutoArchiveStopIfRunsLonger = this.AutoArchiveStopIfRunsLonger,
				AutoArchiveStopIfRunsLongerInHours = this.AutoArchiveStopIfRunsLongerInHours,
				ArchiveFileNameWithPlaceholders = this.ArchiveFileNameWithPlaceholders,
				ProjectFilesystemContents = (string[])this.ProjectFilesystemContents.Clone(),
				LTProjectConnectionRemovalPolicy = this.LTProjectConnectionRemovalPolicy
			};
		}

        public static AutoArchiveSettings CreateDefault() {
            return new AutoArchiveSettings();
        }

        /// <summary>
        /// Compares every field that Clone copies, with the array compared element by element
        /// through SequenceEqual. A clone therefore compares equal to its source.
        /// </summary>
        public bool Equals(AutoArchiveSettings other) {
            if(other == null)
                return false;

			return this.EnableAutomaticArchiving == other.EnableAutomaticArchiving
				&& this.ArchiveIfProjectWrappedUp == other.ArchiveIfProjectWrappedUp
				&& this.ArchiveIfDeadlinePassed == other.ArchiveIfDeadlinePassed
				&& this.ArchiveIfDeadlinePassedInDays == other.ArchiveIfDeadlinePassedInDays
				&& this.ArchiveIfEveryDocumentConfirmed == other.ArchiveIfEveryDocumentConfirmed
				&& this.ArchiveIfEveryDocumentDelivered == other.ArchiveIfEveryDocumentDelivered
				&& this.ArchiveIfLastModifiedPassed == other.ArchiveIfLastModifiedPassed
				&& this.ArchiveIfLastModifiedPassedInDays == other.ArchiveIfLastModifiedPassedInDays
				&& this.AutoArchiveFrequencyInDays == other.AutoArchiveFrequencyInDays
				&& this.AutoArchiveStartAt == other.AutoArchiveStartAt
				&& this.AutoArchiveStopIfRunsLonger == other.AutoArchiveStopIfRunsLonger
				&& this.AutoArchiveStopIfRunsLongerInHours == other.AutoArchiveStopIfRunsLongerInHours
				&& this.ArchiveFileNameWithPlaceholders == other.ArchiveFileNameWithPlaceholders
				&& this.ProjectFilesystemContents.SequenceEqual(other.ProjectFilesystemContents)
				&& this.LTProjectConnectionRemovalPolicy == other.LTProjectConnectionRemovalPolicy;
		}

        /// <summary>
        /// BinaryFormatter does not run field initializers, so these defaults are set before
        /// deserializing; data that lacks the two optional fields then gets false and 30 instead of
        /// false and 0.
        /// </summary>
        [OnDeserializing]
        internal void OnDeserializingMethod(StreamingContext context) {
            ArchiveIfLastModifiedPassed = false;
            ArchiveIfLastModifiedPassedInDays = 30;
        }

    }
    
    public class PlaceholderResolver : PlaceholderResolverBase<ArchiveLocationPlaceholderType>
    {
        /// <summary>
        /// <see cref="ArchiveLocationPlaceholderType"/> constructor.
        /// </summary>        
        public PlaceholderResolver(bool initDateTimePlaceholders) {
            // Date and time values are taken once, here, so a resolver kept alive afterwards
            // replaces them with the construction time unless AddOrUpdateDateTimePlaceholders is
            // called again.
            if(initDateTimePlaceholders) {
                AddOrUpdateDateTimePlaceholders();
            }
        }

        /// <summary>
        /// <see cref="ArchiveLocationPlaceholderType"/> constructor.
        /// </summary>
        /// <param name="initDateTimePlaceholders">
        /// Whether to initialize the PlaceholderResolver with the current local date/time placeholders at construct-time.
        /// <para>
        /// If this is true, the date/time placeholders keep the values of construct-time.
        /// To initialize them exactly at the time of replacement, call AddOrUpdateDateTimePlaceholders().
        /// </para>
        /// </param>
        public PlaceholderResolver(string sourceLangCode, IEnumerable<string> targetLangCodes, bool initDateTimePlaceholders)
            : this(initDateTimePlaceholders) {
            
            // A null or empty source code adds no source placeholders, and a null or empty target
            // list adds no target placeholders.
            if(!String.IsNullOrEmpty(sourceLangCode)) {
                AddOrUpdateSourceLangPlaceholders(sourceLangCode);
            }

            if(targetLangCodes != null && targetLangCodes.Count() > 0) {
                AddOrUpdateTargetLangPlaceholders(targetLangCodes);
            }
        }

        /// <summary>
        /// Chains through the language constructor with date and time values on, then sets the
        /// project name, ID, client, domain and subject from the project data.
        /// </summary>
        public PlaceholderResolver(ServerProject.ArchiveProject.ProjectData project) 
            : this (project.SourceLangCode, project.TargetLangCodes, true) {
            replacementDictionary[ArchiveLocationPlaceholderType.ProjectName] = project.ProjectName;
            replacementDictionary[ArchiveLocationPlaceholderType.Project] = project.ProjectID;
            replacementDictionary[ArchiveLocationPlaceholderType.Client] = project.ClientID;
            replacementDictionary[ArchiveLocationPlaceholderType.Domain] = project.Domain;
            replacementDictionary[ArchiveLocationPlaceholderType.Subject] = project.Subject;
        }

        public void AddOrUpdateDateTimePlaceholders() {
            // Reads DateTime.Now once, so all six values come from the same moment. HH is the
            // 24-hour hour and mm the minutes, while MM is the month; at 9:05 in the evening, Hour
            // is "21" and Minute "05".
            DateTime now = DateTime.Now;
            replacementDictionary[ArchiveLocationPlaceholderType.Year] = now.ToString("yyyy");
            replacementDictionary[ArchiveLocationPlaceholderType.TwoDigitYear] = now.ToString("yy");
            replacementDictionary[ArchiveLocationPlaceholderType.Month] = now.ToString("MM");
            replacementDictionary[ArchiveLocationPlaceholderType.Day] = now.ToString("dd");
            replacementDictionary[ArchiveLocationPlaceholderType.Hour] = now.ToString("HH");
            replacementDictionary[ArchiveLocationPlaceholderType.Minute] = now.ToString("mm");
        }

        public void AddOrUpdateSourceLangPlaceholders(string sourceLangCode) {
            replacementDictionary[ArchiveLocationPlaceholderType.SrcLangIso2] = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(sourceLangCode);
            replacementDictionary[ArchiveLocationPlaceholderType.SrcLangIso3] = sourceLangCode;
        }

        public void AddOrUpdateTargetLangPlaceholders(IEnumerable<string> targetLangCodes) {
            // Both target placeholders join the codes with underscores, in input order; for
            // targets "ger" and "fre" the three-letter list is "ger_fre", and the two-letter list
            // is built from each code's LanguageData conversion.
            replacementDictionary[ArchiveLocationPlaceholderType.TrgLangListIso2] = String.Join("_", targetLangCodes.Select((l) => { return LanguageData.GetIsoCode2LetterFromIsoCode3Letter(l); }).ToArray());
            replacementDictionary[ArchiveLocationPlaceholderType.TrgLangListIso3] = String.Join("_", targetLangCodes.ToArray());
        }
    }
}
