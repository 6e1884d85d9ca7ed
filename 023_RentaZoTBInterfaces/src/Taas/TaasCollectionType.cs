namespace RentaZo.TBInterfaces.Taas
{
    /// <summary>
    /// Kinds of TaaS collections a lookup can search.
    /// </summary>
    public enum TaasCollectionType
    {
        EuroTermBank,
        Private,
        Public
    }
}
