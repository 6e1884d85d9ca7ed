/*
 * Holds a selected entry of the local translation list by name: either a whole document, built
 * with the two-argument constructor, or a division of one, which also sets DivisionInfo.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.CoreStructures;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
	internal class SelectedLocalTranslationItem
	{
		public readonly string Name;
		public readonly ProjectTranslationDocumentInfo DocInfo;
		public readonly DocDivisionInfo DivisionInfo;

		public bool IsDocumentDivision
		{
			// True only when a division was given; the three-argument constructor with a null
			// division still yields false.
			get { return this.DivisionInfo != null; }
		}

		public SelectedLocalTranslationItem(string name, ProjectTranslationDocumentInfo docInfo)
		{
			this.Name = name;
			this.DocInfo = docInfo;
			this.DivisionInfo = null;
		}

		public SelectedLocalTranslationItem(string name, ProjectTranslationDocumentInfo docInfo, DocDivisionInfo divisionInfo)
		{
			this.Name = name;
			this.DocInfo = docInfo;
			this.DivisionInfo = divisionInfo;
		}
	}
}
