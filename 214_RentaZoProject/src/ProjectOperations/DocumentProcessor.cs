/*
 * Provides abstract bases for document processing. A factory builds a processor from a document
 * accessor and a source language code. The processor keeps that accessor for derived classes,
 * which supply batch lookup, segment processing and segment skipping.
 */
using System;
using System.Collections.Generic;
using RentaZo.Translation;

namespace RentaZo.Project.ProjectOperations
{
    abstract class DocumentProcessorFactory<TResult> : IDocumentProcessorFactory<TResult>
    {
        public abstract IDocumentProcessor<TResult> Create(IDocumentAccessor documentAccessor, String sourceLangCode);
    }


    public abstract class DocumentProcessor<TResult> : IDocumentProcessor<TResult>
    {
        /// <summary>
        /// Set once in the constructor and shared with derived classes.
        /// </summary>
        protected readonly IDocumentAccessor documentAccessor;

        public DocumentProcessor(IDocumentAccessor documentAccessor)
        {
            this.documentAccessor = documentAccessor;
        }

        public abstract void BeginBatchLookup();
        public abstract void EndBatchLookup();
        public abstract TResult ProcessSegments(IReadOnlyList<IScopeItem> scopeItem);
        public abstract bool SkipSegment(IScopeItem scopeItem);
    }
}
