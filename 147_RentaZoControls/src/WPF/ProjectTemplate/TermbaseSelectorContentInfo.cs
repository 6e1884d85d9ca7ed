/*
 * Bundles what the termbase selector needs at start-up: the termbases to choose from, those
 * already in the project, a flag that picks the project label text, and the callback that receives
 * the full project termbase list after each change.
 */
using System.Collections.Generic;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
	public class TermbaseSelectorContentInfo
	{
		public bool AddMissingTBLangFeatureIsAvailable { get; private set; }

		public List<TermbaseInfo> AvailableTermbases { get; private set; }

		public List<TermbaseInfo> ProjectTermbases { get; private set; }

		public OnProjectTermbasesChangedDelegate OnChanged { get; private set; }

		public TermbaseSelectorContentInfo(bool addMissingTBLangFeatureIsAvailable, List<TermbaseInfo> availableTermbases, List<TermbaseInfo> projectTermbases, OnProjectTermbasesChangedDelegate onChanged)
		{
			this.AddMissingTBLangFeatureIsAvailable = addMissingTBLangFeatureIsAvailable;
			this.AvailableTermbases = availableTermbases;
			this.ProjectTermbases = projectTermbases;
			this.OnChanged = onChanged;
		}


		/// <summary>
		/// Receives the complete ordered project list each time, not only the item that changed.
		/// </summary>
		public delegate void OnProjectTermbasesChangedDelegate(List<TermbaseInfo> projectTermbases);
	}
}
