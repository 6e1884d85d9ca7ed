/*
 * Creates FakeCallWrappers that all share one FakeCallParameters instance, so throw counts and
 * settings carry across every wrapper it produces.
 */
namespace RentaZo.Common.LanguageTerminal.Simulation
{
	public class FakeCallWrapperFactory
	{
		private FakeCallParameters parameters;

		public FakeCallWrapperFactory()
		{
			this.parameters = new FakeCallParameters();
		}

		public FakeCallWrapperFactory(FakeCallParameters parameters)
		{
			this.parameters = parameters;
		}

		public FakeCallWrapper FactoryMethod(bool doLocking = true)
		{
			return new FakeCallWrapper(parameters, doLocking);
		}
	}
}
