/*
 * Describes a termbase that is passed into and out of the termbase selector. Only UseInQA can
 * change after construction, and by default the location is hidden and the termbase is used in QA.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
	public class TermbaseInfo
	{
		public Guid Id { get; private set; }

		public string Name { get; private set; }

		public List<string> Languages { get; private set; }

		public string Url { get; private set; }

		public bool ShowLocation { get; private set; }

		public bool UseInQA { get; set; }

		public TermbaseInfo(Guid id, string name, List<string> languages, string url, bool showLocation = false, bool useInQA = true)
		{
			this.Id = id;
			this.Name = name;
			// The caller's list is stored by reference, not copied.
			this.Languages = languages;
			this.Url = url;
			this.ShowLocation = showLocation;
			this.UseInQA = useInQA;
		}
	}
}
