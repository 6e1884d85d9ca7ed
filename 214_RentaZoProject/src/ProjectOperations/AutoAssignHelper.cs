using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using Language = RentaZo.Languages.Language;
using DocumentWorkflowInfo = RentaZo.Networking.Common.ServerProject.DocumentWorkflowInfo2;

namespace RentaZo.Project.ProjectOperations
{
    /// <summary>
    /// Picks translators by comparing a document's source and target languages with each user's
    /// merged SOURCE#TARGET pairs.
    /// </summary>
    public static class AutoAssignHelper
    {
        /// <summary>
        /// Finds the next best translator among several users and user groups defined by a language pair.
        /// The next translator to chose is determined by a language-pair matching algorithm in which
        /// given the source and target language of a document, the search looks for the most similar
        /// language-pair-defined translator. A language pair is defined in users/user groups in the form:
        /// LPSOURCE#LPTARGE, for example, EN#FR, where LPSOURCE is also considered the source language,
        /// and LPTARGET is also considered the target language.
        /// 
        /// Several metrics are used during the search: whenever two or more translators are found to be best
        /// matches, or whenever two translators are found to be equally good matches, the search quits with
        /// a MultipleTranslatorsFound result, and a Guid.Empty return.
        /// </summary>
        public static Guid FindSuitableTranslator(DocumentWorkflowInfo workflowInfo, IEnumerable<ServerProjectUserInfo> users, string sourceLangCode, string targetLangCode, bool forceAssignment, out AutoAssignResult result)
        {
            #region INITIAL VALIDATIONS AND INITIAL VARIABLE VALUES
            
            //validate workflowInfo - if it has an assigned translator, override, or terminate search
            if (!forceAssignment)
                if (workflowInfo.TranslatorId != null)
                {
                    // Without forceAssignment, a document that already has a translator is left
                    // alone and no search runs.
                    result = AutoAssignResult.AlreadyAssigned;
                    return Guid.Empty;
                }

            //set result as no translator found
            result = AutoAssignResult.NoTranslatorFound;
            
            //setting the initial match value for next loop
            var bestMatch = LanguagePairMatchType.NoMatch;

            //initial value for suitable translator to found at the end of the loop
            ServerProjectUserInfo suitableTranslator = null;            

            // The match kinds are compared with > below, so their enum order acts as the ranking,
            // with ExactMatch ranked highest.
            LanguagePairMatchType currMatchValue; //holds current match value for language pairs
            #endregion

            #region CORE LOOP

            foreach (var projectUser in users)
            {                
                //get current user's language pairs 
                var userLangPairs = LanguagePairListHelper.MergeLanguagePairLists(projectUser.UserLanguagePairs ?? "", projectUser.GroupLanguagePairs ?? "");

                if (!string.IsNullOrEmpty(userLangPairs))
                {
                    // Every entry must contain a '#'. An empty entry, such as one from a trailing
                    // ';', makes matchLanguagePairs index past the split array and throw.
                    foreach (var currLangPairStr in userLangPairs.Split(';'))
                    {
                        //get the value of the current match
                        currMatchValue = matchLanguagePairs(sourceLangCode, targetLangCode, currLangPairStr);

                        if (currMatchValue != LanguagePairMatchType.NoMatch)
                        {
                            // A stronger match from any user replaces the earlier result,
                            // including a MultipleTranslatorsFound tie.
                            if (currMatchValue > bestMatch)
                            {
                                //set current to best match
                                bestMatch = currMatchValue;

                                //set the translator possibly to be found
                                suitableTranslator = projectUser;

                                //set result to success
                                result = AutoAssignResult.Success;

                            }
                            else if(currMatchValue == bestMatch)
                            { 
                                    //we if the current match type equals the best found so far
                                    //while the users differ - then we have two results of the same level

                                    if (suitableTranslator != projectUser)
                                    {
                                        //found difference in user - means equally acceptable match seen before
                                        //set found translator to invalid
                                        suitableTranslator = null;
                                        // A tie at the current best level clears the pick. Only a
                                        // later, strictly better match can produce Success again.
                                        result = AutoAssignResult.MultipleTranslatorsFound;
                                    }                               
                            }                               
                            // An exact pair ends the scan of this user's pairs, because nothing
                            // can beat it. Other users are still checked, since they could tie.
                            if (currMatchValue == LanguagePairMatchType.ExactMatch)
                            {
                                //exit as exact match was found
                                break;
                            }
                        }
                    }
                }

                // Once exact matches are tied, no later user can break the tie, so the search
                // stops early.
                if (bestMatch == LanguagePairMatchType.ExactMatch && result == AutoAssignResult.MultipleTranslatorsFound)
                {
                    break;
                }
            }  
          
            #endregion

            if (result != AutoAssignResult.Success)
            {
                return Guid.Empty;
            }
            else
            {
                // This is reached only with Success, which is set only together with a non-null
                // suitableTranslator.
                return suitableTranslator.UserSid.Guid;
            }
                                            
        }


