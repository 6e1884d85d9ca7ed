using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Envelope in which a command is sent to the engine, serialized with Newtonsoft.Json. The
    /// command's own "name" field tells the engine which command it is.
    /// </summary>
    public class Command<T>
    {
        [JsonProperty("cmd")]
        public T Cmd { get; private set; }

        public Command(T cmd)
        {
            Cmd = cmd;
        }
    }
}
