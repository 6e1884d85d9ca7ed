/*
 * Configures free-text search over UserInfoGui rows for user management. BuildRepo registers four
 * string properties by name. ConfigureScopes looks each of them up again by that name, so it needs
 * a repository that BuildRepo has already filled. The top scope gets the And, Or and Not keywords
 * plus each property as a keyword, and each property's own scope gets six comparison keywords.
 * Each configurator keeps one parser instance, and localized texts come from the shared resource
 * manager.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;

using RentaZo.Common;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Common.FreeTextSearchLogic.Language;

namespace RentaZo.Networking.Client.Security
{
	internal class UserManagementSearchConfigurator : ICustomConfigurator
	{
		/// <summary>
		/// All four property keywords get this same priority value.
		/// </summary>
		private const ushort propertyPriority = 100;

		IParser parser = new ParseByPropertiesAndTexts();

		public UserManagementSearchConfigurator()
		{
			// The coordinator is typed on UserInfoGui, the same row type that the properties in
			// BuildRepo read from.
			AnalysisCoordinator = new RentaZo.Common.FreeTextSearchLogic.Parse.DefaultAnalysisCoordinator<UserInfoGui>();
		}

		#region ICustomConfigurator Members

		public IAnalysisCoordinatorBase AnalysisCoordinator { get; private set; }

		public string GetLocalizedText(string key, CultureInfo cultureInfo)
		{
			return RentaZoResourceManager.Instance.GetTrickyString(key, cultureInfo);
		}

		public bool EFCoreBasedSearch { get { return false; } }

		public IParser Parser { get { return parser; } }

		public string ResourcePrefix { get { return "UserManagementSearch"; } }

		/// <summary>
		/// With no setter or initializer, this stays null.
		/// </summary>
		public string ShortDatePattern { get; }

		public void BuildRepo(ElementRepository repo)
		{
			// These name strings must match the ones ConfigureScopes passes to GetElement, or its
			// lookups will not find the properties.
			repo.AddElement(Property.CreateProperty<UserInfoGui, string>("DisplayedUserName", u => u.DisplayedUserName, true, true));
			repo.AddElement(Property.CreateProperty<UserInfoGui, string>("FullName", u => u.FullName, true, true));
			repo.AddElement(Property.CreateProperty<UserInfoGui, string>("LanguagePairs", u => u.LanguagePairs, true, true));
			repo.AddElement(Property.CreateProperty<UserInfoGui, string>("EmailAddress", u => u.EmailAddress, true, true));
		}

		public void ConfigureScopes(Scope scope, ElementRepository repo)
		{
			scope.AddKeywords(new List<string>() { "And", "Or", "Not" }, KeywordContext.All);

			Property prop = repo.GetElement<Property>("DisplayedUserName");
			scope.AddPropertyKeyword(prop, propertyPriority, KeywordContext.All);
			// The comparison keywords go into the property's own scope, not the top-level one, and
			// the same six are repeated for each property below.
			prop.Scope.AddKeywords(new List<string>() { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" }, KeywordContext.All);

			prop = repo.GetElement<Property>("FullName");
			scope.AddPropertyKeyword(prop, propertyPriority, KeywordContext.All);
			prop.Scope.AddKeywords(new List<string>() { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" }, KeywordContext.All);

			prop = repo.GetElement<Property>("LanguagePairs");
			scope.AddPropertyKeyword(prop, propertyPriority, KeywordContext.All);
			prop.Scope.AddKeywords(new List<string>() { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" }, KeywordContext.All);

			prop = repo.GetElement<Property>("EmailAddress");
			scope.AddPropertyKeyword(prop, propertyPriority, KeywordContext.All);
			prop.Scope.AddKeywords(new List<string>() { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" }, KeywordContext.All);
		}
		#endregion
	}
}
