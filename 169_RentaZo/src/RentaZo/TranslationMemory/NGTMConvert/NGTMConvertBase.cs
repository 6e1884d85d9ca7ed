/*
 * Provides a shared base for jobs that convert a translation memory, plus the exceptions such a
 * conversion raises for specific, user-facing reasons. The base constructor keeps the TM info and
 * fills the job description from a localized template with the TM name. It also marks progress as
 * non-gradual and sets the conversion job type. Each exception subclass loads its message from a
 * resource string, filling in a TM name or a drive letter where the template takes one. Each also
 * keeps a serialization constructor, so it can be rebuilt from serialized data.
 */
using System;
using System.Text;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Framework;
using System.Runtime.Serialization;

namespace RentaZo.TranslationMemory.NGTMConvert
{
    public abstract class NGTMConverterBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
        where TGuiContext : IGuiContext
    {
        protected TMGlobalInfo info;

        protected NGTMConverterBase(TMGlobalInfo info)
        {
            this.info = info;

            JobInfo.Description =
                string.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.NGTMConverter"), info.Name);
            JobInfo.HasNonGradualGlobalProgress = true;
            JobInfo.JobTypeId = JobTypeIds.NGTMConvertTM;
        }
    }

    /// <summary>
    /// Custom exceptions for non generic errors.
    /// Use this Exceptions for resources strings
    /// </summary>
    [Serializable]
    public class NGTMConverterException : Exception
    {
        public NGTMConverterException(string message) : base(message) { }
        /// <summary>
        /// Needed so a [Serializable] exception can be rebuilt from serialized data. Every subclass
        /// chains to it through its own protected constructor.
        /// </summary>
        protected NGTMConverterException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class NGTMConverterMultipleTranslationsDisabledException : NGTMConverterException
    {
        /// <summary>
        /// Takes no arguments; the message is the resource text as it stands.
        /// </summary>
        public NGTMConverterMultipleTranslationsDisabledException() : base(
            RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMConverter.MultipleTranslationsDisabled")) { }
        protected NGTMConverterMultipleTranslationsDisabledException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class NGTMConverterInvalidEngineTypeException : NGTMConverterException
    {
        public NGTMConverterInvalidEngineTypeException() : base(RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMConverter.InvalidEngineType")) { }
        protected NGTMConverterInvalidEngineTypeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class NGTMConverterNameTooLongException : NGTMConverterException
    {
        /// <summary>
        /// The TM name fills the placeholder of the localized message template.
        /// </summary>
        public NGTMConverterNameTooLongException(string tmName) : base(string.Format(RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMConverter.NameTooLong"), tmName)) { }
        protected NGTMConverterNameTooLongException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class NGTMConverterNotEnoughSpaceException : NGTMConverterException
    {
        /// <summary>
        /// The drive letter is inserted into the localized message template.
        /// </summary>
        public NGTMConverterNotEnoughSpaceException(string driveLetter) : base(string.Format(RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMConverter.NotEnoughSpace"), driveLetter)) { }
        protected NGTMConverterNotEnoughSpaceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class NGTMConverterReadOnlyTMException : NGTMConverterException
    {
        /// <summary>
        /// The read-only TM's name fills the placeholder of the localized message template.
        /// </summary>
        public NGTMConverterReadOnlyTMException(string tmName) : base(string.Format(RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMConverter.ReadOnlyCannotBeConverted"), tmName)) { }
        protected NGTMConverterReadOnlyTMException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
