/*
 * Keeps an ordered list of segment-part labels and stores it as ChainedInformation.xml in a
 * directory the caller chooses. Serialize and Deserialize use the same element and attribute
 * names, so the file can be read back into an equal list. Labels containing "|" are treated as
 * translatable-attribute labels: FirstLabel rejects one and LastLabel skips past them.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Piece of the information set of the SkeletonElement to enable to connect the 
    /// translation in a chain of the bilingual format and the plain format.
    /// </summary>
    [Serializable]
    public class ChainedInportInformationForRange
    {
        /// <summary>
        /// The order of the labels is significant, because the first and last non-attribute labels
        /// bound the range.
        /// </summary>
        List<string> segPartLabels = new List<string>();

        /// <summary>
        /// Returns null for an empty list, and throws if the first label contains "|".
        /// </summary>
        public string FirstLabel
        {
            get
            {
                if (segPartLabels.Count == 0)
                    return null;
                if (segPartLabels[0].Contains("|"))
                    throw new ApplicationException("The first label of the range should not be a tranlatable attribute label.");
                return segPartLabels[0];
            }
        }

        /// <summary>
        /// Walks back from the end past labels containing "|". For example, ["a", "b", "c|x"]
        /// returns "b".
        /// </summary>
        public string LastLabel
        {
            get
            {
                if (segPartLabels.Count == 0)
                    return null;
                int i = segPartLabels.Count - 1;
                string lab = segPartLabels[i--];
                while (lab.Contains("|"))
                    lab = segPartLabels[i--];
                return lab;
            }
        }

        /// <summary>
        /// Copies the labels into a new list, so later changes to one instance do not affect the
        /// other.
        /// </summary>
        internal ChainedInportInformationForRange Clone()
        {
            ChainedInportInformationForRange retVal = new ChainedInportInformationForRange();
            foreach (string s in segPartLabels)
            {
                retVal.segPartLabels.Add(s);
            }
            return retVal;
        }

        const string Tag_ChainedInformation = "ChainedInformation";
        const string Tag_SegPartLabels = "SegPartLabels";
        const string Tag_SegPartLabel = "SegPartLabel";
        const string Att_val = "val";

        /// <summary>
        /// Creates or overwrites the file. It writes one SegPartLabel element per label, with the
        /// label in the val attribute, and uses full end elements so an empty list still gets
        /// explicit closing tags.
        /// </summary>
        internal void Serialize(string chainedInformationDirectory)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;

            using (var stream = fileSystem.File.Create(Path.Combine(chainedInformationDirectory, "ChainedInformation.xml")))
            using (var writer = new XmlTextWriter(stream, Encoding.UTF8))
            {
                writer.WriteStartElement(Tag_ChainedInformation);

                writer.WriteStartElement(Tag_SegPartLabels);
                foreach (string l in segPartLabels)
                {
                    writer.WriteStartElement(Tag_SegPartLabel);
                    writer.WriteAttributeString(Att_val, l);
                    writer.WriteEndElement();
                }
                writer.WriteFullEndElement();
                writer.WriteFullEndElement();
            }
        }

        /// <summary>
        /// Reads the same layout that Serialize writes. The labels are collected in file order
        /// until the reader reaches the SegPartLabels element again.
        /// </summary>
        public static ChainedInportInformationForRange Deserialize(string chainedInformationDirectory)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            ChainedInportInformationForRange retVal = new ChainedInportInformationForRange();

            using (var stream = fileSystem.File.OpenRead(Path.Combine(chainedInformationDirectory, "ChainedInformation.xml")))
            using (var reader = new XmlTextReader(stream))
            {
                // Reading out the <SegPartLabels>
                reader.ReadToFollowing(Tag_ChainedInformation);

                reader.ReadToFollowing(Tag_SegPartLabels);
                // This consumes the wrapper's start tag, so the loop begins on the first child
                // node and stops when the name SegPartLabels appears again.
                reader.ReadStartElement(Tag_SegPartLabels);
                while (reader.Name != Tag_SegPartLabels)
                {
                    if (reader.Name == Tag_SegPartLabel)
                    {
                        reader.MoveToAttribute(Att_val);
                        retVal.segPartLabels.Add(reader.Value);
                        reader.Read();
                    }
                }
            }
            return retVal;
        }
    }
}
