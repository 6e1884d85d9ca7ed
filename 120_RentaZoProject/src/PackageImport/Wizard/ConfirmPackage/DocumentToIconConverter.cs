/*
 * One-way binding converter from a document row to the small icon for its file extension.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using RentaZo.Controls.FileTypes;

namespace RentaZo.Project.PackageImport.Wizard.ConfirmPackage
{
    public class DocumentToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DocumentViewModel doc))
            {
                // UnsetValue lets the binding fall back to its fallback or default value for
                // anything that is not a document row.
                return DependencyProperty.UnsetValue;
            }

            // The extension includes the dot, as in .docx for a.docx; a name without an extension
            // yields an empty string and uses the defaultIcon entry.
            var extension = Path.GetExtension(doc.Name);
            return FileTypeManager.Instance.GetFileTypeDescriptor(string.IsNullOrEmpty(extension) ? "defaultIcon" : extension).SmallIcon;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
