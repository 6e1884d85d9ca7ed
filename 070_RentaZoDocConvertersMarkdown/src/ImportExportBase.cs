/*
 * Holds the Markdig pipeline configuration shared by subclasses that walk a parsed Markdown tree,
 * and sends each node to one of five abstract ProcessChildren overloads by its kind. A subclass
 * parses with Pipeline and passes the root to ProcessMarkdownObject. Its overloads decide whether
 * to go deeper by calling ProcessMarkdownObject again on child nodes.
 */
using Markdig;
using Markdig.Extensions.AutoIdentifiers;
using Markdig.Extensions.CustomContainers;
using Markdig.Extensions.Emoji;
using Markdig.Extensions.Mathematics;
using Markdig.Extensions.TaskLists;
using Markdig.Extensions.Diagrams;
using Markdig.Extensions.Tables;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.Markdown
{
    internal abstract class ImportExportBase
    {
        /// <summary>
        /// Trivia tracking keeps whitespace and similar source detail in the syntax tree, and this
        /// one builder is reused by every read of Pipeline.
        /// </summary>
        private readonly MarkdownPipelineBuilder markdownPipelineBuilder =
            new MarkdownPipelineBuilder()
                .UseAutoIdentifiers(AutoIdentifierOptions.AllowOnlyAscii)
                .UseAdvancedExtensions()
                .UseYamlFrontMatter()
                .UseEmojiAndSmiley(enableSmileys: true)
                .EnableTrackTrivia();

        /// <summary>
        /// Every read builds a new pipeline. The custom container extension is removed on the first
        /// read, so later reads find it already gone and just build.
        /// </summary>
        protected MarkdownPipeline Pipeline {
            get
            {
                var customContainerExtension = this.markdownPipelineBuilder.Extensions.Find<CustomContainerExtension>();

                // we don't need to parse markdig-custom containers, it only slows down the parser.
                if (customContainerExtension != null)
                {
                    this.markdownPipelineBuilder.Extensions.Remove(customContainerExtension);
                }

                return this.markdownPipelineBuilder.Build();
            }
        }

        protected void ProcessMarkdownObject(MarkdownObject obj)
        {
            if (obj == null)
            {
                return;
            }

            // Order matters here: ContainerInline and LeafInline both derive from Inline, so they
            // are tested first and the final Inline case only catches inline kinds outside both. A
            // null node calls no overload.
            if (obj is ContainerInline containerInline)
            {
                this.ProcessChildren(containerInline);
                return;
            }

            if (obj is LeafInline leafInline)
            {
                this.ProcessChildren(leafInline);
                return;
            }

            if (obj is ContainerBlock containerBlock)
            {
                this.ProcessChildren(containerBlock);
                return;
            }

            if (obj is LeafBlock leafBlock)
            {
                this.ProcessChildren(leafBlock);
                return;
            }

            if (obj is Inline inline)
            {
                this.ProcessChildren(inline);
            }
        }

        protected abstract void ProcessChildren(ContainerInline containerInline);

        protected abstract void ProcessChildren(LeafInline leafInline);

        protected abstract void ProcessChildren(ContainerBlock containerBlock);

        protected abstract void ProcessChildren(LeafBlock leafBlock);

        protected abstract void ProcessChildren(Inline inline);
    }
}
