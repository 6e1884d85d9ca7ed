/*
 * Value object that pairs a target font name with a list of source font names. The string property
 * is the round-trip form: its getter sorts and joins the list, and its setter splits the string
 * back into a new list. Equality and hashing both go through that string and the target name, so
 * two objects with the same names in a different order are equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls.FontSubstitution
{
    public class DisplayFontSubstitutionException : IEquatable<DisplayFontSubstitutionException>
    {
        string targetFontName = string.Empty;
        
        public string TargetFontName
        {
            get
            {
                return targetFontName;
            }
                
            set
            {
                targetFontName = value;
            }
        }

        /// <summary>
        /// Reading sorts SourceFontNames in place, so each read reorders the list, including a list
        /// a caller passed in. For ["Verdana", "Arial"] it returns "Arial, Verdana"; an empty list
        /// gives an empty string.
        /// </summary>
        public string SourceFontNamesAsString
        {
            get
            {
                this.SourceFontNames.Sort();
                var sourceFontNamesAsString = String.Empty;
                foreach (var sfn in this.SourceFontNames)
                {
                    sourceFontNamesAsString += sfn;
                    sourceFontNamesAsString += ", ";
                }
                if (!string.IsNullOrEmpty(sourceFontNamesAsString))
                {
                    sourceFontNamesAsString = sourceFontNamesAsString.Remove(sourceFontNamesAsString.Length - 2, 2);
                }
                return sourceFontNamesAsString;
            }
            set
            {
                // A null value gives an empty list, and empty pieces between separators are
                // dropped.
                string[] sourceFontNames = (value ?? "").Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
                this.SourceFontNames = sourceFontNames.ToList<string>();
            }
        }

        public List<string> SourceFontNames = new List<string>();

        public DisplayFontSubstitutionException() { }

        public DisplayFontSubstitutionException(string targetFontName, List<string> sourceFontNames)
        {
            this.TargetFontName = targetFontName;
            // Keeps the caller's list object itself, so later changes through either reference are
            // shared.
            this.SourceFontNames = sourceFontNames;
        }

        /// <summary>
        /// Refills the existing list object instead of replacing it, so holders of the reference
        /// see the new names.
        /// </summary>
        public void updateSourceFontNameList(List<string> newSourceFontNames)
        {
            this.SourceFontNames.Clear();
            this.SourceFontNames.AddRange(newSourceFontNames);
        }


        /// <summary>
        /// A null TargetFontName on either side makes the result false, even when both sides are
        /// null.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            DisplayFontSubstitutionException otherDfse = obj as DisplayFontSubstitutionException;
            if (otherDfse == null)
            {
                return false;
            }
            if ((otherDfse.SourceFontNamesAsString == null) || (otherDfse.TargetFontName == null) ||
                (this.SourceFontNamesAsString == null) || (this.TargetFontName == null))
            {
                return false;
            }
            return (((otherDfse.TargetFontName == this.TargetFontName) && (otherDfse.SourceFontNamesAsString == this.SourceFontNamesAsString)));
        }

        public bool Equals(DisplayFontSubstitutionException other)
        {
            return this.Equals((object)other);
        }

        /// <summary>
        /// Hashes the same two values that Equals compares, so equal objects get equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            int targetHashCode = this.TargetFontName == null ? 0 : this.TargetFontName.GetHashCode();

            int sourceHashCode = this.SourceFontNamesAsString == null ? 0 : this.SourceFontNamesAsString.GetHashCode();

            return sourceHashCode ^ targetHashCode;
        }
    }
}
