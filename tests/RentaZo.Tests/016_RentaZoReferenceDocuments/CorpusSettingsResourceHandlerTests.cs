using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using Xunit;

namespace RentaZo.Tests
{
	public class CorpusSettingsResourceHandlerTests
	{
		// A client older than tag permissiveness may save over default settings, not over settings using a newer tag strictness.
		[Fact]
		public void OlderClientCannotSaveOverSettingsUsingNewerTagStrictness()
		{
			var handler = new CorpusSettingsResourceHandler();
			var olderClient = new RentaZoVersion(1, 0, 0);
			var defaults = CorpusSettings.CreateNewWithDefaults();
			handler.AssertSaveAllowed(defaults, defaults, olderClient, false);
			var permissive = CorpusSettings.CreateNewWithDefaults();
			permissive.ITagStrictness = CorpusITagStrictness.Permissive;
			Assert.Throws<UserException>(() => handler.AssertSaveAllowed(defaults, permissive, olderClient, false));
		}
	}
}
