// Written from its callers (CompositeConverter, 043's CompositeConfigurationControl, 064's composite filter setting form,
// 082's examination after configuration through ICompositeConfig) and the chained filter's configuration beside it (065);
// no part held it. A composite setting is the top-level filter's configuration with the configurations of the filters of
// the objects embedded in its files, by filter path (top-level filter name, embedded filter name).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.CompositeConverter
{
    /// <summary>
    /// One filter of a composite setting: its converter name, its configuration and the filters of the objects embedded in
    /// its files.
    /// </summary>
    [Serializable]
    public class CompositeElement
    {
        public string ConverterName { get; private set; }

        public DocumentConverterConfigurationBase Configuration { get; private set; }

        public List<CompositeElement> ImportedObjects { get; } = new List<CompositeElement>();

        public CompositeElement(string converterName, DocumentConverterConfigurationBase configuration)
        {
            ConverterName = converterName;
            Configuration = configuration;
        }

        /// <summary>The settings edited for this filter (the settings UI hands them back).</summary>
        public void UpdateConfiguration(DocumentConverterConfigurationBase configuration)
        {
            if (configuration != null)
            {
                Configuration = configuration;
            }
        }

        internal CompositeElement DeepCopy()
        {
            var copy = new CompositeElement(ConverterName, Configuration?.Clone());
            copy.ImportedObjects.AddRange(ImportedObjects.Select(e => e.DeepCopy()));
            return copy;
        }
    }

    [Serializable]
    public class CompositeConfiguration : ParagraphBasedConverterConfigBase, ICompositeConfig
    {
        private const string Val_FilterName = "Composite filter";
        private const string Att_Version = "version";
        private const string Tag_Configuration = "RentaZoFilterConfiguration";
        private const string Tag_Element = "CompositeFilterConfigurationElement";
        private const string Tag_ImportedObjects = "ImportedObjects";

        public CompositeConfiguration()
            : base(true, true, true)
        {
        }

        /// <summary>The top-level filter, null until one is added.</summary>
        public CompositeElement FirstCompositeElement { get; private set; }

        public string TopLevelConverterName => FirstCompositeElement?.ConverterName;

        public DocumentConverterConfigurationBase TopLevelConfiguration => FirstCompositeElement?.Configuration;

        public override ChainingInformation ChainingInformation => new ChainingInformation(false, false, false, false, false, false, false);

        public void AddTopLevelElement(DocumentConverterConfigurationBase topConfiguration)
        {
            FirstCompositeElement = new CompositeElement(topConfiguration.ConverterName, topConfiguration);
        }

        /// <summary>
        /// The path names the filters from the top level down to the added one (as the setting form and the examination's
        /// lookup give it: top-level filter name, embedded filter name); the configuration goes under the filter before the
        /// last name, replacing one of the same filter there.
        /// </summary>
        public void AddLowerLevelElement(List<string> converterNamePath, DocumentConverterConfigurationBase configuration)
        {
            CompositeElement parent = converterNamePath.Count < 2 ? null : Find(converterNamePath.Take(converterNamePath.Count - 1).ToArray());
            if (parent == null)
            {
                throw new ArgumentException("The filter path is not in the composite configuration.", nameof(converterNamePath));
            }
            string name = converterNamePath[converterNamePath.Count - 1];
            parent.ImportedObjects.RemoveAll(e => e.ConverterName == name);
            parent.ImportedObjects.Add(new CompositeElement(name, configuration));
        }

        /// <summary>Null when no filter of the setting stands at the path.</summary>
        public DocumentConverterConfigurationBase GetConfigurationForFilterPath(string[] filterPath)
        {
            return Find(filterPath)?.Configuration;
        }

        private CompositeElement Find(string[] filterPath)
        {
            if (FirstCompositeElement == null || filterPath.Length == 0 || filterPath[0] != FirstCompositeElement.ConverterName)
            {
                return null;
            }
            CompositeElement element = FirstCompositeElement;
            for (int i = 1; i < filterPath.Length && element != null; i++)
            {
                element = element.ImportedObjects.FirstOrDefault(e => e.ConverterName == filterPath[i]);
            }
            return element;
        }

        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            var composite = config as CompositeConfiguration;
            if (composite == null)
            {
                throw new InvalidDataException("Filter configuration resource data file does not match filter.");
            }
            if (ReferenceEquals(composite, this))
            {
                return;
            }
            baseCopyData(composite);
            FirstCompositeElement = composite.FirstCompositeElement?.DeepCopy();
        }

        public override void LoadDataContent(Stream stream)
        {
            FirstCompositeElement = null;
            using (var reader = new XmlTextReader(stream) { WhitespaceHandling = WhitespaceHandling.Significant, XmlResolver = null })
            {
                if (!reader.ReadToFollowing(Tag_Configuration) || reader.GetAttribute("filtername") != Val_FilterName || reader.GetAttribute(Att_Version) != "V1")
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
                // Elements in document order: each one's imported objects follow it inside its ImportedObjects element.
                var parents = new Stack<CompositeElement>();
                CompositeElement last = null;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == Tag_ImportedObjects && !reader.IsEmptyElement)
                    {
                        parents.Push(last);
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == Tag_ImportedObjects)
                    {
                        parents.Pop();
                    }
                    else if (reader.NodeType == XmlNodeType.Element && reader.Name == Tag_Element)
                    {
                        DocumentConverterConfigurationBase config = InnerConfigHandler.LoadInnerConfig(reader, Tag_Element);
                        last = new CompositeElement(config.ConverterName, config);
                        if (parents.Count == 0)
                        {
                            FirstCompositeElement = last;
                        }
                        else
                        {
                            parents.Peek().ImportedObjects.Add(last);
                        }
                    }
                }
            }
        }

        public override void SaveDataContent(Stream stream)
        {
            using (var nonClosingStream = new NonClosingStream(stream))
            using (var writer = new XmlTextWriter(nonClosingStream, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartElement(Tag_Configuration);
                writer.WriteAttributeString("filtername", Val_FilterName);
                writer.WriteAttributeString(Att_Version, "V1");
                if (FirstCompositeElement != null)
                {
                    SaveElement(writer, FirstCompositeElement);
                }
                writer.WriteFullEndElement();
                writer.Flush();
            }
        }

        private static void SaveElement(XmlTextWriter writer, CompositeElement element)
        {
            InnerConfigHandler.SaveInnerConfig(writer, Tag_Element, element.Configuration);
            writer.WriteStartElement(Tag_ImportedObjects);
            foreach (CompositeElement imported in element.ImportedObjects)
            {
                SaveElement(writer, imported);
            }
            writer.WriteFullEndElement();
        }
    }
}
