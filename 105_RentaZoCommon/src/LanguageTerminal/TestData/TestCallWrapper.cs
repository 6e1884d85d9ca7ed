/*
 * Wraps each test service call in a using block. Its constructor applies the configured failure,
 * then the configured delay, then takes a lock shared by all wrappers; Dispose releases that lock.
 * Throwing and waiting happen before the lock is taken, so a failed call holds no lock and a
 * delayed call does not block other calls.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Threading;

namespace RentaZo.Common.LanguageTerminal.TestData
{
    public class TestCallWrapper : IDisposable
    {
        public TestCallWrapper(TestCallParameters parameters, bool doLocking=true)
        {
            this.parameters = parameters ?? new TestCallParameters();
            this.throwExceptionOnDemand();
            this.doLocking = doLocking;
            this.waitOnDemand();
            // The lock is static, so calls that lock are serialized across every proxy and every
            // wrapper. Dispose must run on the same thread to release it.
            if (doLocking)
                Monitor.Enter(classSyncRoot);
        }

        void throwExceptionOnDemand()
        {
            if (this.parameters.IsServiceUnavailable)
                throw new WebException();

            if (this.parameters.CallException != null)
            {
                var doThrow = true;
                if (!string.IsNullOrEmpty(this.parameters.CallException.MethodToThrowIn))
                {
                    // Frame 3 is the caller of the factory's FactoryMethod, the service method
                    // such as create, so MethodToThrowIn names a proxy method.
                    var invoker = new StackFrame(3);
                    if (invoker.GetMethod().Name != this.parameters.CallException.MethodToThrowIn)
                        doThrow = false;
                }
                lock (this.parameters.CallException)
                {
                    // A ThrowCount of 0 means throw on every matching call; otherwise only the
                    // first ThrowCount matching calls throw. Locking the exception object keeps
                    // that count exact under concurrent calls.
                    if (this.parameters.CallException.ThrowCount != 0
                      && this.parameters.CallException.ThrownCount >= this.parameters.CallException.ThrowCount)
                        doThrow = false;
                    if (doThrow)
                    {
                        this.parameters.CallException.ThrownCount++;
                        throw this.parameters.CallException.ExceptionToThrow;
                    }
                }
            }
        }

        void waitOnDemand()
        {
            // A fixed wait in milliseconds takes precedence over random waiting, which sleeps up
            // to 4999 ms.
            if (this.parameters.WaitSpecified != 0)
            {
                System.Threading.Thread.Sleep(this.parameters.WaitSpecified);
                return;
            }

            if (this.parameters.DoRandomWaiting)
            {
                var random = new Random();
                System.Threading.Thread.Sleep(random.Next(5000));
            }
        }

        public void Dispose()
        {
            if (this.doLocking)
                Monitor.Exit(classSyncRoot);
        }

        private bool doLocking;
        private TestCallParameters parameters;
        private static object classSyncRoot = new object();
    }
}
