/*
 * Records a failed or notable document import as alert type 2. It holds the source path, the
 * target language codes, the import action, the exception text and a problem id that maps to a
 * localized message. The Exception overload sorts the exception into one of the
 * DocumentImportProblemIdentifiers values, while the string overload keeps UnexpectedError. Both
 * hash sources are new random guids, so no two calls return the same bytes. The compact form
 * stores the exception only when it is non-empty and keeps the problem id in a skip region that
 * the reader treats as optional.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bridarix.Utils.Serialization;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
	public class DocumentImportProblemAlertDetails : AlertDetailsBase
	{
        /// <summary>
        /// Actions taken during document import,
        /// which could cause notable results of the operation.
        /// </summary>
        public static class ImportActions
        {
            /// <summary>
            /// No action / null value / initial value.
            /// </summary>
            public static readonly byte ImportAsNew = 0; // Default action.
            /// <summary>
            /// The user chose to override an existing document.
            /// </summary>
            public static readonly byte Reimport = 1;
            /// <summary>
            /// The user chose to use Fast Document Update.
            /// </summary>
            public static readonly byte Update = 2;
        }

        private readonly string sourceFilePath;
		private readonly List<string> targetLangCodes;
		private readonly byte importAction;
		private readonly string exception;
        private readonly int problemId;

		public DocumentImportProblemAlertDetails(string sourceFilePath, List<string> targetLangCodes, byte importAction, string exception)
		{
		    // An empty path is rejected the same way as null, while the exception text may be
		    // null.
		    if (string.IsNullOrEmpty(sourceFilePath)) throw new ArgumentNullException("sourceFilePath");
		    if (targetLangCodes == null) throw new ArgumentNullException("targetLangCodes");
			this.sourceFilePath = sourceFilePath;
			this.targetLangCodes = targetLangCodes;
			this.importAction = importAction;
			this.exception = exception;
            // The string overload has no exception type to inspect, so it keeps the generic id;
            // the Exception overload overwrites it after this constructor returns.
            problemId = DocumentImportProblemIdentifiers.UnexpectedError;
		}

        /// <summary>
        /// exception.ToString() runs before this body, so a null exception throws
        /// NullReferenceException. The checks use is, so subclasses match too, and a timed-out
        /// failure wins over missing output: with TimedOut and MissingOutput both true the id is
        /// CustomCode_TimedOut.
        /// </summary>
        public DocumentImportProblemAlertDetails(string sourceFilePath, List<string> targetLangCodes, byte importAction, Exception exception) : this(sourceFilePath, targetLangCodes, importAction, exception.ToString())
        {
            if (exception is CustomCodeExecutionFailedException)
            {
                CustomCodeExecutionFailedException cce = exception as CustomCodeExecutionFailedException;
                if (cce.TimedOut) problemId = DocumentImportProblemIdentifiers.CustomCode_TimedOut;
                else if (cce.MissingOutput) problemId = DocumentImportProblemIdentifiers.CustomCode_MissingOutput;
                else problemId = DocumentImportProblemIdentifiers.CustomCode_ExecutionFailed;
            }
            else if (exception is AutoPickConfigException) problemId = DocumentImportProblemIdentifiers.Ambiguous_AutoPickedConfig;
        }

        public string SourceFilePath
		{
			get { return sourceFilePath; }
		}

		public List<string> TargetLangCodes
		{
			get { return targetLangCodes; }
		}

		public byte ImportAction
		{
			get { return importAction; }
		}

		public string Exception
		{
			get { return exception; }
		}

        public int ProblemId
        {
            get { return problemId; }
        }

		public override byte AlertType { get { return 2; } }

		public override byte[] GetFingerprintSource()
		{
			return Guid.NewGuid().ToByteArray();
		}

		public override byte[] GetDetailsHashSource()
		{
			return Guid.NewGuid().ToByteArray();
		}

		public override void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper s = new CompactSerializationHelper(buf, true, false);
            // Flag 1 marks that exception text follows the action byte. An empty string is neither
            // flagged nor written, so it loads back as null.
            if (!String.IsNullOrEmpty(exception)) s.SetFlag(1);

            s.SaveFlags();
			buf.WriteString(sourceFilePath);
			buf.CompactSaveArray(targetLangCodes, false);
			buf.WriteByte(importAction);
            if (!String.IsNullOrEmpty(exception))
            {
                buf.WriteString(exception);
            }
			// The problem id is wrapped in a skip-bytes region so the reader can tell whether it
			// is present. A reader that finds the region reads the int and then moves to the
			// region's end.
			s.StartSkipBytesRegion();
			buf.WriteInt(problemId);
			s.EndSkipBytesRegion();
		}

		public DocumentImportProblemAlertDetails(ByteBuffer buf)
		{
            CompactSerializationHelper s = new CompactSerializationHelper(buf);
			sourceFilePath = buf.ReadString();
            // The language codes come back as a new list, not the instance that was saved.
            targetLangCodes = buf.CreateAndCompactLoadArray(false, b => b.ReadString()).ToList();
			importAction = buf.ReadByte();
			if (s.IsFlagSet(1))
			{
                exception = buf.ReadString();
			}
			if (s.GetSkipBytes())
			{
				problemId = buf.ReadInt();
				s.SkipToEndOfSkipRegion();
			}
            else
            {
                // Data without a skip region gets the generic id, the same as the string
                // constructor's default.
                problemId = DocumentImportProblemIdentifiers.UnexpectedError;
            }
        }
	}

    public static class DocumentImportProblemIdentifiers
    {
        public const int UnexpectedError = 0;
        public const int CustomCode_ExecutionFailed = 1;
        public const int CustomCode_TimedOut = 2;
        public const int CustomCode_MissingOutput = 3;
        public const int Ambiguous_AutoPickedConfig = 4;

        /// <summary>
        /// Returns the resource string for a known id and an empty string for any other value; for
        /// example, 7 gives an empty string.
        /// </summary>
        public static string GetLocalizedErrorMessage(int problemId)
        {
            switch (problemId)
            {
                case UnexpectedError: return RentaZoResourceManager.Instance.GetString("Alerts.UnexpectedError");
                case CustomCode_ExecutionFailed: return RentaZoResourceManager.Instance.GetString("DocumentImportProblem.BusinessError.ExecutionFailed");
                case CustomCode_TimedOut: return RentaZoResourceManager.Instance.GetString("DocumentImportProblem.BusinessError.TimedOut");
                case CustomCode_MissingOutput: return RentaZoResourceManager.Instance.GetString("DocumentImportProblem.BusinessError.MissingOutput");
                case Ambiguous_AutoPickedConfig: return RentaZoResourceManager.Instance.GetString("DocumentImportProblem.BusinessError.AmbiguousAutoPickedConfig");
                default: return string.Empty;
            }
        }
    }
}