        /// <summary>
        /// Finds the suitable translators.
        /// 
        /// </summary>
        /// <param name="workflowInfo">The workflow info.</param>
        /// <param name="users">The server project users.</param>
        /// <param name="sourceLangCode">Source language code.</param>
        /// <param name="targetLangCode">Target language code.</param>
        /// <param name="result">Returns AutoAssignResult.AlreadyAssigned if workflowInfo.TranslatorId is not null.</param>
        /// <returns>The found suitable translators or null.</returns>
        public static List<Guid> FindSuitableTranslators(DocumentWorkflowInfo workflowInfo, IEnumerable<ServerProjectUserInfo> users, string sourceLangCode, string targetLangCode, out AutoAssignResult result)
        {
            //validate workflowInfo - if it has an assigned translator, override, or terminate search
            if (workflowInfo.TranslatorId != null)
            {
                result = AutoAssignResult.AlreadyAssigned;
                return null;
            }

            //set result as no translator found
            result = AutoAssignResult.NoTranslatorFound;            

            // These are three tiers: exact matches, same target with a similar source, and both
            // languages only similar. Each list holds distinct user Guids in the order the users
            // were met.
            List<Guid> currSuitableTranslators = new List<Guid>();
            List<Guid> halfMatchTranslators = new List<Guid>();
            List<Guid> halfMatchTranslators2 = new List<Guid>();

            LanguagePairMatchType currMatchValue;
            
            foreach (var projectUser in users)
            {
                //get current user's language pairs 
                var userLangPairs = LanguagePairListHelper.MergeLanguagePairLists(projectUser.UserLanguagePairs ?? "", projectUser.GroupLanguagePairs ?? "");

                if (!string.IsNullOrEmpty(userLangPairs))
                {
                    foreach (var currLangPairStr in userLangPairs.Split(';'))
                    {
                        //get the value of the current match
                        currMatchValue = matchLanguagePairs(sourceLangCode, targetLangCode, currLangPairStr);
                        switch (currMatchValue)
                        {
                            //if source and target are only similar
                            case LanguagePairMatchType.PermissiveSourceAndTargetMatch:
                                if (halfMatchTranslators2.Contains(projectUser.UserSid.Guid))
                                    break;
                                halfMatchTranslators2.Add(projectUser.UserSid.Guid);
                                break;
                            
                            //if the match was a half match where only source matches, add to halfList
                            case LanguagePairMatchType.PermissiveSourceMatch:
                                if (halfMatchTranslators.Contains(projectUser.UserSid.Guid))
                                    break;
                                                                
                                halfMatchTranslators.Add(projectUser.UserSid.Guid);

                                break;

                            //if we found a perfect match
                            case LanguagePairMatchType.ExactMatch:
                                if (!currSuitableTranslators.Contains(projectUser.UserSid.Guid))
                                    currSuitableTranslators.Add(projectUser.UserSid.Guid);
                                break;
                        }
                    }
                }
            }

            // Only the best non-empty tier is returned. For example, one exact match hides any
            // number of partial matches.
            if (currSuitableTranslators.Count > 0)
            {
                result = AutoAssignResult.Success;
                return currSuitableTranslators;
            }

            if (halfMatchTranslators.Count > 0)
            {
                result = AutoAssignResult.Success;
                return halfMatchTranslators;
            }

            if (halfMatchTranslators2.Count > 0)
            {
                result = AutoAssignResult.Success;
                return halfMatchTranslators2;
            }

            result = AutoAssignResult.NoTranslatorFound;
            return null;            
        }


        #region HELPER FUNCTIONS

        /// <summary>
        /// Joins the user's own and group language pairs with ';'.
        /// </summary>
        static string getAllLangPairs(ServerProjectUserInfo currUser)
        {
            // This joins the two lists with a plain ';' and no merging, unlike
            // MergeLanguagePairLists, which the search methods use.
            string langPairs = !string.IsNullOrEmpty(currUser.UserLanguagePairs) ? currUser.UserLanguagePairs : "";
            if (!string.IsNullOrEmpty(currUser.GroupLanguagePairs))
            {
                if (langPairs != "")
                    langPairs += ";";
                langPairs += currUser.GroupLanguagePairs;
            }
            return langPairs;
        }

        /// <summary>
        /// Language pair matching algorithm.
        /// </summary>
        /// <param name="sourceLangCode">Source language code of the document.</param>
        /// <param name="targetLangCode">Target language code of the document.</param>
        /// <param name="userLangPair">Language pair of the user in the form SOURCE#TARGET.</param>
        /// <returns>The type of the match.</returns>
        private static LanguagePairMatchType matchLanguagePairs(string sourceLangCode, string targetLangCode, string userLangPair)
        {           
            // An entry without '#' gives a one-element array, and userLangs[1] then throws
            // IndexOutOfRangeException.
            var userLangs = userLangPair.Split('#');

            //create all objects needed for language pair matching
            var doc1 = new  Language(sourceLangCode);
            var doc2 = new Language(targetLangCode);
            var admin1 = new Language(userLangs[0]);
            var admin2 = new Language(userLangs[1]);

            // The target language decides the kind of match. An equal target allows Exact or
            // PermissiveSource, and any other target can at most give PermissiveSourceAndTarget.
            if (doc2.Equals(admin2))
            {
                if (doc1.Equals(admin1))
                    return LanguagePairMatchType.ExactMatch;

                // When the targets are equal, a source that is only similar is still a usable half
                // match.
                if (Language.Similar(sourceLangCode, userLangs[0]))
                    return LanguagePairMatchType.PermissiveSourceMatch;
            }
            else
            {
                 // For example, with the same source and a target that is only similar, this
                 // returns PermissiveSourceAndTargetMatch, not PermissiveSourceMatch.
                 if ((Language.Similar(targetLangCode, userLangs[1]) && Language.Similar(sourceLangCode, userLangs[0])))
                    return LanguagePairMatchType.PermissiveSourceAndTargetMatch;
            }
            
            return LanguagePairMatchType.NoMatch;            
        }

        #endregion
    }
}
