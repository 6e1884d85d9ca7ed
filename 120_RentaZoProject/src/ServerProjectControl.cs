using System;
using System.Collections.Generic;
using RentaZo.ApplicationFramework;

namespace RentaZo.Project
{
	/// <summary>
	/// The document window of a server project (RentaZoDocTypeManager opens it by the name
	/// "RentaZo.Project.ServerProjectControl,RentaZo.Project"). No part holds it: only what its compiling callers
	/// use is written so far (the delegate the alert and progress views take to jump to documents); the pages and
	/// commands that ServerProjectDocument and ManageOnlineProjectForm call are not written yet.
	/// </summary>
	public partial class ServerProjectControl
	{
		/// <summary>Shows the given documents (or divisions) in the project's translations list.</summary>
		public delegate void GoToDocumentsDelegate(List<Guid> documentGuids);
	}
}
