/*
 * Holds a document's name together with whether it is for translation or alignment, with a
 * settable property for each; Unknown marks a document whose kind is not set.
 */
namespace RentaZo.Project
{
    // documents to translate, align
    public class DocInfo
    {
        public enum Types { Translation, Alignment, Unknown };
        public DocInfo()
        { docType = Types.Unknown; name = ""; }
        public DocInfo(Types docType, string name)
        {
            this.docType = docType;
            this.name = name;
        }
        private Types docType;
        private string name;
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
    };
}
