using System.IO;
using RentaZo.DocConverters.MSWord;
using Xunit;

namespace RentaZo.Tests
{
	public class MSWordConverterConfigurationTests
	{
		[Fact]
		public void WordSettingsSurviveSaveAndLoad()
		{
			var saved = new MSWordConverterConfiguration { ImportType = MSWordConverterConfiguration.MSWordImportType.DOCX, ShowFootNotes = false };
			var stream = new MemoryStream();
			saved.SaveDataContent(stream);
			stream.Position = 0;
			var loaded = new MSWordConverterConfiguration();
			loaded.LoadDataContent(stream);
			Assert.Equal(MSWordConverterConfiguration.MSWordImportType.DOCX, loaded.ImportType);
			Assert.False(loaded.ShowFootNotes);
			Assert.NotNull(loaded.DOCXConfiguration);
		}
	}
}
