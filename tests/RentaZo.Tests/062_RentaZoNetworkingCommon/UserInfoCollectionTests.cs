using System;
using RentaZo.Networking.Common.Security;
using Xunit;

namespace RentaZo.Tests
{
    public class UserInfoCollectionTests
    {
        [Fact]
        public void LooksUpByExactNameAndRemovesBySidAndPredicate()
        {
            var a = new Sid(Guid.NewGuid());
            var users = new UserInfoCollection();
            users.Add(new UserInfo { Sid = a, UserName = "anna" });
            users.Add(new UserInfo { Sid = new Sid(Guid.NewGuid()), UserName = "bob" });
            users.Add(new UserInfo { Sid = new Sid(Guid.NewGuid()), UserName = "bea" });

            Assert.Null(users["Anna"]);
            Assert.Same(users[0], users["anna"]);
            Assert.True(users.Contains(a));

            users.Remove(u => u.UserName.StartsWith("b"));   // adjacent matches: none may be skipped
            Assert.Equal(new[] { a }, users.GetSidList());

            users.RemoveBySID(a);
            Assert.Empty(users);
        }
    }
}
