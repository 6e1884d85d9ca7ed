using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using RentaZo.Common;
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

        // Both exceptions reach the client through binary serialization; their details must too.
        [Fact]
        public void SecurityExceptionsKeepTheirDetailsAcrossBinarySerialization()
        {
            T RoundTrip<T>(T sent)
            {
                var ms = new MemoryStream();
                new BinaryFormatter().Serialize(ms, sent);
                ms.Position = 0;
                return (T)new BinaryFormatter().Deserialize(ms);
            }

            var reset = RoundTrip(new PasswordResetException("anna", PasswordResetErrorType.UserNotFound));
            Assert.Equal(PasswordResetErrorType.UserNotFound, Assert.Single(reset.ErrorsByUsername, kv => kv.Key == "anna").Value);

            var assigned = RoundTrip(new UserHaveActiveAssignmentException(UserHaveActiveAssignmentException.ExceptionEffect.UserCannotGainICRMembership,
                new[] { "anna", "bob" }, ExceptionMessageSources.ManualDialogTexts, "Security.UserHasActiveAssignments"));
            Assert.Equal(UserHaveActiveAssignmentException.ExceptionEffect.UserCannotGainICRMembership, assigned.Effect);
            Assert.Equal(new[] { "anna", "bob" }, assigned.UserNamesWithActiveAssignments);
        }
    }
}
