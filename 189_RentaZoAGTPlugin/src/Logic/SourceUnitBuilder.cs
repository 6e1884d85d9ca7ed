/*
 * Assembles the unit sent for translation from a bundle. The source segment is serialized into
 * Text. Segment context of the translation-pair kind becomes example pairs, and terminology or
 * forbidden-term plain-text context becomes glossary entries. One serializer from the injected
 * factory handles the source and every pair, so all texts share one format.
 */
using RentaZo.AGTPlugin.ApiEntities;
using RentaZo.AGTPlugin.Logic.Serializers;
using RentaZo.MTInterfaces;
using System;

namespace RentaZo.AGTPlugin.Logic
{
    internal class SourceUnitBuilder : ISourceUnitBuilder
    {
        private readonly ISegmentSerializerFactory segmentSerializerFactory;

        public SourceUnitBuilder(ISegmentSerializerFactory segmentSerializerFactory)
        {
            this.segmentSerializerFactory = segmentSerializerFactory;
        }

        public SourceUnit Build(TranslationBundle bundle)
        {
            // The same serializer is reused for every Serialize call. Both serializers here reset
            // their fields at the start of Serialize, so earlier output does not carry over into
            // later text.
            var serializer = segmentSerializerFactory.CreateSegmentSerializer();
            var sourceUnit = new SourceUnit { Text = serializer.Serialize(bundle.Source) };

            AddSegmentContext(sourceUnit, bundle, serializer);
            AddPlainTextContext(sourceUnit, bundle);

            return sourceUnit;
        }

        private static void AddPlainTextContext(SourceUnit sourceUnit, TranslationBundle bundle)
        {
            // A bundle without plain-text context adds nothing to the glossary. Context kinds
            // other than the two term kinds are ignored.
            if (bundle.PlainTextContext == null)
            {
                return;
            }

            foreach (var context in bundle.PlainTextContext)
            {
                var kinds = new[] { ContextKinds.Terminology, ContextKinds.ForbiddenTerm };
                if (Array.Exists(kinds, k => k == context.Kind))
                {
                    AddTerminology(sourceUnit, context);
                }
            }
        }

        private static void AddTerminology(SourceUnit sourceUnit, PlainTextContextItem context)
        {
            // Terms are trimmed before the emptiness check, so a term made only of whitespace
            // causes the entry to be dropped.
            var sourceTerm = context.Text1.Trim();
            var targetTerm = context.Text2.Trim();

            if (sourceTerm == "" || targetTerm == "")
            {
                return;
            }

            // Forbidden-term context sets TargetIsForbidden to true. Terminology context sets it
            // to false.
            sourceUnit.Glossary.Add(new GlossaryItem { 
                SourceTerm = sourceTerm, 
                TargetTerm = targetTerm, 
                TargetIsForbidden = context.Kind == ContextKinds.ForbiddenTerm 
            });
        }

        private void AddSegmentContext(SourceUnit sourceUnit, TranslationBundle bundle, ISegmentSerializer serializer)
        {
            if (bundle.SegmentContext == null)
            {
                return;
            }

            foreach (var context in bundle.SegmentContext)
            {
                if (context.Kind == ContextKinds.TranslationPair)
                {
                    AddTranslationPairs(sourceUnit, context, serializer);
                }
            }
        }

        private void AddTranslationPairs(SourceUnit sourceUnit, SegmentContextItem context, ISegmentSerializer serializer)
        {
            // A pair is kept only if both sides serialize to non-empty text. With the plain-text
            // serializer, a segment holding only tags trims to an empty string and is dropped.
            // With the XML chunk serializer, an mq:ph marker still produces text, so that pair is
            // kept.
            var sourceText = serializer.Serialize(context.SourceSegment);
            var targetText = serializer.Serialize(context.TargetSegment);

            if (sourceText == "" || targetText == "")
            {
                return;
            }

            sourceUnit.TranslationPairs.Add(new TranslationPair { SourceText = sourceText, TargetText = targetText });
        }
    }
}
