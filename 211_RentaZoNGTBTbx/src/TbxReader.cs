using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Threading;
using System.Xml;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Tbx.Internal;

namespace RentaZo.NGTB.Tbx
{
    /// <summary>
    /// Reads a TBX (+ an optional .xcs): ReadHeader first, then ReadEntries. Findings land in
    /// <see cref="Warnings"/>.
    /// </summary>
    public sealed class TbxReader : IDisposable
    {
        private readonly XmlReader _reader;
        private readonly Stream? _xcs;
        private readonly TbxOptions _options;
        private ParserBase? _parser;

        public TbxReader(Stream tbx, Stream? xcs, TbxOptions? options = null)
        {
            if (tbx == null) throw new ArgumentNullException(nameof(tbx));
            _xcs = xcs;
            _options = options ?? new TbxOptions();
            _reader = XmlReader.Create(tbx, new XmlReaderSettings
            {
                IgnoreWhitespace = true,
                IgnoreComments = true,
                IgnoreProcessingInstructions = true,
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null,
                CloseInput = false,
            });
        }

        public IReadOnlyList<TbxWarning> Warnings => _parser != null ? _parser.Warnings : (IReadOnlyList<TbxWarning>)Array.Empty<TbxWarning>();

        /// <summary>
        /// The dialect comes from the root element; languages and definitions from the .xcs, else
        /// from <see cref="TbxOptions.KnownSchema"/>. A v2 document with neither throws
        /// <see cref="TbxSchemaException"/>; v3 needs no schema entry.
        /// </summary>
        public TbxSchema ReadHeader()
        {
            if (_parser != null) throw new InvalidOperationException("ReadHeader was already called.");
            var dialect = DialectDetector.Detect(_reader, _options.DialectHint).Dialect;
            TbxSchema schema;
            if (_xcs != null)
            {
                var (langs, defs) = XcsReader.Read(_xcs);
                schema = new TbxSchema(langs, defs, dialect);
            }
            else if (_options.KnownSchema != null)
            {
                schema = _options.KnownSchema with { Dialect = dialect };
            }
            else if (dialect == TbxDialect.V2)
            {
                throw new TbxSchemaException("The TBX names no schema (.xcs) and none was given.");
            }
            else
            {
                schema = new TbxSchema(ImmutableArray<string>.Empty, ImmutableArray<MetaDefinition>.Empty, dialect);
            }
            _parser = new ParserV3(_reader, _options, schema);
            return schema;
        }

        public IEnumerable<Entry> ReadEntries(CancellationToken cancellationToken = default)
        {
            if (_parser == null) ReadHeader();
            return _parser!.ReadEntries(cancellationToken);
        }

        public void Dispose() => _reader.Dispose();
    }

    /// <summary>Thrown when a TBX's schema can't be had (see <see cref="TbxOptions.KnownSchema"/>).</summary>
    public sealed class TbxSchemaException : Exception
    {
        public TbxSchemaException(string message) : base(message) { }
    }
}
