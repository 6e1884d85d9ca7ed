using System;
using System.IO;
using System.Linq;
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

        // A schema written without whitespace between tags: an annotation directly before the next child or the end tag of
        // a type, an element, an attribute and a group reference; and a named simple type.
        [Fact]
        public void CompactSchemaFile_IsReadWhole()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var xsd = Path.Combine(dir, "wml.xsd");
            const string A = "<xsd:annotation><xsd:documentation>d</xsd:documentation></xsd:annotation>";
            File.WriteAllText(xsd, "<xsd:schema xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:w='" + W + "' targetNamespace='" + W
                + "' elementFormDefault='qualified'><xsd:complexType name='CT_P'>" + A + "<xsd:sequence>" + A
                + "<xsd:element name='r' type='w:CT_R'>" + A + "</xsd:element><xsd:group ref='w:EG_G'>" + A + "</xsd:group>"
                + "<xsd:element name='v' type='w:ST_V'/></xsd:sequence><xsd:attribute name='a' type='xsd:string'>" + A + "</xsd:attribute>"
                + "</xsd:complexType><xsd:group name='EG_G'><xsd:sequence><xsd:element name='t' type='w:CT_R'/></xsd:sequence></xsd:group>"
                + "<xsd:simpleType name='ST_V'><xsd:restriction base='xsd:string'/></xsd:simpleType><xsd:complexType name='CT_R'>" + A
                + "</xsd:complexType><xsd:element name='p' type='w:CT_P'/></xsd:schema>");
            var cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            try
            {
                SchemataCreator.StartNew();
                SchemataCreator.Instance.ProcessFile(new FileInfo(xsd));
                SchemataCreator.Instance.SerializeSchemata();
            }
            finally { Environment.CurrentDirectory = cwd; SchemataCreator.StartNew(); }

            var schemata = Schemata.GetSchemata(Path.Combine(dir, "OpenXMLSchemata.bin"));
            Assert.Equal(W + ":CT_P", schemata.FindTypeNameForTag(W, "p", null, null).Result);
            Assert.Equal(W + ":CT_R", schemata.FindTypeNameForTag(W, "r", W, "CT_P").Result);
            Assert.Equal(W + ":CT_R", schemata.FindTypeNameForTag(W, "t", W, "CT_P").Result);
            Assert.Equal(W + ":ST_V", schemata.FindTypeNameForTag(W, "v", W, "CT_P").Result);
            Assert.False(schemata.ValidateTag(W, "ST_V", W, "r"));
            Assert.False(schemata.ValidateTag(W, "CT_R", W, "p"));
        }

        // The window, as the program opens it with no folder given (its Main in a process of its own, whose command line
        // holds no folder: Mono's csharp reading the driver from its input): Create on one folder, then on another; the
        // second file written holds the second folder's schemata only.
        [Fact]
        public void SecondCreate_WritesOnlyItsOwnFolder()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            const string X = "urn:second";
            foreach (var (folder, ns, name) in new[] { ("first", W, "p"), ("second", X, "q") })
                File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(dir, folder)).FullName, "s.xsd"),
                    "<xsd:schema xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:t='" + ns + "' targetNamespace='" + ns
                    + "' elementFormDefault='qualified'><xsd:complexType name='CT'/><xsd:element name='" + name + "' type='t:CT'/></xsd:schema>");
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RentaZo.DocConverters.OpenXML.SchemataCreator.exe");
            var start = new System.Diagnostics.ProcessStartInfo("csharp") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            using (var driver = System.Diagnostics.Process.Start(start))
            {
                driver.StandardInput.Write("LoadAssembly(\"System.Windows.Forms\");\nusing System.Linq; using System.Windows.Forms;\n"
                    + "var folders = new[] { \"first\", \"second\" }; int next = 0;\n"
                    + "Application.Idle += (s, e) => { var w = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible); if (w == null) return; "
                    + "if (next == folders.Length) { w.Close(); return; } w.Controls.OfType<TextBox>().Single().Text = folders[next++]; w.Controls.OfType<Button>().Single().PerformClick(); };\n"
                    + "AppDomain.CurrentDomain.ExecuteAssembly(\"" + exe + "\");\n");
                driver.StandardInput.Close();
                var output = driver.StandardOutput.ReadToEnd();
                Assert.True(driver.WaitForExit(60000), output);
                Assert.Equal(2, output.Split('\n').Count(l => l.StartsWith("Written: ")));
            }

            var schemata = Schemata.GetSchemata(Path.Combine(dir, "OpenXMLSchemata.bin"));
            Assert.Equal(X + ":CT", schemata.FindTypeNameForTag(X, "q", null, null).Result);
            Assert.Null(schemata.FindTypeNameForTag(W, "p", null, null).Result);
        }
    }
}
