/*
 * Exports an in-memory sequence of TM entries to TMX through a supplied StreamWriter, adapting an
 * IEnumerator to the base class's IsEof, GetCurrent and MoveNext calls.
 */
using System.Collections.Generic;
using System.IO;
using RentaZo.Common.Job;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.Export
{
    public class TMXExporterFromAlignmentLinks : TMXExporterBase<INoGuiContext>
    {
        private readonly IEnumerable<TMEntry> entries;
        private readonly IEnumerator<TMEntry> enumerator;
        private bool eof;

        public TMXExporterFromAlignmentLinks(IEnumerable<TMEntry> entries, TMGlobalInfo info, StreamWriter filePath) : base(info, filePath)
        {
            this.entries = entries;
            this.enumerator = entries.GetEnumerator();
            // Primed here so IsEof is correct before the first GetCurrent; an empty sequence
            // starts at its end and yields an empty body.
            this.eof = !this.enumerator.MoveNext();
        }

        protected override bool IsEof()
        {
            return this.eof;
        }

        protected override TMEntry GetCurrent()
        {
            return this.enumerator.Current;
        }

        protected override void MoveNext()
        {
            this.eof = !this.enumerator.MoveNext();
        }
    }
}
