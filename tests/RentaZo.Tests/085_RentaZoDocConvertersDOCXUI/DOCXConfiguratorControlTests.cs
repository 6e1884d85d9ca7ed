using RentaZo.CoreStructures;
using RentaZo.DocConverters.DOCX;
using RentaZo.DocConverters.DOCX.UI;
using Xunit;

namespace RentaZo.Tests
{
    public class DOCXConfiguratorControlTests
    {
        static DOCXConverterConfiguration AsComments(CommentCategory category) =>
            new DOCXConverterConfiguration { ImportComments = true, CommentImportType = DOCXCommentImportType.RenraTorment, CommentCategory = category };

        // Settings that import comments as rentaZo comments of a chosen category, shown by a new control and loaded
        // into a control that showed the default settings: the category stays as stored.
        [Fact]
        public void ShownSettingsKeepTheirCommentCategory()
        {
            ProgramStart.Resources();
            var config = AsComments(CommentCategory.Error);
            using (var control = new DOCXConfiguratorControl(config))
                Assert.Equal(CommentCategory.Error, config.CommentCategory);
            using (var control = new DOCXConfiguratorControl(new DOCXConverterConfiguration()))
            {
                control.Configuration = AsComments(CommentCategory.Warning);
                Assert.Equal(CommentCategory.Warning, ((DOCXConverterConfiguration)control.Configuration).CommentCategory);
            }
        }
    }
}
