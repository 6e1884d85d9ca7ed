/*
 * Serializable reply with a new workflow status and two document version numbers.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class DeliveryResponse
	{
		public ushort NewWorkflowStatus;
		/// <summary>
		/// Both versions stay -2 unless the sender sets them.
		/// </summary>
		public int DocMajorVersion = -2;
		public int DocMinorVersion = -2;
	}
}
