using System;
using RentaZo.Common.LanguageTerminal.Client;

namespace RentaZo.Common.LanguageTerminal.TestData
{
    /// <summary>
    /// Describes an exception that should be thrown by a test call wrapper.
    /// </summary>
    public class TestCallException
    {
        #region Public members

        /// <summary>
        /// Plain data: each field stays null or zero until set.
        /// </summary>
        public Exception ExceptionToThrow;
        public string MethodToThrowIn;
        public int ThrowCount;
        public int ThrownCount;

        #endregion
    }
}
