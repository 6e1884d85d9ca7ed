/*
 * Holds the saved description of one alignment document pair in a project: its Guid, a combined
 * name split into source and target parts, its language pair, a description and a version number.
 * The loaded document and the validity flag are marked XmlIgnore, so XML serialization keeps only
 * the descriptive fields while those two live only in memory. New entries come from CreateNew,
 * which stamps the current version.
 */
using System;
using RentaZo.Common;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Alignment;
using AlignmentDocument = RentaZo.ReferenceDocuments.GUI.AlignmentDocument;

namespace RentaZo.Project
{
    public class AlignmentDocInfo
    {
        public static int CurrentVersion = 3;

        public static AlignmentDocInfo CreateNew(Guid documentGuid)
        {
            AlignmentDocInfo doc = new AlignmentDocInfo(documentGuid);
            doc.Version = CurrentVersion;
            return doc;
        }
        /// <summary>
        /// CreateNew overwrites this with CurrentVersion; an instance built through the
        /// parameterless constructor keeps the initial 1 unless Version is set afterwards.
        /// </summary>
        public  int Version = 1;

       private AlignmentDocInfo()
        {
        }

        /// <summary>
        /// Marks the entry valid; the parameterless constructor leaves valid false and id empty.
        /// </summary>
        private AlignmentDocInfo(Guid documentGuid)
        {
            valid = true;
            id = documentGuid;
        }

        public LanguagePair documentLanguagePair;

        private Guid id;

        public Guid DocumentGuid
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Index of the single separator character inside name; SourceName takes the text before it
        /// and TargetName the text after it.
        /// </summary>
        public int separatorAt;
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string TargetLangCode
        {
            // Throws if documentLanguagePair or its Target is null.
            get { return this.documentLanguagePair.Target.LangCode; }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string SourceName
        {
            // Example: name "abcXdef" with separatorAt 3 gives "abc" here and "def" in TargetName.
            // A null name, or a separatorAt below zero or past the name length, makes Substring
            // throw.
            get { return name.Substring(0, separatorAt); }

        }
        [System.Xml.Serialization.XmlIgnore]
        public string TargetName
        {
            get { return name.Substring(separatorAt+1 ); }
        }

        /// <summary>
        /// Both name-splitting properties depend on seppoz, so it has to point inside name.
        /// </summary>
        public void SetName(string name, int seppoz)
        {
            this.name = name;
            separatorAt = seppoz;
        }

        private string description;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        public static Type DocumentType
        {
            get
            {
                // The alignment document built in the program (158's GUI copy; the older
                // RentaZo.Alignment one is not built).
                return typeof(AlignmentDocument);
            }
        }
        private AlignmentDocument document;
        [System.Xml.Serialization.XmlIgnore]
        public AlignmentDocument Document
        {
            get { return document; }
            set { document = value; }
        }
        private bool valid;
        [System.Xml.Serialization.XmlIgnore]
        public bool Valid
        {
            get { return valid; }
            set { valid = value; } 
        }

    }
}
