/*
 * Gathers the option and preference files to back up as one sequence, each tagged with a
 * RentaZoOptionType. Sources are Preferences*.xml and four named files in the user data folder,
 * Opt-* and Pin-* files under ProgramData\Resources, and one fixed AutoCorrect file.
 */
namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using RentaZo.ClientBackup.Logic.Common.Models;
    using RentaZo.Controls;

    public class RentaZoOptionRegistry : IRentaZoOptionRegistry
    {
        public IEnumerable<RentaZoOption> GetAllRentaZoOptions() =>
            new[]
            {
                Directory.EnumerateFiles(PathHelper.UserDataDir, "Preferences*.xml")
                    .Select(f => new RentaZoOption(f, RentaZoOptionType.UserSettings)),
                Directory.EnumerateFiles(PathHelper.UserDataDir, "*")
                    .Where(f => new HashSet<string> { "QAAddinConfig.xml", "SAUserGridLayout.xml", "UserRibbonLayout.xml", "RegexLibrary.xml" }.Contains(Path.GetFileName(f)))
                    .Select(f => new RentaZoOption(f, RentaZoOptionType.UserSettings)),
                Directory.EnumerateFiles(Path.Combine(PathHelper.ProgramDataDir, "Resources"), "Opt-*.xml")
                    .Select(f => new RentaZoOption(f, RentaZoOptionType.DefaultResources)),
                Directory.EnumerateFiles(Path.Combine(PathHelper.ProgramDataDir, "Resources"), "Pin-*.xml")
                    .Select(f => new RentaZoOption(f, RentaZoOptionType.PinnedResources)),
                new[] { new RentaZoOption(Path.Combine(PathHelper.UserDataDir, "AutoCorrect", "CustomSmartQuote.xml"), RentaZoOptionType.AutoCorrectSettings) }
            }.SelectMany(x => x).Where(x => File.Exists(x.FilePath));
    }
}
