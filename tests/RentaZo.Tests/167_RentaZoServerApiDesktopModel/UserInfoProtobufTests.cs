using System;
using System.IO;
using System.Reflection;
using ProtoBuf.Meta;
using RentaZo.Networking.Common.Security;
using RentaZo.Security.AuthContract;
using Xunit;

namespace RentaZo.Tests
{
    public class UserInfoProtobufTests
    {
        // The client's protobuf model registers the user and group classes by their field names (167's registrars).
        [Fact]
        public void UserAndGroupTravelAsTheirBaseThroughTheRegisteredModel()
        {
            var model = RuntimeTypeModel.Create();
            var ext = typeof(RentaZo.Server.Api.Desktop.Model.ProtoBufExtensions);
            foreach (var name in new[] { "RegisterSid", "RegisterUserGroupBaseInfo", "Register_RentaZoNetworkingCommonSecurity_UserInfo", "Register_RentaZoNetworkingCommonSecurity_GroupInfo" })
                ext.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { model });

            var sid = new Sid(Guid.NewGuid());
            var user = (UserInfo)RoundTrip(model, new UserInfo { Sid = sid, UserName = "anna", PasswordHash = "h", Status = UserStatus.Disabled, Locked = true, Flags = 4 });
            Assert.Equal(sid, user.Sid);
            Assert.Equal("anna", user.UserName);
            Assert.Equal("h", user.PasswordHash);
            Assert.Equal(UserStatus.Disabled, user.Status);
            Assert.True(user.Locked);
            Assert.Equal(4, user.Flags);

            var pg = Guid.NewGuid();
            var group = (GroupInfo)RoundTrip(model, new GroupInfo(sid, "reviewers", "d") { ServerProjectGuid = pg, IsBuiltIn = true, IsSubVendor = true });
            Assert.Equal("reviewers", group.Name);
            Assert.Equal(pg, group.ServerProjectGuid);
            Assert.True(group.IsBuiltIn && group.IsSubVendor);
        }

        private static UserGroupBaseInfo RoundTrip(RuntimeTypeModel model, UserGroupBaseInfo sent)
        {
            var ms = new MemoryStream();
            model.Serialize(ms, sent);
            ms.Position = 0;
            return (UserGroupBaseInfo)model.Deserialize(ms, null, typeof(UserGroupBaseInfo));
        }
    }
}
