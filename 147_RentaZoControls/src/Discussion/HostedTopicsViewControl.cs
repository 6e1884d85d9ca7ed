/*
 * Hosts a WPF TopicsView in a Windows Forms ElementHost so it can show a TopicsViewModel. The view
 * is created up front but placed in the host only by Initialize, which also binds the view model.
 */
using System.Windows.Forms;
using RentaZo.Controls.WPF.Discussion;
using RentaZo.Utils.Gui;


namespace RentaZo.Controls.Discussion
{
	[NonLocalized]
	public partial class HostedTopicsViewControl : UserControl
	{
		TopicsView topicsView;

		public HostedTopicsViewControl()
		{
			InitializeComponent();
			topicsView = new TopicsView();
		}

		public void Initialize(TopicsViewModel viewModel)
		{
			topicsView.DataContext = viewModel;
			ehTopicsView.Child = topicsView;
		}

		/// <summary>
		/// Requires Initialize to have run first, since the view model is read back from the view's
		/// data context.
		/// </summary>
		public void Refresh()
		{			        
			(topicsView.DataContext as TopicsViewModel).RefreshTopicList();
		}

		public void UnInit()
		{
			WPF.ElementHostHelper.DisposeElementHost( ehTopicsView );
			// Initialize cannot be called again after UnInit, because the host field is now null.
			ehTopicsView = null;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
	}
}
