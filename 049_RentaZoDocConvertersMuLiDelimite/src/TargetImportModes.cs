/*
 * Numeric target import mode codes and their localized display names, looked up by resource key
 * through the shared resource manager.
 */
using System;
using RentaZo.Common;

namespace RentaZo.DocConverters.MuLiDelimited
{
    class TargetImportModes
    {
        /// <summary>
        /// The codes run from 0 to 5 with no gaps, and ToLocalizedString rejects any value outside
        /// them.
        /// </summary>
        public const ushort Edited = 0;
        public const ushort ConfirmedAndLocked = 1;
        public const ushort DoNotImport = 2;
        public const ushort ConfirmedByTranslator = 3;
        public const ushort ConfirmedByReviewer1 = 4;
        public const ushort ConfirmedByReviewer2 = 5;

        /// <summary>
        /// Each of the six codes maps to its own resource key; any other value, such as 6, throws
        /// ArgumentOutOfRangeException naming targetImportMode and carrying the value.
        /// </summary>
        public static string ToLocalizedString(ushort targetImportMode)
        {
            string resourceId;
            switch (targetImportMode)
            {
                case Edited:
                    resourceId = "MuLiConverters.TargetTextMode.ImportAsEdited";
                    break;
                case ConfirmedAndLocked:
                    resourceId = "MuLiConverters.TargetTextMode.ImportAsConfirmedAndLocked";
                    break;
                case DoNotImport:
                    resourceId = "MuLiConverters.TargetTextMode.DoNotImport";
                    break;
                case ConfirmedByTranslator:
                    resourceId = "MuLiConverters.TargetTextMode.ImportAsConfirmedByTranslator";
                    break;
                case ConfirmedByReviewer1:
                    resourceId = "MuLiConverters.TargetTextMode.ImportAsConfirmedByReviewer1";
                    break;
                case ConfirmedByReviewer2:
                    resourceId = "MuLiConverters.TargetTextMode.ImportAsConfirmedByReviewer2";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("targetImportMode", targetImportMode, null);
            }

            // The returned text is whatever the resource manager yields for that key.
            return RentaZoResourceManager.Instance.GetString(resourceId);
        }
    }
}
