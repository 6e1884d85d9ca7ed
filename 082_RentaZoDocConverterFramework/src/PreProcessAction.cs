using System;
using Bridarix.Utils.Utils;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Represents a preventive action (macro script) linked to a file converter config, 
    /// bound to a file matching pattern.
    /// </summary>
    public class PreProcessAction
    {
        /// <summary>
        /// Creates a preventive action to be applied to files matching a file pattern.
        /// </summary>
        /// <param name="matchedFiles">Filename wildcard pattern passed at the top of the script</param>
        /// <param name="actionId">Guid of the action (i.e. a unique ID)</param>
        /// <param name="scriptName">Name for the action, typically the filename of the script</param>
        public PreProcessAction(string matchedFiles, Guid actionId, string scriptName)
        {
            MatchedFiles = matchedFiles;
            ActionId = actionId;
            ScriptName = scriptName;            
        }

        /// <summary>
        /// Check whether the target file matches the wildcard pattern.
        /// </summary>
        public bool IsFileMatch(string targetFile)
        {
            return WildcardHelper.StringMatchesWildcardPattern(targetFile, MatchedFiles);                                                
        }
        
        /// <summary>
        /// Unique ID of the script.
        /// </summary>
        public readonly Guid ActionId;

        /// <summary>
        /// The file wildcard pattern that is the primary key.
        /// </summary>
        public readonly string MatchedFiles;

        /// <summary>
        /// Name the script, typically the the filename of the script
        /// </summary>
        public readonly string ScriptName;
    }
}
