/*
 * Renders a user's handoff delivery problems as HTML and records whether the user accepts the
 * delivery anyway. HandoffDeliveryProblemControl fills shared snippet variables and expands named
 * snippets: EmitHtml sets the user name and role for the outer snippet, and the sub-snippet and
 * attribute overrides supply the per-document problem list and the checkbox visibility for their
 * named parts. HandoffDeliveryProblemPage loads an embedded stylesheet, creates the control over
 * its data in InitControls and forwards the accept flag to its caller.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.Logic;
using RentaZo.Project.LogicAndData.HandoffDelivery;

namespace RentaZo.Project
{
	public class HandoffDeliveryProblemControl : HtmlControl
	{
		private HandoffDeliveryProblems problems;
		/// <summary>
		/// Starts false and changes only through a click on the cbAcceptDeliveries checkbox.
		/// </summary>
		private bool importEvenIfNotAllConfirmedOrProofread = false;

		public HandoffDeliveryProblemControl(HandoffDeliveryProblems problems)
			: base("HandoffDeliveryProblem")
		{
			this.problems = problems;
		}

		#region implement HtmlControl
		protected override string EmitSubSnippet(string subPartName)
		{
			if (subPartName == "problems")
			{
				return emitProblems();
			}
			return base.EmitSubSnippet(subPartName);
		}

		protected override string EmitAttSnippet(string subPartName)
		{
			if (subPartName == "checkBoxIsHidden")
			{
				return emitCheckBoxIsHidden();
			}
			return base.EmitAttSnippet(subPartName);
		}

		private string emitProblems()
		{
			string documentShortName = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.DocType.Document.Short");
			string viewShortName = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.DocType.View.Short");

			// snippetVars is shared and overwritten for each document, so each element snippet is
			// expanded before the next document's values are set.
			string emittedHtml = "";
			foreach (HandoffDeliveryProblems.DocumentInDelivery doc in problems.Documents)
			{
				// Example: a view named Manual becomes "Manual " followed by the localized short
				// name for views.
				this.snippetVars["documentName"] = doc.DocumentName + " " + (doc.DocumentIsView ? viewShortName : documentShortName);
				this.snippetVars["language"] = doc.LanguageShortName;

				switch (doc.DocumentProblem)
				{
					case HandoffDeliveryProblems.DocumentProblems.RemovedFromProject:
						this.snippetVars["problem"] = RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.DeliveryProblem.RemovedFromProject");
						break;
					case HandoffDeliveryProblems.DocumentProblems.AssignedToDifferentUser:
						this.snippetVars["problem"] = String.Format(
							RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.DeliveryProblem.AssignedToDifferentUser"),
							doc.CurrentAssignedUserName == null ? RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.DeliveryProblem.AssignedUser.NoOne") : doc.CurrentAssignedUserName);
						break;
					case HandoffDeliveryProblems.DocumentProblems.NotAllConfirmed:
						// The format receives the unconfirmed count and then the total, for
						// example 3 and 40 for three open segments out of forty.
						this.snippetVars["problem"] = String.Format(
							RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.DeliveryProblem.NotAllConfirmed"),
							doc.NonConfirmedProofreadSegmentCount,
							doc.AllSegmentCount);
						break;
					case HandoffDeliveryProblems.DocumentProblems.NotAllProofread:
						this.snippetVars["problem"] = String.Format(
							RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.DeliveryProblem.NotAllProofread"),
							doc.NonConfirmedProofreadSegmentCount,
							doc.AllSegmentCount);
						break;
				}
				emittedHtml += GetSnippet("ho_deliveryproblemelement");
			}
			return emittedHtml;
		}

		private string emitCheckBoxIsHidden()
		{
			// Returns an empty string as soon as one document is unconfirmed or unproofread; with
			// no such document, or no documents at all, the result is hidden.
			foreach (var doc in problems.Documents)
			{
				if (doc.DocumentProblem == HandoffDeliveryProblems.DocumentProblems.NotAllConfirmed || doc.DocumentProblem == HandoffDeliveryProblems.DocumentProblems.NotAllProofread)
				{
					return string.Empty;
				}
			}
			return "hidden";
		}
		#endregion

		protected override string EmitHtml()
		{
			string emittedHtml = "";
			this.snippetVars["userName"] = problems.UserName;
			// A role outside the three cases leaves userRole at whatever value it held before.
			switch(problems.HandoffRole)
			{
				case HandoffRoles.Translator:
					this.snippetVars["userRole"] = RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Translator");
					break;
				case HandoffRoles.Reviewer1:
					this.snippetVars["userRole"] = RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Reviewer1");
					break;
				case HandoffRoles.Reviewer2:
					this.snippetVars["userRole"] = RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Reviewer2");
					break;
			}
				
			emittedHtml += GetSnippet("ho_deliveryproblem");

			return emittedHtml;
		}

		public override bool HandleCheckBoxClick(string radioButtonId, bool radioButtonState, HtmlElementEventArgs e)
		{
			if (radioButtonId == "cbAcceptDeliveries")
			{
				// The checkbox state is stored and true reports the click as handled; other ids
				// fall through to the base class.
				importEvenIfNotAllConfirmedOrProofread = radioButtonState;
				return true;
			}

			return base.HandleCheckBoxClick(radioButtonId, radioButtonState, e);
		}

		public bool ImportEvenIfNotAllConfirmedOrProofread
		{
			get { return importEvenIfNotAllConfirmedOrProofread; }
		}
	}

    public class HandoffDeliveryProblemPage : HtmlPage<HandoffDeliveryProblems>
    {
		private HandoffDeliveryProblemControl problemControl;

		public HandoffDeliveryProblemPage(Form parentForm, HandoffDeliveryProblems problems)
			: base(parentForm, problems)
		{
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			// The page's CSS is read whole from a resource embedded in this assembly.
			System.IO.Stream s = assembly.GetManifestResourceStream("RentaZo.Project.TabDocuments.Overview.POV.css");
			System.IO.StreamReader sr = new System.IO.StreamReader(s);
			this.CSS = sr.ReadToEnd();
			sr.Close();
		}

		#region methods
		protected override void InitControls()
		{
			// The control is built over the page's data, and
			// ImportEvenIfNotAllConfirmedOrProofread reads from it, so that property needs
			// InitControls to have run.
			this.problemControl = new HandoffDeliveryProblemControl(this.data);
			this.AddControl(problemControl);
		}
		#endregion

		#region properties
		public bool ImportEvenIfNotAllConfirmedOrProofread
		{
			get { return problemControl.ImportEvenIfNotAllConfirmedOrProofread; }
		}
		#endregion
	}
}
