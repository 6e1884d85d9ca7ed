/*
 * Disposable session returning the grammatical errors found in a text for a language.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.GCInterfaces
{
    public interface ISession : IDisposable
    {
        List<PlainTextGrammaticalError> CheckGrammar(string text, string language);
    }
}
