using System.IO;
using RentaZo.DocConverters.MSPowerPoint;
using Xunit;

namespace RentaZo.Tests
{
	public class MSPowerPointConverterConfigurationTests
	{
		[Fact]
		public void PowerPointSettingsSurviveSaveAndLoad()
		{
			var saved = new MSPowerPointConverterConfiguration { ImportType = MSPowerPointConverterConfiguration.MSPowerPointImportType.PPT };
			saved.IncludeSlideMaster = !saved.IncludeSlideMaster;
			var stream = new MemoryStream();
			saved.SaveDataContent(stream);
			stream.Position = 0;
			var loaded = new MSPowerPointConverterConfiguration();
			loaded.LoadDataContent(stream);
			Assert.Equal(MSPowerPointConverterConfiguration.MSPowerPointImportType.PPT, loaded.ImportType);
			Assert.Equal(saved.IncludeSlideMaster, loaded.IncludeSlideMaster);
		}
	}
}
