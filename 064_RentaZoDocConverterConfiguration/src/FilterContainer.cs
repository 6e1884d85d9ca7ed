/*
 * Pairs a display name with a document converter and numbers each instance. ToString yields the
 * name so list controls show it, and FilterName reads through to the converter.
 */
using System;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;

namespace RentaZo.DocConverterConfiguration
{
    public class FilterContainer
    {
        public int ID { get; private set; }
        private static int counter = 0;

        public FilterContainer(string name, IDocumentConverter converter)
        {
            Name = name;
            Converter = converter;

            // The shared counter gives IDs starting at 0, rising by one per construction.
            ID = counter++;
        }

        public string Name { get; private set; }

        public IDocumentConverter Converter { get; private set; }

        public string FilterName
        {
            get { return Converter.FilterName; }
        }
        public override string ToString()
        {
            return Name;
        }
    }
}
