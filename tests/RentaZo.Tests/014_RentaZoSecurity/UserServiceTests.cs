using System.Security.Claims;
using System.Threading.Tasks;
using RentaZo.Security.MQWebNextClient;
using Xunit;

namespace RentaZo.Tests
{
    public class UserServiceTests
    {
        // The request's user is set once: a second SetCurrentUser in the same flow leaves the first user in place, and
        // only OverwriteCurrentUser replaces it.
        [Fact]
        public void SecondSetCurrentUserKeepsTheFirstUser() => Task.Run(() =>
        {
            var users = new UserService();
            var anna = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "anna") }, "test"));
            var bob = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "bob") }, "test"));
            users.SetCurrentUser(anna);
            users.SetCurrentUser(bob);
            Assert.Same(anna, users.GetCurrentUser());
            users.OverwriteCurrentUser(bob);
            Assert.Same(bob, users.GetCurrentUser());
        }).GetAwaiter().GetResult();
    }
}
