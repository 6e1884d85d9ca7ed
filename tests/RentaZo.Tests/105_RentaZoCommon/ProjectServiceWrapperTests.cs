using System;
using System.Collections.Generic;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy;
using Xunit;
using V3 = RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;

namespace RentaZo.Tests
{
	public class ProjectServiceWrapperTests
	{
		// Stands in for the service client: a call after Dispose fails as a closed channel would.
		private class CountingProxy : IProjectServiceProxy
		{
			public int Disposals;
			public readonly List<string> Names = new List<string>();

			public void Dispose() { Disposals++; }

			public void renameProject(string projectUUID, string newName)
			{
				if (Disposals > 0) throw new ObjectDisposedException(nameof(CountingProxy));
				Names.Add(newName);
			}

			public string getAuthenticatedProjectLink(V3.projectLinkType projectLinkType, string projectUUID) { throw new NotSupportedException(); }
			public string create(V3.projectCreateInfo project) { throw new NotSupportedException(); }
			public V3.quote calculateQuote(string projectUUID) { throw new NotSupportedException(); }
			public bool projectNameExists(string name) { throw new NotSupportedException(); }
			public void setPricing(string projectUUID, string pricingStrategyUUID, V3.flatFee flatFee) { throw new NotSupportedException(); }
			public void delete(string projectUUID) { throw new NotSupportedException(); }
			public void uploadDocument(string projectUUID, string csFileUUID, V3.projectDocumentType type) { throw new NotSupportedException(); }
			public V3.projectStatus getProjectStatus(string projectUUID) { throw new NotSupportedException(); }
			public void setActivity(string projectUUID, V3.projectActivity activity) { throw new NotSupportedException(); }
			public void update(string projectUUID, V3.projectUpdateInfo project) { throw new NotSupportedException(); }
			public void disconnect(string projectUUID) { throw new NotSupportedException(); }
		}

		// Builds its proxies as the real factory does, sharing one inside a construction transaction.
		private class SharedProxyFactory : TransactionalProxy<CountingProxy>, IProjectServiceProxyFactory
		{
			public readonly CountingProxy Shared = new CountingProxy();

			public IProjectServiceProxy FactoryMethod(CasSessionType sessionType)
			{
				if (this.UseSingleProxyInstance)
				{
					if (this.proxy == null)
						this.proxy = this.Shared;
					return this.proxy;
				}
				return new CountingProxy();
			}
		}

		[Fact]
		public void CallsInOneConstructionTransactionShareOneProxyThatTheTransactionDisposes()
		{
			var factory = new SharedProxyFactory();
			IProjectServiceProxyFactory before = ProxyFactoryProvider.ProjectService;
			ProxyFactoryProvider.ProjectService = factory;
			try
			{
				using (new ProxyConstructionTransaction(factory))
				{
					ProjectServiceWrapper.Rename(Guid.NewGuid(), "first");
					ProjectServiceWrapper.Rename(Guid.NewGuid(), "second");
					Assert.Equal(0, factory.Shared.Disposals);
				}
				Assert.Equal(new[] { "first", "second" }, factory.Shared.Names);
				Assert.Equal(1, factory.Shared.Disposals);
			}
			finally
			{
				ProxyFactoryProvider.ProjectService = before;
			}
		}
	}
}
