/*
 * Holds a translation system's identity, status and language pair for the plugin, built from an
 * API MTSystem by an explicit cast. The cast scans the metadata for a "status" key and copies the
 * title text and both languages' codes and names into new PluginLanguage pairs. NiceStatus then
 * turns the raw status code into a display label.
 */
using System;
using RentaZo.GarriVo.GarriVoAPI;

namespace RentaZo.GarriVo
{
    public class PluginSystem
    {
        public String ID { get; set; }
        public String Name { get; set; }
        public String Status { get; set; }
        public String NiceStatus
        {
            get
            {
                String stat;

                // Unknown codes pass through unchanged, as does null when no status entry was
                // found; for example "queuingtransl" shows as "Queuing".
                switch (this.Status)
                {
                    case "running":
                        stat = "Running";
                        break;
                    case "queuingtransl":
                        stat = "Queuing";
                        break;
                    case "notstarted":
                        stat = "Not Started";
                        break;
                    case "nottrained":
                        stat = "Not Trained";
                        break;
                    case "error":
                        stat = "Error";
                        break;
                    case "training":
                        stat = "Training";
                        break;
                    case "standby":
                        stat = "Standby";
                        break;
                    default:
                        stat = this.Status;
                        break;
                }

                return stat;
            }
        }

        public PluginLanguage SourceLanguage { get; set; }
        public PluginLanguage TargetLanguage { get; set; }

        public static explicit operator PluginSystem(MTSystem apiSystem)
        {
            String status = null;
            // Every entry is checked without stopping, so if the key appears more than once the
            // last value wins; with none, Status stays null.
            foreach (ObjectProperty prop in apiSystem.Metadata)
            {
                if (prop.Key == "status")
                {
                    status = prop.Value;
                }
            }

            // Reads nested language and title objects directly, so a null language or name throws
            // during the cast.
            String sourceCode = apiSystem.SourceLanguage.Code;
            String sourceName = apiSystem.SourceLanguage.Name.Text;
            String targetCode = apiSystem.TargetLanguage.Code;
            String targetName = apiSystem.TargetLanguage.Name.Text;

            return new PluginSystem()
            {
                ID = apiSystem.ID,
                Name = apiSystem.Title.Text,
                Status = status,
                SourceLanguage = new PluginLanguage(sourceCode, sourceName),
                TargetLanguage = new PluginLanguage(targetCode, targetName),
            };
        }
    }
}
