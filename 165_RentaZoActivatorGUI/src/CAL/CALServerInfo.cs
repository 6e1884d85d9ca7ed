namespace RentaZo.ActivatorGUI
{
    /// <summary>
    /// The licence server (CAL) a client is configured for: its address, and whether it is a standalone CAL server.
    /// </summary>
    public class CALServerInfo
    {
        public CALServerInfo(string url, bool standaloneCALServer)
        {
            Url = url;
            StandaloneCALServer = standaloneCALServer;
        }

        public string Url { get; }

        public bool StandaloneCALServer { get; }
    }
}
