/*
 * Maps integer problem codes to a name and a text. Each code can be registered only once, and
 * reading an unregistered code throws KeyNotFoundException from the dictionary.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.LogicAndData.BilingualImportExport
{
    public class TwoColumnRtfWarningRegistry
    {
        Dictionary<int, string[]> problemDictionary = new Dictionary<int, string[]>();
        public void AddProblemName(int code, string problemName, string problemText)
        {
            if(problemDictionary.ContainsKey(code))
            {
                throw new InvalidOperationException("Code " + code.ToString() + " is already in dictionary");
            }
            if(String.IsNullOrEmpty(problemName))
            {
                throw new InvalidOperationException("Empty or null problem names not allowed");
            }
            // Stored as a two-element array with the name at index 0 and the text at index 1. The
            // text may be null or empty.
            problemDictionary[code] = new string[] { problemName, problemText };
        }

        public string GetProblemName(int code)
        {
            return problemDictionary[code][0];
        }
        public string GetProblemText(int code)
        {
            return problemDictionary[code][1];
        }
    }
}
