namespace RentaZo.DocConverterFramework.Legacy
{
    /// <summary>
    /// The older character-based converter contract that the older CharacterBasedConverterBase (src/
    /// CharacterBasedConverterBase.cs, this namespace) declares. No file calls its members through it (the older
    /// converters are driven by nothing built), so it carries none beyond the older IDocumentConverter; 148's
    /// Sdk.ICharacterBasedConverter is the current contract.
    /// </summary>
    public interface ICharacterBasedConverter : IDocumentConverter
    {
    }
}
