/*
 * Pairs an option label with its displayed value; both are set once by the constructor and are
 * read-only afterwards.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate.Legacy
{
	public class TemplateOptionAsHtml
	{
		public string Option
		{
			get;
			private set;
		}

		public string Value
		{
			get;
			private set;
		}

		public TemplateOptionAsHtml(string option, string value)
		{
			this.Option = option;
			this.Value = value;
		}
	}
}
