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
	}
}
