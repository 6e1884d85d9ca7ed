/*
 * Describes which document history items the server should return: optional user, document and
 * language filters, a search term, and paging through SkipCount and MaxEventCount. The object is
 * immutable, compares by value and hashes in line with that comparison. It travels either in the
 * compact format or through .NET serialization, which wraps the same compact bytes under a single
 * entry. Only non-empty strings and positive counts are written, so values outside those ranges
 * come back as the defaults.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Used to filter for document history items on the server.
    /// </summary>
    [Serializable]
    public class DocumentHistoryItemFilter
        : ICompactSerializable, ISerializable             
    {
        public DocumentHistoryItemFilter()
        {
        }

        /// <summary>
        /// Stores the arguments as given. An empty string is kept here but becomes null after a
        /// compact round trip, because empty strings are not written.
        /// </summary>
        public DocumentHistoryItemFilter(string userName, string documentName, string languageCode, int maxEventCount = -1, int skipCount = 0, string term = null)
        {
            UserName = userName;
            DocumentName = documentName;
            LanguageCode = languageCode;
            MaxEventCount = maxEventCount;
            SkipCount = skipCount;
            Term = term;
        }

        public readonly string UserName;
        public readonly string DocumentName;
        public readonly string LanguageCode;      
        [OptionalField]
        public readonly int SkipCount;
        [OptionalField]
        public readonly string Term;
        [OptionalField]
        public readonly int MaxEventCount = -1;

        /// <summary>
        /// Compares every field, using ordinal string equality. A null string and an empty string
        /// count as different here, even though both are written as absent.
        /// </summary>
        public override bool Equals(object obj)
        {
            DocumentHistoryItemFilter right = obj as DocumentHistoryItemFilter;
            if (right == null) return false;
            return (UserName == right.UserName
                && DocumentName == right.DocumentName
                && LanguageCode == right.LanguageCode
                && MaxEventCount == right.MaxEventCount
                && SkipCount == right.SkipCount
                && Term == right.Term);
        }

        /// <summary>
        /// Empty strings and non-positive counts add nothing, so null and empty hash alike, and
        /// equal filters always hash equally. The two counts are added modulo 997 instead of being
        /// mixed in by 23; for example, MaxEventCount 1000 adds 1000 % 997 = 3 to the running
        /// value.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 17;
            if (!String.IsNullOrEmpty(UserName))
            {
                result = result * 23 + UserName.GetHashCode();
            }
            if (!String.IsNullOrEmpty(DocumentName))
            {
                result = result * 23 + DocumentName.GetHashCode();
            }
            if (!String.IsNullOrEmpty(LanguageCode))
            {
                result = result * 23 + LanguageCode.GetHashCode();
            }
            if (MaxEventCount > 0)
            {
                result += (MaxEventCount % 997);
            }
            if (SkipCount > 0)
            {
                result += (SkipCount % 997);
            }
            if (!String.IsNullOrEmpty(Term))
            {
                result = result * 23 + Term.GetHashCode();
            }
            return result;
        }

        #region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf, /*createSkipBytesFlag*/true, /*initializeCorruptedObjectDetector*/ false);
            // Flag numbers 1 to 6 are part of the wire format. The constructor that reads from buf
            // must test the same numbers in the same order.
            if (!String.IsNullOrEmpty(UserName))
            {
                sh.SetFlag(1);
            }
            if (!String.IsNullOrEmpty(DocumentName))
            {
                sh.SetFlag(2);
            }
            if (!String.IsNullOrEmpty(LanguageCode))
            {
                sh.SetFlag(3);
            }
            if (MaxEventCount > 0)
            {
                sh.SetFlag(4);
            }
            if (SkipCount > 0)
            {
                sh.SetFlag(5);
            }
            if (!String.IsNullOrEmpty(Term))
            {
                sh.SetFlag(6);
            }
            sh.SaveFlags();
            
            if (!String.IsNullOrEmpty(UserName))
            {
                buf.WriteString(UserName);
            }
            if (!String.IsNullOrEmpty(DocumentName))
            {
                buf.WriteString(DocumentName);
            }
            if (!String.IsNullOrEmpty(LanguageCode))
            {
                buf.WriteString(LanguageCode);
            }

            // The three strings sit before the skip region, and the two counts and the term sit
            // inside it. This matches where the reading constructor looks for each value.
            sh.StartSkipBytesRegion();
            if (MaxEventCount > 0)
            {
                buf.WriteCompactNumber(MaxEventCount);
            }
            if (SkipCount > 0)
            {
                buf.WriteCompactNumber(SkipCount);
            }
            if (!String.IsNullOrEmpty(Term))
            {
                buf.WriteString(Term);
            }
            sh.EndSkipBytesRegion();
        }

        public DocumentHistoryItemFilter(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf);
            if (sh.IsFlagSet(1))
            {
                UserName = buf.ReadString();
            }
            if (sh.IsFlagSet(2))
            {
                DocumentName = buf.ReadString();
            }
            if (sh.IsFlagSet(3))
            {
                LanguageCode = buf.ReadString();
            }
            // When GetSkipBytes is false, MaxEventCount, SkipCount and Term keep their defaults of
            // -1, 0 and null, even if flags 4 to 6 are set.
            bool skipBytesFlag = sh.GetSkipBytes();
            if (skipBytesFlag)
            {
                if (sh.IsFlagSet(4))
                {
                    MaxEventCount = buf.ReadCompactNumber();
                }
                if (sh.IsFlagSet(5))
                {
                    SkipCount = buf.ReadCompactNumber();
                }
                if (sh.IsFlagSet(6))
                {
                    Term = buf.ReadString();
                }
                // Moves past any skip-region bytes this reader did not consume, leaving buf at the
                // next object.
                sh.SkipToEndOfSkipRegion();
            }
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Stores the whole filter as one compact byte array under the key compactbytes. The
        /// SerializationInfo constructor reads that same key back through the buffer constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
        }

        public DocumentHistoryItemFilter(SerializationInfo info, StreamingContext context)
            : this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
        {
        }

        #endregion        
    }
}
