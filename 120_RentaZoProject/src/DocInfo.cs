/*
 * Holds a document's kind (translation, alignment or unknown) and its name as a mutable pair; the
 * parameterless constructor gives Unknown with an empty name rather than null.
 */
namespace RentaZo.Project
{
    public class DocInfo
    {
        public enum Types
        {
            Translation,
            Alignment,
            Unknown
        }
        private Types docType;
        private string name;

        public DocInfo()
        {
            docType = Types.Unknown;
            name = "";
        }
        public DocInfo(Types docType, string name)
        {
            this.docType = docType;
            this.name = name;
        }
        public Types DocType
        {
            get { return docType; }
            set { docType = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
