namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.TMRepository
{
    /// <summary>
    /// The purpose of this class instance is to convey parameter values that are validated again after being sent via network (even if
    /// validated before). 
    /// <para>Note that these are in camelCase for backward compatibility with rentaZo desktop.</para>
    /// </summary>
    public record ListExecutableQueries_REQUEST(string sourceLangCode, string targetLangCode)
    {
        /// <summary>
        /// The parameterless constructor leaves both codes null until init setters or a
        /// deserializer fill them, so the server cannot assume either is set.
        /// </summary>
        public ListExecutableQueries_REQUEST() : this(null, null)
        {
        }

        /// <summary>
        /// Redeclaring the property keeps the camelCase name that goes over the wire; renaming it
        /// changes the serialized field.
        /// </summary>
        public string sourceLangCode { get; init; } = sourceLangCode;

        public string targetLangCode { get; init; } = targetLangCode;
    }
}
