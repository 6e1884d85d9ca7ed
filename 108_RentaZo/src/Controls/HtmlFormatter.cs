/*
 * Renders an HtmlPageBase into a stream as one complete HTML document. RenderHtmlPage attaches a
 * stream-backed content sink to the page and calls Render, which builds the controls' markup and
 * passes it, with the page CSS and body class, to SetContent.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace RentaZo.Controls
{
    public static class HtmlFormatter
    {
        private class StreamContentSink : IHtmlContentSink
        {
            public Stream TargetStream;

            public void SetContent(string content, string css, string bodyClass)
            {
                Assembly current = Assembly.GetExecutingAssembly();

                Stream resStream = current.GetManifestResourceStream("RentaZo.ApplicationFramework.Controls.WinForms.Containers.HtmlPanel.base.css");
                StreamReader reader = new StreamReader(resStream);
                string baseCss = reader.ReadToEnd();
                reader.Close();

                // Disposing the writer also closes TargetStream, so the stream cannot be written
                // after rendering.
                using (StreamWriter writer = new StreamWriter(this.TargetStream, Encoding.UTF8))
                {
                    writer.Write("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
                    writer.Write("<html>\r\n<head>\r\n");

                    writer.Write("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"> ");
                    writer.Write("<style type=\"text/css\">\r\n<!--\r\n");
                    // The base CSS is written before the page CSS, so page rules override base
                    // rules of equal specificity.
                    writer.Write(baseCss);
                    writer.Write(css == null ? "" : css);
                    writer.Write("\r\n-->\r\n</style>\r\n");

                    // A null or empty bodyClass gives a plain body tag.
                    if (String.IsNullOrEmpty(bodyClass))
                    {
                        writer.Write("</head>\r\n<body>\r\n");
                    }
                    else
                    {
                        writer.Write("</head>\r\n<body class='" + bodyClass + "'>\r\n");
                    }

                    writer.Write(content);

                    writer.Write("</body>\r\n</html>\r\n");
                }
            }

            /// <summary>
            /// A page rendered through this sink cannot update single elements: RefreshInPage and
            /// SetElementClass reach these methods and throw.
            /// </summary>
            public void RefreshElement(string id, string content)
            {
                throw new NotSupportedException();
            }

            public void SetElementClass(string id, string newClass)
            {
                throw new NotSupportedException();
            }
        }

        public static void RenderHtmlPage(Stream targetStream, HtmlPageBase htmlPage)
        {
            StreamContentSink contentSink = new StreamContentSink();
            contentSink.TargetStream = targetStream;

            // The sink must be set before Render, which writes through it; this replaces any sink
            // the page already had.
            htmlPage.ContentSink = contentSink;
            htmlPage.Render();
        }
    }
}
