// Stand-in for the content connector service's start: hosts the management service on the
// address the client's configuration calls (its IMgtService endpoint, on 127.0.0.1) until Enter
// is pressed or the process is ended.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Xml.Linq;

[assembly: AssemblyVersion("2.0.54.0")]

namespace CPService
{
    public static class Program
    {
        /// <summary>
        /// The argument names the client's configuration file; without one, the client's beside the stand-in.
        /// </summary>
        public static void Main(string[] args)
        {
            string clientConfig = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RentaZo.CP.Client.exe.config");
            using (ServiceHost host = Start(MgtAddress(clientConfig)))
            {
                Console.WriteLine("Content connector service stand-in listening on " + host.BaseAddresses[0]);
                if (Console.ReadLine() == null)
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }

        /// <summary>
        /// The address of the management endpoint a client configuration file names.
        /// </summary>
        public static Uri MgtAddress(string clientConfigFile)
        {
            string contract = typeof(RentaZo.CP.Common.MgtInterface.IMgtService).FullName;
            XElement endpoint = XDocument.Load(clientConfigFile).Descendants("endpoint").First(e => (string)e.Attribute("contract") == contract);
            return new Uri((string)endpoint.Attribute("address"));
        }

        /// <summary>
        /// Opens the management service on the given address, with a fresh store.
        /// </summary>
        public static ServiceHost Start(Uri address)
        {
            if (!address.IsLoopback)
                throw new ArgumentException("The stand-in listens on this machine only.", "address");
            var host = new ServiceHost(new MgtService(), address);
            host.AddServiceEndpoint(typeof(RentaZo.CP.Common.MgtInterface.IMgtService), new BasicHttpBinding(), "");
            host.Open();
            return host;
        }
    }
}
