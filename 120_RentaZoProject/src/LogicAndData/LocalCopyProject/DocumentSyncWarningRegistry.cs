/*
 * Maps integer warning codes to non-empty names for each instance. A code can be registered only
 * once and is then read back by its code; the three code constants are not added to the map here.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.LogicAndData.LocalCopyProject
{
    public class DocumentSyncWarningRegistry
    {
        public const int CodeConflictAccepted = 1;
        public const int CodeChanged = 2;
        public const int CodeConflictRejected = 3;

        public void AddProblemName(int code, string problemName)
        {
            // The duplicate check comes before the name check, so a repeated code throws whatever
            // name is given.
            if (problemDictionary.ContainsKey(code))
            {
                throw new InvalidOperationException(string.Format("Code {0} is already in dictionary", code));
            }

            if (string.IsNullOrEmpty(problemName))
            {
                throw new InvalidOperationException(string.Format("Empty or null problem names not allowed"));
            }

            problemDictionary[code] = problemName;
        }

        public string GetProblemName(int code)
        {
            // This uses the dictionary indexer, so a code that was never registered throws
            // KeyNotFoundException.
            return problemDictionary[code];
        }

        private Dictionary<int, string> problemDictionary = new Dictionary<int, string>();
    }
}
