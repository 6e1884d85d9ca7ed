/*
 * Assigns users to a template by role and language through three lists, for translators, reviewer
 * 1s and reviewer 2s. Each list holds UsersWithLanguage entries that give a language, an optional
 * auto-assign mode and user names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
    [DataContract]
    public class TemplateUsers
    {
        [DataMember]
        public readonly List<UsersWithLanguage> TranslatorsByLanguage;

        [DataMember]
        public readonly List<UsersWithLanguage> Reviewer1sByLanguage;

        [DataMember]
        public readonly List<UsersWithLanguage> Reviewer2sByLanguage;

        public TemplateUsers(List<UsersWithLanguage> translatorsByLanguage, List<UsersWithLanguage> reviewer1sByLanguage, List<UsersWithLanguage> reviewer2sByLanguage)
        {
            TranslatorsByLanguage = translatorsByLanguage;
            Reviewer1sByLanguage = reviewer1sByLanguage;
            Reviewer2sByLanguage = reviewer2sByLanguage;
        }
    }

    [DataContract]
    public class UsersWithLanguage
    {
        [DataMember]
        public readonly string Language;

        /// <summary>
        /// Because the field is nullable, ProjectMemberAutoAssignMode is a value type, and null is
        /// a state distinct from each of its values.
        /// </summary>
        [DataMember]
        public readonly ProjectMemberAutoAssignMode? AutoAssignMode;

        /// <summary>
        /// Nothing here stops two entries in one role list from naming the same language.
        /// </summary>
        [DataMember]
        public readonly List<string> Users;

        public UsersWithLanguage(string language, ProjectMemberAutoAssignMode? autoAssignMode, List<string> users)
        {
            Language = language;
            AutoAssignMode = autoAssignMode;
            Users = users;
        }
    }
}
