/*
 * Serializable client identified by Id; two instances are equal when both are null, when they are
 * the same object, or when they share an Id, whatever their names.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	[Serializable]
	public class LTClient : IEquatable<LTClient>
	{
		public Guid Id;
		public string Name;

		public LTClient(Guid id, string name)
		{
			Id = id;
			Name = name;
		}

		public bool Equals(LTClient other)
		{
			return Equals(this, other);
		}

		public static bool Equals(LTClient client1, LTClient client2)
		{
			return
				ReferenceEquals(client1, client2) ||
				client1 != null && client2 != null && client1.Id == client2.Id;
		}
	}
}
