/*
 * Contract for collecting conversion warnings and showing them through a progress context.
 */
using RentaZo.Common;

namespace RentaZo.DocConverters.Visio
{
    internal interface IWarningSet
    {
        void DisplayWarnings(IProgressContext progressListener);

        void LogExtensionChangeWarning(string oldFormat, string newFormat);
    }
}
