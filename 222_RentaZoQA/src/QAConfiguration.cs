using System;
using RentaZo.Common;
using System.Xml.Serialization;

namespace RentaZo.QA
{
    //--------------------------------------------------------------------------------------------
    /// <summary>
    /// Delegate for the change notification of a QA configuration control
    /// </summary>
    public delegate void QAConfig_ConfigControlChangedDelegate(object sender, EventArgs e);

    //--------------------------------------------------------------------------------------------
    /// <summary>
    /// QA terminology check direction enum
    /// </summary>
    public enum QATerminologyCheckDirection
    {
        /// <summary>
        /// Terms are looked up from source to target.
        /// </summary>
        SourceToTarget,
        /// <summary>
        /// Terms are looked up from target to source.
        /// </summary>
        TargetToSource,
        /// <summary>
        /// Both directions are checked.
        /// </summary>
        Bidirectional
    }

    //--------------------------------------------------------------------------------------------
    /// <summary>
    /// QA translation consistency check direction
    /// </summary>
    public enum QATranslationConsintencyCheckDirection
    {
        /// <summary>
        /// Source segments are compared with their translations.
        /// </summary>
        SourceToTarget,
        /// <summary>
        /// Translations are compared back to their sources.
        /// </summary>
        TargetToSource,
        /// <summary>
        /// Both directions are compared.
        /// </summary>
        Bidirectional
    }
}
