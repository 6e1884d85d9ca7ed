// Stand-in for the content connector service's start: hosts the management service on the
// address of its configuration (127.0.0.1) until Enter is pressed or the process is ended.
using System;
using System.Configuration;
using System.Reflection;
using System.ServiceModel;

[assembly: AssemblyVersion("2.0.54.0")]

namespace CPService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (ServiceHost host = Start(new Uri(ConfigurationManager.AppSettings["MgtAddress"])))
            {
                Console.WriteLine("Content connector service stand-in listening on " + host.BaseAddresses[0]);
                if (Console.ReadLine() == null)
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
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
