/*
 * Wraps one DistributionConfirmCtrl in an HTML page for confirming an e-mail distribution. The
 * page raises its own CloseRequested whenever the control raises its event, using the page as
 * sender. It also appends an embedded stylesheet to its CSS when that resource exists.
 */
#region Using directives

using System;
using System.Reflection;
using System.IO;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Common;

#endregion

namespace RentaZo.Project.ServerProject.EMailNotification
{
	/// <summary>
	/// Page that asks for confirmation of an e-mail distribution
	/// </summary>
	internal class DistributionConfirmPage : Controls.HtmlPage<ServerProjectDocument>
	{
		#region Events

		public event EventHandler CloseRequested;
		#endregion

		#region Constructor

		public DistributionConfirmPage( ServerProjectDocument data, DistributionErrors currentState ,bool hasAttachment)
			: base( null, data )
		{
			// The control gets the same document, error state and attachment flag that the page
			// received.
			DistributionConfirmCtrl spdp = new DistributionConfirmCtrl( data, currentState, hasAttachment);
			spdp.CloseRequested += new EventHandler( spdp_CloseRequested );
			AddControl( spdp );

			// specific CSS for SPOV
			Assembly assy = Assembly.GetExecutingAssembly();
			Stream stream = assy.GetManifestResourceStream( "RentaZo.Project.ServerProject.Overview.SPOV.css" );
			// If the resource is not embedded, the stream is null and the CSS stays unchanged.
			if ( stream != null )
			{
				using ( StreamReader reader = new StreamReader( stream ) )
				{
					CSS += reader.ReadToEnd();
				}
			}
		}

		#endregion

		#region Event handlers

		private void spdp_CloseRequested( object sender, EventArgs e )
		{
			// The null check avoids invoking the event when nothing has subscribed.
			if (CloseRequested != null)
			{
				CloseRequested(this, e);
			}	
		}

		#endregion

		#region IHtmlPage Members

		/// <summary>
		/// Left empty because the constructor already adds the only control.
		/// </summary>
		protected override void InitControls()
		{
			
		}

		#endregion
	}
}
