/*
 * Gives the upper-cased heading for each kind of conflicting item, reading most headings from
 * localized resources. Only one-way conversion is supported.
 */
using RentaZo.ClientBackup.Wizard.Restore;
using RentaZo.Common;
using System;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Common
{
    public class ConflictingItemTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not a ConflictingItemType, including null, yields null.
            if (value is not ConflictingItemType type) return null;

            switch (type)
            {
                case ConflictingItemType.Projects:
                    // Upper-casing uses the invariant culture, so the heading does not depend on
                    // the casing rules of the current UI culture.
                    return RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Restore.LocalProjects").ToUpperInvariant();

                case ConflictingItemType.TranslationMemories:
                    return RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Restore.TranslationMemories").ToUpperInvariant();

                case ConflictingItemType.TermBases:
                    return RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Restore.TermBases").ToUpperInvariant();

                case ConflictingItemType.LiveDocs:
                    return RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Restore.LiveDocs").ToUpperInvariant();

                case ConflictingItemType.Muses:
                    return RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Restore.Muses").ToUpperInvariant();

                case ConflictingItemType.LightResources:
                    return RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Restore.LightResources").ToUpperInvariant();

                // This kind uses fixed text instead of a resource lookup, so it stays the same in
                // every language.
                case ConflictingItemType.RentaZoOptions:
                    return "RENTAZO OPTIONS";
            }

            // This line is reached by enum values that have no case above, so such values show no
            // heading.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
