using System;
using System.IO;
using RentaZo.DocConverters.OpenXML.SchemataCreator;
using Xunit;

namespace RentaZo.Tests
{
    public class SchemataCreatorTests
    {
        private const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        // A schema file is read, OpenXMLSchemata.bin is written to the working folder, and the loader
        // finds the types of a root element and of a child in it.
        [Fact]
        public void SchemaFile_IsWrittenAndLoadedBack()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var xsd = Path.Combine(dir, "wml.xsd");
            File.WriteAllText(xsd, "<xsd:schema xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:w='" + W + "' targetNamespace='" + W
                + "' elementFormDefault='qualified'><xsd:complexType name='CT_P'><xsd:sequence><xsd:element name='r' type='w:CT_R'/>"
                + "</xsd:sequence></xsd:complexType><xsd:complexType name='CT_R'/><xsd:element name='p' type='w:CT_P'/></xsd:schema>");
            var cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            try
            {
                SchemataCreator.Instance.ProcessFile(new FileInfo(xsd));
                SchemataCreator.Instance.SerializeSchemata();
            }
            finally { Environment.CurrentDirectory = cwd; }

            var schemata = Schemata.GetSchemata(Path.Combine(dir, "OpenXMLSchemata.bin"));
            Assert.Equal(W + ":CT_P", schemata.FindTypeNameForTag(W, "p", null, null).Result);
            Assert.Equal(W + ":CT_R", schemata.FindTypeNameForTag(W, "r", W, "CT_P").Result);
            Assert.True(schemata.ValidateTag(W, "CT_P", W, "r"));
            Assert.False(schemata.ValidateTag(W, "CT_P", W, "p"));
        }
    }
}
