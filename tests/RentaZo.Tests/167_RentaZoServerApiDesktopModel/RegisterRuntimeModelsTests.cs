using System.IO;
using ProtoBuf.Meta;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Server.Api.Desktop.Model;
using RentaZo.Termbase.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class RegisterRuntimeModelsTests
    {
        // The desktop client registers every server model layout at start (128 AddProtoApiClient); a termbase info then
        // travels as a heavy resource info (subtype 14 of HrInfo) and comes back as a termbase info.
        [Fact]
        public void RegisteredModelSendsATermbaseInfoAsAHeavyResourceInfo()
        {
            var model = RuntimeTypeModel.Create();
            model.RegisterRuntimeModels();

            var global = new TBGlobalInfo(ResourceType.LocalTB, "Legal", "dir", null, "law", null, null, null, null, null, false, true, false, false);
            global.Languages.Add("eng");
            var ms = new MemoryStream();
            model.Serialize(ms, new TBInfo(global));
            ms.Position = 0;
            var back = Assert.IsType<TBInfo>(model.Deserialize(ms, null, typeof(HrInfo)));
            Assert.Equal(global.Guid, back.Guid);
            Assert.Equal("Legal", back.Name);
            Assert.Equal("law", back.DefaultDomain);
            Assert.True(back.IsModerated);
            Assert.Equal(new[] { "eng" }, back.Languages);
        }
    }
}
