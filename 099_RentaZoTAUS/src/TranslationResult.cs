/*
 * Builds one TAUS translation result from its parsed JSON object. Source and target text are read
 * directly, while the provider and product names come from nested objects. Industry and content
 * type are localized by their numeric id through TAUSHelper, falling back to the name given in the
 * JSON when no localized text exists.
 */
using Bridarix.Utils;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.TAUS
{
	internal class TranslationResult
	{
		#region Nested class Fields
		/// <summary>
		/// JSON keys of the top-level result fields.
		/// </summary>
		private static class Fields
		{
			public const string source = "source";
			public const string target = "target";
			public const string provider = "provider";
			public const string industry = "industry";
			public const string content_type = "content_type";
			public const string product = "product";
		}
		#endregion

		public string source { get; private set; }
		public string target { get; private set; }
		public string provider { get; private set; }
		public string industry { get; private set; }
		public string content_type { get; private set; }
		public string product { get; private set; }

		public TranslationResult(JSONObject parsed)
		{
			source = parsed.GetAsString(Fields.source);
			target = parsed.GetAsString(Fields.target);
			JSONObject p = parsed.GetValue<JSONObject>(Fields.provider);
			provider = p.GetAsString("name");
			JSONObject i = parsed.GetValue<JSONObject>(Fields.industry);
			// JSON numbers arrive as double and are truncated to int for the lookup.
			double id = i.GetAsNumber("id");
			industry = TAUSHelper.Instance.GetLocalizedIndustry((int)id);
			if (industry == null)
				industry = i.GetAsString("name");
			JSONObject c = parsed.GetValue<JSONObject>(Fields.content_type);
			id = c.GetAsNumber("id");
			content_type = TAUSHelper.Instance.GetLocalizedContentType((int)id);
			if (content_type == null)
				content_type = c.GetAsString("name");
			// The local variable shadows the property, so the assignment below needs this.
			JSONObject product = parsed.GetValue<JSONObject>(Fields.product);
			this.product = product.GetAsString("name");
		}
	}
}
