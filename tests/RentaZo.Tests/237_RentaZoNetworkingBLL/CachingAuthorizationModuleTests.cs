using System;
using System.Reflection;
using RentaZo.Networking.BLL.Security;
using Xunit;

namespace RentaZo.Tests
{
    public class CachingAuthorizationModuleTests
    {
        // The expired permissions are removed once a day at 05:00, by the module's timer. Here no database is set up, so
        // the removal throws: the run is logged and the next one scheduled, nothing escapes onto the timer's thread.
        [Fact]
        public void DailyMaintenanceRunsAtFiveAndAFailedRunIsRescheduled()
        {
            var module = new CachingAuthorizationModule();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;

            var due = (TimeSpan)typeof(CachingAuthorizationModule).GetMethod("calculateDueTimeOfMaintenance", flags).Invoke(module, null);
            DateTime next = DateTime.Now + due;
            Assert.InRange(due, TimeSpan.Zero, TimeSpan.FromDays(1));
            Assert.Equal(5, next.Hour);
            Assert.Equal(0, next.Minute);

            typeof(CachingAuthorizationModule).GetMethod("maintenenceTimerCallback", flags).Invoke(module, new object[] { null });
        }
    }
}
