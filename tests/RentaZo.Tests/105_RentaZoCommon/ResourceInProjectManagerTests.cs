using System;
using System.Reflection;
using RentaZo.Common.ResFx;
using Xunit;

namespace RentaZo.Tests
{
    public class ResourceInProjectManagerTests
    {
        // A manager that was never disposed is finalized quietly (an exception on the finalizer thread ends the program).
        [Fact]
        public void UndisposedManagerIsFinalizedWithoutError()
        {
            var manager = new Manager();
            try
            {
                typeof(ResourceInProjectManager<IncrementalChangeData<string>>)
                    .GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Invoke(manager, null);
            }
            finally
            {
                GC.SuppressFinalize(manager);
            }
        }

        class Manager : ResourceInProjectManager<IncrementalChangeData<string>>
        {
            public Manager() : base("rentaZo.Test") { }
            protected override void onAllResourcesClosed() { }
            protected override void onNewResourceAvailable(string objectId, IncrementalChangeData<string> data) { }
            protected override void onResourceNoLongerAvailable(string objectId, int index) { }
            protected override void onResourceDataUpdated(string objectId, int index, IncrementalChangeData<string> data) { }
        }
    }
}
