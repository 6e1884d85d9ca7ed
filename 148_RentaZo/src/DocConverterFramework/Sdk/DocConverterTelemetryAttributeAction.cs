namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Visibility level and transformation of filter properties in telemetry
    /// </summary>
    public enum DocConverterTelemetryAttributeAction
    {
        /// <summary>
        /// Property and its any value will be visible in telemetry
        /// </summary>
        IncludeWithFullValue,
        /// <summary>
        /// Property will be visible in telemetry without a value
        /// </summary>
        IncludeWithoutValue,
        /// <summary>
        /// Property and its value won't be visible in telemetry
        /// </summary>
        Exclude,
        /// <summary>
        /// Property is a flag: visible in telemetry with its true/false value
        /// </summary>
        BoolFlag,
        /// <summary>
        /// Property is visible in telemetry with its value redacted (the DOCX filter's style lists)
        /// </summary>
        RedactValueAndSave,
        /// <summary>
        /// Property is visible in telemetry with its value (the XLSX filter's configuration values)
        /// </summary>
        LogConfigurationValue
    }
}
