/*
 * UTF-16 encoding with big-endian byte order and a byte order mark, reporting its header, body and
 * web names as plain "UTF-16".
 */
using System.Text;

namespace RentaZo.DocConverters.TTX
{
    class MyUtf16BE : UnicodeEncoding
    {
        public MyUtf16BE() : base(true, true) { }
        public override string HeaderName { get { return "UTF-16"; } }
        public override string BodyName { get { return "UTF-16"; } }
        public override string WebName { get { return "UTF-16"; } }
    };
}
