/*
 * Reports a failed script run with the script name, timeout and missing-output flags, and an
 * optional exit code. The four fields round-trip through GetObjectData and the serialization
 * constructor under their nameof keys, so both sides must keep the same names. Message builds a
 * localized text from resource strings instead of using a stored base message. It checks the
 * timeout first, then missing output, then falls back to the generic failure.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using RentaZo.Common.Resources;

namespace RentaZo.Common
{
    [Serializable()]
    public class CustomCodeExecutionFailedException : Exception
    {
        public readonly string ScriptName;
        public readonly bool TimedOut;
        public readonly bool MissingOutput;
        public readonly int? ExitCode;

        public CustomCodeExecutionFailedException(string scriptName, bool timedOut, bool missingOutput, int? exitCode)
        {
            ScriptName = scriptName;
            TimedOut = timedOut;
            MissingOutput = missingOutput;
            ExitCode = exitCode;
        }

        protected CustomCodeExecutionFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ScriptName = info.GetString(nameof(ScriptName));
            TimedOut = info.GetBoolean(nameof(TimedOut));
            MissingOutput = info.GetBoolean(nameof(MissingOutput));
            // ExitCode goes back through GetValue as int?, so a null saved by GetObjectData is
            // restored as null.
            ExitCode = (int?)info.GetValue(nameof(ExitCode), typeof(int?));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(ScriptName), ScriptName);
            info.AddValue(nameof(TimedOut), TimedOut);
            info.AddValue(nameof(MissingOutput), MissingOutput);
            info.AddValue(nameof(ExitCode), ExitCode);
            base.GetObjectData(info, context);
        }

        public override string Message
        {
            get
            {
                // TimedOut wins when both flags are set.
                if (TimedOut)
                {
                    return string.Format(RentaZoResourceManager.Instance.GetString("CustomCodeExecutionFailedException.TimedOut"), ScriptName);
                }
                if (MissingOutput)
                {
                    return string.Format(RentaZoResourceManager.Instance.GetString("CustomCodeExecutionFailedException.MissingOutput"), ScriptName);
                }
                // A null ExitCode is shown as "n/a": script "x" with no exit code formats the
                // ExecutionFailed text with "x" and "n/a".
                return string.Format(RentaZoResourceManager.Instance.GetString("CustomCodeExecutionFailedException.ExecutionFailed"), ScriptName, ExitCode.HasValue ? ExitCode.Value.ToString() : "n/a");
            }
        }
    }
}
