using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using RentaZo.Controls;

namespace RentaZo.Project
{
	internal class SPProgressCategoryView : UserControl, IComponentConnector
	{
		public SPProgressCategoryView()
		{
			this.InitializeComponent();
			if (WPFDesignHelper.IsDesigning())
			{
				return;
			}
			RentaZo.Controls.ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "10.0.14.0")]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			Uri resourceLocator = new Uri("/RentaZo.Project;V12.7.22;component/serverproject/overview/spprogresscategoryview.xaml", UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocator);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "10.0.14.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			this._contentLoaded = true;
		}

		private bool _contentLoaded;
	}
}
