namespace RentaZo.QAInterfaces
{
    /// <summary>
    /// Problem codes that checkers register under a provider; the XML provider's other codes are the literals in
    /// the XmlCheckers.
    /// </summary>
    public enum EWRCodes
    {
        EWR_CodeTagOrder = 16
    }
}
