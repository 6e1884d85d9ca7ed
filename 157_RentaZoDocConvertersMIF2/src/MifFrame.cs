/*
 * Models a frame read from MIF XML, holding the frames, text rects, text lines and math elements
 * nested in it. ReadElement copies the generic element data and reads every nested Frame child
 * recursively, flattening the results into one list. It then restores the guid, the order and the
 * text rect and text line lists that addExtraChildElements wrote as extra marker children, and
 * strips those markers again. The two methods must agree on the marker names for a frame to
 * survive a write and reread cycle. AddMyContentToResult hands the frame to the content extractor
 * for output.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MIF2
{
	public class MifFrame : MifElement, IMifPageOrFrame, ICanBeContainedByPageOrFrame, IHaveGuid
	{
		public Guid Guid { get; private set; }
		/// <summary>
		/// Stays -1 unless ReadElement finds a parsable order marker or a parent frame numbers this
		/// frame while flattening.
		/// </summary>
		private int orderInDocument = -1;
		public int ID { get; private set; }

		public int OrderInDocument
		{
			get
			{
				return this.orderInDocument;
			}
			set
			{
				this.orderInDocument = value;
			}
		}

		private bool alreadyImported;
		public bool AlreadyImported
		{
			get
			{
				return this.alreadyImported;
			}
			set
			{
				this.alreadyImported = value;
			}
		}

		private MifPageType parentPageType;
		public MifPageType ParentPageType
		{
			get
			{
				return this.parentPageType;
			}
			set
			{
				this.parentPageType = value;
			}
		}

		private List<MifFrame> frames = new List<MifFrame>();
		public List<MifFrame> Frames
		{
			get { return this.frames; }
		}


		private List<MifTextRect> textRects = new List<MifTextRect>();
		public List<MifTextRect> TextRects
		{
			get { return this.textRects; }
		}


		private List<MifTextLine> textLines = new List<MifTextLine>();
		public List<MifTextLine> TextLines
		{
			get { return this.textLines; }
		}


		private List<MifMath> maths = new List<MifMath>();
		public List<MifMath> Maths
		{
			get { return this.maths; }
		}


		public void AddFrame(MifFrame fr)
		{
			this.frames.Add(fr);
		}


		public void AddTextRect(MifTextRect tr)
		{
			this.textRects.Add(tr);
		}


		public void AddTextLine(MifTextLine tl)
		{
			this.textLines.Add(tl);
		}


		public void AddMath(MifMath math)
		{
			this.maths.Add(math);
		}


		public static MifFrame ReadElement(XmlReader orig)
		{
			// copy main properties
			MifElement basicElement = MifElement.ReadElement(orig, null, null, null, null);
			MifFrame frame = new MifFrame()
			{
				Name = basicElement.Name,
				IsEmpty = basicElement.IsEmpty,
				Attributes = basicElement.Attributes,
				Children = basicElement.Children,
				Guid = Guid.NewGuid()
			};

			// serializations look a little different than what mif import asks for, so we have to read the data fields to find the guid, the order in document
			// and the lists of child textlines and textrects even after they went through a serialize&deserialize cycle.
			int frameOrderInDocument = 0;

			// Frame children stay in Children as generic nodes and are also parsed here into
			// MifFrame objects.
			List<IMifNode> subFrames = basicElement.Children.FindAll(x => x.Name == "Frame");
			foreach (IMifNode subFrame in subFrames)
			{
				// Each sub-frame node is copied into its own XmlDocument so the recursive
				// ReadElement gets a reader of its own; the Read call moves that reader onto the
				// root element.
				XmlDocument xd = new XmlDocument();
				xd.AppendChild(subFrame.GetXmlNode(xd));
				using (XmlNodeReader xnr = new XmlNodeReader(xd))
				{
					xnr.Read();
					MifFrame subFr = MifFrame.ReadElement(xnr);
					// The sub-frame and its already flattened descendants take consecutive numbers
					// from one counter, overwriting any order they read themselves. Example:
					// sub-frames A (holding B) and C end up as A=0, B=1, C=2, all in this frame's
					// Frames list.
					subFr.OrderInDocument = frameOrderInDocument++;
					frame.AddFrame(subFr);
					foreach (MifFrame s in subFr.Frames)
					{
						s.OrderInDocument = frameOrderInDocument++;
						frame.AddFrame(s);
					}
				}
			}

			// ID stays -1 when the ID child is missing, because the placeholder default then fails
			// int.TryParse, or when its value is not an integer.
			int id = -1;
			frame.ID = id;
			if (int.TryParse(frame.GetChildsValueWhenExists("ID", "val", "mmqDummyValue").First(), out id))
			{
				frame.ID = id;
			}

			// The placeholder default shows whether the marker was written, and only then is the
			// value parsed; new Guid throws FormatException on text that is not a guid. Without
			// the marker the freshly generated guid is kept.
			if (frame.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "mmqDummyValue").First() != "mmqDummyValue")
			{
				frame.Guid = new Guid(frame.GetChildsValueWhenExists("mmqGeneratedGuid", "val", string.Empty).First());
			}

			if (frame.GetChildsValueWhenExists("mmqSerializationOrderInDocument", "val", "mmqDummyValue").First() != "mmqDummyValue")
			{
				int ordid = -1;
				if (int.TryParse(frame.GetChildsValueWhenExists("mmqSerializationOrderInDocument", "val", string.Empty).First(), out ordid))
				{
					frame.OrderInDocument = ordid;
				}
			}

			// Text rects and text lines are rebuilt only from the serialization lists, so a frame
			// read without them keeps both lists empty; reads that return null are skipped.
			if (frame.Children.Find(x => x.Name == ("mmqSerializationTextRectsList")) != null)
			{
				foreach (MifElement ch in ((MifElement)frame.Children.Find(x => x.Name == ("mmqSerializationTextRectsList"))).Children)
				{
					XmlDocument xd;
					ch.ConvertMifElementToXmlDocument(out xd);

					MifTextRect tr = null;
					using (XmlNodeReader xnr = new XmlNodeReader(xd))
					{
						xnr.Read();
						tr = MifTextRect.ReadElement(xnr);
					}
					if (tr != null)
					{
						frame.textRects.Add(tr);
					}
				}
			}

			if (frame.Children.Find(x => x.Name == ("mmqSerializationTextLinesList")) != null)
			{
				foreach (MifElement ch in ((MifElement)frame.Children.Find(x => x.Name == ("mmqSerializationTextLinesList"))).Children)
				{
					XmlDocument xd;
					ch.ConvertMifElementToXmlDocument(out xd);

					MifTextLine tl = null;
					using (XmlNodeReader xnr = new XmlNodeReader(xd))
					{
						xnr.Read();
						tl = MifTextLine.ReadElement(xnr);
					}
					if (tl != null)
					{
						frame.textLines.Add(tl);
					}
				}
			}

			//remove our temporary serialization structures
			frame.Children.RemoveAll(x => x.Name == ("mmqGeneratedGuid") ||
				x.Name == ("mmqSerializationOrderInDocument") ||
				x.Name == ("mmqSerializationTextRectsList") ||
				x.Name == ("mmqSerializationTextLinesList"));


			return frame;
		}


		/// <summary>
		/// Writes the markers ReadElement reads back: the guid, the order, and the text rects and
		/// text lines each serialized inside a wrapper element that is written even when the list
		/// is empty.
		/// </summary>
		protected override void addExtraChildElements(XmlTextWriter dest)
		{
			this.mifImportHelper.WriteElementWithAttribute(dest, "mmqGeneratedGuid", "val", Guid.ToString());
			this.mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationOrderInDocument", "val", OrderInDocument.ToString());
			dest.WriteStartElement("mmqSerializationTextRectsList");
			foreach (MifTextRect tr in this.textRects)
			{
				tr.WriteToXml(dest);
			}
			dest.WriteEndElement();
			dest.WriteStartElement("mmqSerializationTextLinesList");
			foreach (MifTextLine tl in this.textLines)
			{
				tl.WriteToXml(dest);
			}
			dest.WriteEndElement();
		}
		/// <summary>
		/// All output of the frame's content is done by the extractor, which receives the frame
		/// itself.
		/// </summary>
		public void AddMyContentToResult(MifContentExtractor mifContentExtractor, MifElementStore mifElementStore, ref ParagraphBasedImportResult result, MIF2Config config)
		{
			mifContentExtractor.AddPageAndFrameContentToResult(this, mifElementStore, ref result, config);
		}
	}
}
