namespace EvraDor
{
    /// <summary>
    /// An engine as the service's JSON names its fields; EngineModel.FromJsonEngine copies it.
    /// </summary>
    public class Engine
    {
        public int id { get; set; }
        public string uuid { get; set; }
        public int group_id { get; set; }
        public string name { get; set; }
        public string source_language { get; set; }
        public string target_language { get; set; }
    }
}
