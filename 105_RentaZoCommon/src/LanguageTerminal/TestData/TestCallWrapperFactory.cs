/*
 * Creates call wrappers that share one parameters object, so changing its fields affects later
 * calls; null parameters make each wrapper use its defaults.
 */
namespace RentaZo.Common.LanguageTerminal.TestData
{
    public class TestCallWrapperFactory
    {
        public TestCallWrapperFactory()
        {
            this.parameters = new TestCallParameters();
        }


        public TestCallWrapperFactory(TestCallParameters parameters)
        {
            this.parameters = parameters;
        }

        public TestCallWrapper FactoryMethod(bool doLocking=true)
        {
            return new TestCallWrapper(this.parameters, doLocking);
        }

        private TestCallParameters parameters;
    }
}
