namespace RentaZo.DocConverters.Yaml
{
    //based on the YAML specification
    public enum QuoteType
    {
        /// <summary>
        /// Zero value, so an unset QuoteType reads as None.
        /// </summary>
        None, //used to indicate to none-existance
        //generic quotation: start and end are identical
        SingleQuote,
        DoubleQuote,
        //specific quotation - commonly used for exporters, "fields" and "words with reserved characters"
        StartingSingleQuot,
        EndingSingleQuot,
        StartingDoubleQuote,
        EndingDoubleQuote,
    }
}
