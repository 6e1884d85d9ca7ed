// Writes the sample config (use case "sample": "colour" -> "color") through the program's own
// config classes; run with Mono's csharp, see README.md.
using System.IO;
using System.Xml.Serialization;
using FindAndReplace.Replacers;

var item = new SearchItemConfig { Type = "text", SearchExpression = "colour", ReplaceExpression = "color" };
var config = new FindAndReplaceConfig { UseCases = new[] { new UseCaseConfig { Name = "sample", SearchItems = new[] { item } } } };
using (var writer = File.CreateText(System.Environment.GetEnvironmentVariable("FAR_CONFIG") ?? "FindAndReplace.xml"))
    new XmlSerializer(typeof(FindAndReplaceConfig)).Serialize(writer, config);
