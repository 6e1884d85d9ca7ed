/*
 * Picks a project-type icon from the resources of the element passed as the first binding value,
 * for the item passed as the second. It returns UnsetValue when either value has the wrong type,
 * and values needs at least two entries. Recycle-bin items get the archived icon before any other
 * check. The remaining checks go remote first, then local copies, handoff types, source-connected,
 * template-based and plain local projects.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Project.ProjectList
{
	/// <summary>
	/// Converts <see cref="ProjectItemViewModel"/> to <see cref="ImageSource"/>.
	/// </summary>
	public class ProjectTypeToImageConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			FrameworkElement fe = values[0] as FrameworkElement; // we need the FrameworkElement for accessing local resources
			if (fe == null) return DependencyProperty.UnsetValue;

			RecycleBinItemViewModel recycleBinItem = values[1] as RecycleBinItemViewModel;
			if (recycleBinItem != null)
			{
				return fe.Resources["ImageTypeArchived"];
			}
			ProjectItemViewModel item = values[1] as ProjectItemViewModel;
			if (item == null) return DependencyProperty.UnsetValue;

			// Remote projects are checked in this order: customer portal, connected and
			// template-based, connected, template-based, then plain online. Example: a connected
			// project that is template-based gets ImageTypeOnlineCCTemplate, and one without a
			// template gets ImageTypeOnlineCC.
			if (item.Model.RemoteProjectInfo != null)
			{
				if (item.Model.RemoteProjectInfo.IsCustomerPortalProject)
				{
					return fe.Resources["ImageTypeOnlineCP"];
				}
				else if (item.Model.RemoteProjectInfo.IsContentConnected || item.Model.RemoteProjectInfo.IsCGConnected)
				{
					if (item.Model.TemplateBased)
					{
						return fe.Resources["ImageTypeOnlineCCTemplate"];
					}
				}
				if (item.Model.RemoteProjectInfo.IsContentConnected || item.Model.RemoteProjectInfo.IsCGConnected)
				{
					return fe.Resources["ImageTypeOnlineCC"];
				}
				else if (item.Model.TemplateBased)
				{
					return fe.Resources["ImageTypeOnlineTemplate"];
				}
				else
				{
					return fe.Resources["ImageTypeOnline"];
				}
			}
			else if (item.Model.LocalCopyInfo != null)
			{
				// Local copies differ only in whether their documents are on the server.
				if (item.Model.LocalCopyInfo.ServerDocumentProject)
				{
					return fe.Resources["ImageTypeLocalCopyServerDocs"];
				}
				else
				{
					return fe.Resources["ImageTypeLocalCopyDesktopDocs"];
				}
			}
			else if (item.Model.CoreInfo.Type == RentaZo.TranslationEnvironment.ProjectType.Handoff)
			{
				return fe.Resources["ImageTypeLocalHandoff"];
			}
			else if (item.Model.CoreInfo.Type == RentaZo.TranslationEnvironment.ProjectType.ServerHandoff)
			{
				return fe.Resources["ImageTypeLocalHandoffOnline"];
			}
			else if (item.Model.SourceConnectionInfo != null)
			{
				return fe.Resources["ImageTypeLocalCC"];
			}
			else if (item.Model.TemplateBased)
			{
				return fe.Resources["ImageTypeLocalTemplate"];
			}
			else
			{
				return fe.Resources["ImageTypeLocal"];
			}
		}

		/// <summary>
		/// The conversion works one way only.
		/// </summary>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
