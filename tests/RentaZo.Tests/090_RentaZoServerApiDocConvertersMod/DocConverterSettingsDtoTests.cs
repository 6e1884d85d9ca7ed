using System.IO;
using ProtoBuf;
using RentaZo.Server.Api.DocConverters.Model.Common;
using RentaZo.Server.Api.DocConverters.Model.Xlsx;
using Xunit;

namespace RentaZo.Tests
{
    public class DocConverterSettingsDtoTests
    {
        [Fact]
        public void XlsxSettingsRoundTripThroughBaseType()
        {
            FilterConfigurationSettingsBaseDto sent = new XlsxConverterSettingsDto
            {
                ImportScope = ImportScope.ImportSelected,
                ImportComments = true,
                SelectedCellRanges = new[] { new CellRange { Sheet = "Data", StartCell = new Cell { Column = "B", Row = 2 }, EndCell = new Cell { Column = "D", Row = 9 } } },
            };
            var ms = new MemoryStream();
            Serializer.Serialize(ms, sent);
            ms.Position = 0;

            var got = Assert.IsType<XlsxConverterSettingsDto>(Serializer.Deserialize<FilterConfigurationSettingsBaseDto>(ms));
            Assert.Equal(FilterTypes.Xlsx, got.Type);
            Assert.Equal(ImportScope.ImportSelected, got.ImportScope);
            Assert.True(got.ImportComments);
            Assert.Equal("Data!B2:D9", Assert.Single(got.SelectedCellRanges).ToString());
        }

        [Fact]
        public void RelativeOffsetsPrintWithDirectionSign()
        {
            Assert.Equal("-2", new RelativeRow { Offset = 2, VerticalDirection = VerticalDirection.Above }.ToString());
            Assert.Equal("2", new RelativeRow { Offset = 2, VerticalDirection = VerticalDirection.Below }.ToString());
            Assert.Equal("-3", new RelativeColumn { Offset = 3, HorizontalDirection = HorizontalDirection.Left }.ToString());
            Assert.Equal("0", new RelativeColumn { Offset = 0, HorizontalDirection = HorizontalDirection.Left }.ToString());
        }
    }
}
