/*
 * WPF multi-value converter that builds a document's display name from a PackageDocumentType and a
 * label, wrapping the label in a localized pattern chosen by the type. Binding order matters:
 * values[0] must be the type and values[1] the string.
 */
using System;
using System.Windows.Data;
using System.Globalization;

using RentaZo.Common;

namespace RentaZo.Project.ServerProject.PackageHub
{
  public class PackageDocumentNameAndTypeConverter : System.Windows.Data.IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // In the designer it returns null before validating inputs, so design-time bindings with
      // unset values do not throw.
      if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
        return null;

      if (values.Length != 2 || !(values[0] is PackageDocumentType) || !(values[1] is string))
        throw new NotImplementedException("Invalid parameters");

      PackageDocumentType packageDocumentType = (PackageDocumentType)values[0];
      string label = values[1] as string;

      string pattern = null;
      switch (packageDocumentType)
      {
        case PackageDocumentType.New:
          pattern = RentaZoResourceManager.Instance.GetTrickyString("PackageDocumentView.DocumentName.New");
          break;
        case PackageDocumentType.Modified:
          pattern = RentaZoResourceManager.Instance.GetTrickyString("PackageDocumentView.DocumentName.Modified");
          break;
        case PackageDocumentType.Removed:
          pattern = RentaZoResourceManager.Instance.GetTrickyString("PackageDocumentView.DocumentName.Removed");
          break;
      }

      // Types other than New, Modified and Removed leave pattern null and return the label as is.
      // Otherwise the label fills the pattern's {0}: a pattern "{0} (new)" with label "a.docx"
      // gives "a.docx (new)".
      if (pattern != null)
        return string.Format(pattern, label);

      return label;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
