using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// First command sent to the engine: where memories live, where and how much it logs ("E",
    /// "W", "I" or "D"), and the custom configuration. A temp-TM-only engine has no memory folder.
    /// </summary>
    public class InitCommand
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("tmsLocation")]
        public string TMsLocation { get; private set; }
        [JsonProperty("logDirectory")]
        public string LogDirectory { get; private set; }
        [JsonProperty("logLevel")]
        public string LogLevel { get; private set; }
        [JsonProperty("tempTMOnly")]
        public bool TempTMOnly { get; private set; }
        [JsonProperty("config")]
        public NGTMCustomConfig Config { get; private set; }

        public InitCommand(string tmsLocation, string logDirectory, string logLevel, bool simplifiedSpectreProcessing, string ngtmIndexBehaviour)
        {
            CommandName = "Init";
            TMsLocation = tmsLocation;
            LogDirectory = logDirectory;
            LogLevel = logLevel;
            Config = new NGTMCustomConfig(simplifiedSpectreProcessing, ngtmIndexBehaviour);
        }

        public static InitCommand CreateTempTMOnly(string logDirectory, string logLevel, bool simplifiedSpectreProcessing, string ngtmIndexBehaviour)
        {
            return new InitCommand(null, logDirectory, logLevel, simplifiedSpectreProcessing, ngtmIndexBehaviour) { TempTMOnly = true };
        }
    }
}
