/*
 * Base for attributers that route an email tree to an HTML or a plain-text visitor by its runtime
 * type. Configuration must be set before VisitEmailTree is called, and any other tree type throws.
 * A subclass overrides only the visitors it supports, and the default visitors throw
 * NotImplementedException.
 */
using System;

namespace RentaZo.DocConverters.MSG
{
    // IDomTreeAttributer is declared in Attributes.cs (same members).

    internal abstract class DomTreeAttributerBase : IDomTreeAttributer
    {
        public MSGConfiguration Configuration { get; set; }

        public void VisitEmailTree(IEmailDomTree tree)
        {
            if (this.Configuration == null) { throw new InvalidOperationException("The configuration is null!"); }

            if (tree is HtmlDomTree) { this.VisitHtmlDomTree(tree as HtmlDomTree); }
            else if (tree is PlainTextDomTree) { this.VisitPlainTextDomTree(tree as PlainTextDomTree); }
            else { throw new NotImplementedException("Unknown tree type!"); }
        }

        protected virtual void VisitHtmlDomTree(HtmlDomTree htmlTree)
        {
            throw new NotImplementedException();
        }

        protected virtual void VisitPlainTextDomTree(PlainTextDomTree plainTextTree)
        {
            throw new NotImplementedException();
        }
    }
}
