/*
 * Declares an empty internal client class with no members or behaviour.
 */
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Remoting;
using RentaZo.Framework;
using System.Runtime.Remoting;

namespace RentaZo.Security.Client {
	internal class ConnectionManager {
	}
}
