// Stand-in for Aspose.Slides (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.IO;
using Aspose.Slides.Export;
using DocumentFormat.OpenXml.Packaging;

namespace Aspose.Slides
{
    /// <summary>
    /// A presentation read from an Office Open XML package. It is saved again as it came, in the
    /// Strict or Transitional form that the options ask for.
    /// </summary>
    public class Presentation : IDisposable
    {
        private const string MainPart = "ppt/presentation.xml";
        private readonly byte[] package;

        public Presentation(string file)
            : this(File.ReadAllBytes(file))
        {
        }

        public Presentation(Stream stream)
            : this(ReadAll(stream))
        {
        }

        private Presentation(byte[] bytes)
        {
            if (bytes.Length < 4 || bytes[0] != 'P' || bytes[1] != 'K')
                throw new NotSupportedException("Only Office Open XML presentations can be read; this file is in another format (such as binary .ppt).");
            var transitional = OoxmlConformance.IsStrict(bytes, MainPart) ? OoxmlConformance.Convert(bytes, MainPart, false) : bytes;
            using (PresentationDocument.Open(new MemoryStream(transitional), false))
            {
                // Opening checks that the package is a presentation the SDK reads.
            }
            package = bytes;
        }

        public void Save(string file, SaveFormat format)
        {
            Save(file, format, null);
        }

        public void Save(string file, SaveFormat format, SaveOptions options)
        {
            File.WriteAllBytes(file, Render(format, options));
        }

        public void Save(Stream stream, SaveFormat format)
        {
            Save(stream, format, null);
        }

        public void Save(Stream stream, SaveFormat format, SaveOptions options)
        {
            var bytes = Render(format, options);
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
        }

        private byte[] Render(SaveFormat format, SaveOptions options)
        {
            if (format != SaveFormat.Pptx)
                throw new NotSupportedException("Saving in the " + format + " format is not supported; only .pptx can be written.");
            bool strict = (options as PptxOptions)?.Conformance == Conformance.Iso29500_2008_Strict;
            return strict || OoxmlConformance.IsStrict(package, MainPart) ? OoxmlConformance.Convert(package, MainPart, strict) : package;
        }

        private static byte[] ReadAll(Stream stream)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            return data.ToArray();
        }
    }
}
