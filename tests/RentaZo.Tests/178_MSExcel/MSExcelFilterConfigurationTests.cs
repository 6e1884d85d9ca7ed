using System.IO;
using RentaZo.DocConverters.MSExcel;
using Xunit;

namespace RentaZo.Tests
{
	public class MSExcelFilterConfigurationTests
	{
		[Fact]
		public void ExcludedRangesSurviveSaveAndLoad()
		{
			var saved = new MSExcelFilterConfiguration { ImportType = MSExcelFilterConfiguration.MSExcelImportType.XLS };
			saved.ExcludedRangeList.Add(new MyRange("$B$2:$C$4", "Sheet1"));
			var stream = new MemoryStream();
			saved.SaveDataContent(stream);
			stream.Position = 0;
			var loaded = new MSExcelFilterConfiguration();
			loaded.LoadDataContent(stream);
			Assert.Equal(MSExcelFilterConfiguration.MSExcelImportType.XLS, loaded.ImportType);
			Assert.Equal(saved.ExcludedRangeList[0].ToString(), Assert.Single(loaded.ExcludedRangeList).ToString());
		}

		// A configuration copied onto one that has ranges (as the import worker copies the inner task's changes back) holds the
		// copied ranges only, and a rule range with both a comment and a context cell keeps both.
		[Fact]
		public void CopiedConfigurationHoldsTheSourceRangesWhole()
		{
			var source = new MSExcelFilterConfiguration { ImportType = MSExcelFilterConfiguration.MSExcelImportType.XLS };
			source.ExcludedRangeList.Add(new MyRange("$B$2:$C$4", "Sheet1"));
			var rule = new MyRange("$A$2:$A$9", "Sheet1");
			Assert.True(rule.AddCommentCell("$C2") && rule.AddContextCell("$D2"));
			source.AdvCommentRules.Add(rule);
			var target = new MSExcelFilterConfiguration { ImportType = MSExcelFilterConfiguration.MSExcelImportType.XLS };
			target.ExcludedRangeList.Add(new MyRange("$E$5:$F$6", "Sheet1"));

			target.CopyData(source);

			Assert.Equal(source.ExcludedRangeList[0].ToString(), Assert.Single(target.ExcludedRangeList).ToString());
			Assert.Equal(rule.ToString(), Assert.Single(target.AdvCommentRules).ToString());
		}
	}
}
