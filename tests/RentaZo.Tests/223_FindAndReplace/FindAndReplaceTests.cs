using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using FindAndReplace.Replacers;
using Xunit;

namespace RentaZo.Tests
{
    public class FindAndReplaceTests
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        // The config is written through the program's own config classes, as the program reads it.
        private string config(string type = "text")
        {
            var items = new[] { item(type, "colour", "color"), item("regex", "(\\w+)@(\\w+)", "$2 at $1") };
            var path = Path.Combine(dir, "far.xml");
            using (var writer = File.CreateText(path))
                new XmlSerializer(typeof(FindAndReplaceConfig)).Serialize(writer, new FindAndReplaceConfig { UseCases = new[] { new UseCaseConfig { Name = "uc", SearchItems = items } } });
            return path;
        }

        private static SearchItemConfig item(string type, string search, string replace) =>
            new SearchItemConfig { Type = type, SearchExpression = search, ReplaceExpression = replace };

        private string write(string name, string text)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text, new UTF8Encoding(true));
            return path;
        }

        private static (int, string) main(params string[] args)
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { return (FindAndReplace.Program.Main(args), output.ToString()); }
            finally { Console.SetOut(console); }
        }

        [Fact]
        public void SingleFileMode_AppliesItemsInOrderAndKeepsBom()
        {
            var input = write("in.txt", "colour@home");
            var output = Path.Combine(dir, "out.txt");
            Assert.Equal(0, main("/m", "uc", config(), input, output).Item1);
            var bytes = File.ReadAllBytes(output);
            Assert.Equal(new UTF8Encoding(true).GetPreamble(), bytes.Take(3));
            Assert.Equal("home at color", Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3));
        }

        [Theory]
        [InlineData("Unknown option: /x", "/x", "uc", "c")]
        [InlineData("missing InputFilePath", "/m", "uc", "c", "in")]
        [InlineData("Unknown encoding: nope", "/f", "uc", "c", "d", "nope")]
        [InlineData("Unrecognized argument: utf-8", "/m", "uc", "c", "in", "out", "/log:l.txt", "utf-8")]
        public void WrongArguments_PrintUsageAndReturnMinusOne(string error, params string[] args)
        {
            var (code, text) = main(args);
            Assert.Equal(-1, code);
            Assert.Contains(error, text);
            Assert.Contains("Usage:", text);
        }

        [Theory]
        [InlineData("text", "other", false)]
        [InlineData("text", "uc", true)]
        [InlineData("plain", "uc", false)]
        public void Failures_ReturnMinusOneAndLeaveOutputAlone(string type, string useCase, bool outputExists)
        {
            var input = write("in.txt", "colour");
            var output = Path.Combine(dir, "out.txt");
            if (outputExists)
                write("out.txt", "old");
            var (code, text) = main("/m", useCase, config(type), input, output);
            Assert.Equal(-1, code);
            Assert.DoesNotContain("Usage:", text);
            Assert.Equal(outputExists ? "old" : null, File.Exists(output) ? File.ReadAllText(output) : null);
        }

        [Fact]
        public void MalformedConfig_IsLoggedAsParseFailure()
        {
            var log = Path.Combine(dir, "far.log");
            Assert.Equal(-1, main("/m", "uc", write("far.xml", "<memoQFAndReplace><usecase"), write("in.txt", "colour"), Path.Combine(dir, "out.txt"), "/log:" + log).Item1);
            Assert.Contains("could not be parsed", File.ReadAllText(log));
        }
    }
}
