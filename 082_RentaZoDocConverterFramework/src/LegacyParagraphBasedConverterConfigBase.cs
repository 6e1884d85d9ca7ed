namespace RentaZo.DocConverterFramework.Legacy
{
    /// <summary>
    /// The older paragraph-based filter configuration, on the older DocumentConverterConfigurationBase (this namespace):
    /// a configuration of this generation that makes its own settings control. Written from its calls in that base's
    /// GetControl (no file holds it; 148's Sdk.ParagraphBasedConverterConfigBase is the current one).
    /// </summary>
    public abstract class ParagraphBasedConverterConfigBase : DocumentConverterConfigurationBase
    {
        protected ParagraphBasedConverterConfigBase(bool supportsInlineTags, bool supportsBasicFormatting, bool supportsSuperSubScript)
            : base(supportsInlineTags, supportsBasicFormatting, supportsSuperSubScript)
        {
        }

        /// <summary>The settings control of this configuration.</summary>
        public abstract Sdk.IConfigurabelFilterObjectControl GetConfigControl();
    }
}
