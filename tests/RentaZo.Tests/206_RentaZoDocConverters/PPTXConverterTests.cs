using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace RentaZo.Tests
{
    public class PPTXConverterTests
    {
        static P.Shape TextShape(uint id, params A.Paragraph[] paragraphs) =>
            new P.Shape(new P.NonVisualShapeProperties(new P.NonVisualDrawingProperties { Id = id, Name = "Text " + id },
                    new P.NonVisualShapeDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                new P.ShapeProperties(), new P.TextBody(new OpenXmlElement[] { new A.BodyProperties() }.Concat(paragraphs)));

        // One slide: a title "Hello world" and a paragraph of two runs, "Click " and a bold "here".
        static void MakePptx(string path)
        {
            using (var doc = PresentationDocument.Create(path, PresentationDocumentType.Presentation))
            {
                var pres = doc.AddPresentationPart();
                var slide = pres.AddNewPart<SlidePart>();
                slide.Slide = new P.Slide(new P.CommonSlideData(new P.ShapeTree(
                    new P.NonVisualGroupShapeProperties(new P.NonVisualDrawingProperties { Id = 1, Name = "" },
                        new P.NonVisualGroupShapeDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                    new P.GroupShapeProperties(),
                    TextShape(2, new A.Paragraph(new A.Run(new A.Text("Hello world")))),
                    TextShape(3, new A.Paragraph(new A.Run(new A.Text("Click ")),
                        new A.Run(new A.RunProperties { Bold = true }, new A.Text("here")))))));
                pres.Presentation = new P.Presentation(new P.SlideIdList(new P.SlideId { Id = 256, RelationshipId = pres.GetIdOfPart(slide) }));
            }
        }

        // The factory picks the PPTX filter by the extension: each text paragraph is a row; the export puts each
        // translation into its paragraph's first run, which keeps its formatting.
        [Fact]
        public void ImportsParagraphsAndExportsTranslation()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pptx" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "deck.pptx");
                MakePptx(src);
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
                {
                    Assert.Equal(new[] { "Hello world", "Click here" }, rows.Select(r => r.Source.FinalView.PlainText));
                    string outPath = Path.Combine(dir, "out.pptx");
                    ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo Welt"), ImportJob.Translated(rows[1], "Hier klicken") },
                        outPath, "deck.pptx");
                    using (var doc = PresentationDocument.Open(outPath, false))
                    {
                        var paragraphs = doc.PresentationPart.SlideParts.Single().Slide.Descendants<A.Paragraph>().ToList();
                        Assert.Equal(new[] { "Hallo Welt", "Hier klicken" }, paragraphs.Select(p => p.InnerText));
                    }
                }
            });
        }

        // A file with the extension that is no presentation package is refused with the Open XML framework's message.
        [Fact]
        public void RefusesFileThatIsNoPackage()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pptx" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "bad.pptx");
                File.WriteAllText(src, "This is not a presentation.");
                Assert.Contains(RentaZoResourceManager.Instance.GetString("OpenXmlFramework.CouldNotExtractFile"), ImportJob.Refused(src).ToString());
            });
        }
    }
}
