using Newtonsoft.Json;

namespace NGTM.Model
{
    /// <summary>
    /// An inline or structural tag of an engine segment: its text (name and attributes) and kind.
    /// </summary>
    public class Tag
    {
        /// <summary>The character that stands for a tag in segment text.</summary>
        public const char Placeholder = '\uFFFC';

        [JsonProperty("text")]
        public string Text { get; private set; }
        [JsonProperty("type")]
        public TagType Type { get; private set; }

        public Tag(string text, TagType type)
        {
            Text = text;
            Type = type;
        }

        public enum TagType
        {
            None,
            Structural,
            Start,
            End,
            Placeholder
        }
    }
}
