using RentaZo.Common.LightResources.Stopwords;
using Xunit;

namespace RentaZo.Tests
{
	public class StopwordsDataTests
	{
		// The stopword editor changes a row by swapping the item for an edited copy of the same word.
		[Fact]
		public void WordChangedToAnEditedCopyIsStillContainedWithTheChangeSet()
		{
			var data = new StopwordsData();
			var item = new StopwordsDataItem("the");
			data.AddNoChange(item);
			StopwordsDataItem edited = item.Clone();
			edited.BlocksInside = false;
			data.Change(item, edited);

			StopwordsDataItem found;
			Assert.True(data.Contains("the", false, true, out found));
			Assert.Same(edited, found);
		}
	}
}
