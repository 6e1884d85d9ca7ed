/*
 * Describes one package to generate, with a role, deadline, target languages and users, and
 * decides whether a project document falls into it.
 */
using System;
using RentaZo.Common;
using RentaZo.Project.Logic;

using Bridarix.Utils;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project.LogicAndData.HandoffDelivery 
{
    public class HandoffPackageConfiguration 
    {      
        public ushort Role { get; set; }

        public DateTime Deadline { get; set; }

        public Language[] Languages { get; set; }

        public String[] Users { get; set; }

        

        /// <summary>
        /// Only the first language whose code equals the document's target code is checked; the
        /// result is whether the document's user for Role is in Users, and false if no language
        /// matches. Example: languages de and fr, target fr, assigned userA, Users [userA] gives
        /// true.
        /// </summary>
        public bool AppliesForDocument(ProjectTranslationDocumentInfo docInfo)
        {
            foreach (Language eachLang in this.Languages)
            {
                //Applies to a lang
                if (docInfo.TargetLangCode == eachLang.LangCode)
                {
                    //user assigned to the doc is among the current role
                    return Array.IndexOf(Users, docInfo.GetAssignedUserForRole(this.Role)) != -1;
                }
            }
            return false;
        }

    }
}
