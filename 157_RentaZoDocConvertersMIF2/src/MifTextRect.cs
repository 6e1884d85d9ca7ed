/*
 * Represents a MIF text rectangle whose ID links it to paragraphs from the text flow. ReadElement
 * copies the parsed node, reads Unique and ID, and restores Guid and document order from helper
 * children written by addExtraChildElements before removing them. AddMyContentToResult hands the
 * store's text-flow paragraphs that carry this ID, sorted by document order, to the content
 * extractor.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    public class MifTextRect : MifElement, ICanBeContainedByPageOrFrame, IHaveGuid
    {
        public Guid Guid
        {
            get;
            private set;
        }

        public string Unique
        {
            get;
            private set;
        }

        public int ID
        {
            get;
            private set;
        }

        /// <summary>
        /// Stays -1 until set by a caller or restored from mmqSerializationOrderInDocument.
        /// </summary>
        private int orderInDocument = -1;

        public int OrderInDocument
        {
            get
            {
                return orderInDocument;
            }

            set
            {
                orderInDocument = value;
            }
        }

        public new static MifTextRect ReadElement(XmlReader orig)
        {
            MifElement mifElement = MifElement.ReadElement(orig);

            MifTextRect mifTextRect = new MifTextRect()
            {
                Name = mifElement.Name,
                IsEmpty = mifElement.IsEmpty,
                Attributes = mifElement.Attributes,
                Children = mifElement.Children,
                Guid = Guid.NewGuid()
            };

            mifTextRect.Unique = mifTextRect.GetChildsValueWhenExists("Unique", "val", "").First();
            // ID is set to -1 before TryParse because a failed TryParse sets newId to 0. A missing
            // or non-numeric ID child therefore leaves ID at -1, since the dummy default never
            // parses.
            int newId = -1;
            mifTextRect.ID = newId;
            if (int.TryParse(mifTextRect.GetChildsValueWhenExists("ID", "val", "mmqDummyValue").First(), out newId))
            {
                mifTextRect.ID = newId;
            }

            // A present mmqGeneratedGuid child replaces the fresh Guid and must parse as a Guid or
            // the constructor throws.
            if (mifTextRect.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                mifTextRect.Guid = new Guid(mifTextRect.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "").First());
            }

            // The order is restored only when the helper child exists and parses as an integer;
            // otherwise it stays -1.
            if (mifTextRect.GetChildsValueWhenExists("mmqSerializationOrderInDocument", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                int newOrderInDoc = -1;
                if (int.TryParse(mifTextRect.GetChildsValueWhenExists("mmqSerializationOrderInDocument", "val", "").First(), out newOrderInDoc))
                {
                    mifTextRect.OrderInDocument = newOrderInDoc;
                }
            }

            // Dropping the helper children keeps addExtraChildElements from writing them twice.
            mifTextRect.Children.RemoveAll(x => x.Name == "mmqGeneratedGuid" || x.Name == "mmqSerializationOrderInDocument");

            return mifTextRect;
        }

        protected override void addExtraChildElements(XmlTextWriter dest)
        {
            mifImportHelper.WriteElementWithAttribute(dest, "mmqGeneratedGuid", "val", Guid.ToString());
            mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationOrderInDocument", "val", OrderInDocument.ToString());
        }

        public void AddMyContentToResult(MifContentExtractor mifContentExtractor, MifElementStore mifElementStore,
            ref ParagraphBasedImportResult result, MIF2Config config)
        {
            // Selects paragraphs whose source is the text flow and whose TextRectID equals ID,
            // ordered by OrderInDocument, and passes null for the last two arguments.
            mifContentExtractor.AddParaContentToResult(
             mifElementStore.ParaCollection.Where(x => x.SourceName == ParaSource.TextFlow && x.TextRectID == ID).OrderBy(x => x.OrderInDocument),
             mifElementStore,
             ref result,
             config,
             null,
             null);
        }
    }
}
