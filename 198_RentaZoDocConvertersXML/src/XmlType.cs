namespace RentaZo.DocConverters.XML
{
    /// <summary>
    /// Kind of XML input; docx switches track-change tags to self-closing markers.
    /// </summary>
    public enum XmlType
    {
        normal=0,
        mif=1,
        inx=2,
        html=3,
        pptx=4,
        docx=5,
        idml=6,
        odt=7,
        xlsx=8,
        imageloca=9,
        // The converter tests for these two; nothing sets them yet.
        autodetect=10,
        open_open=11,
    }
}
