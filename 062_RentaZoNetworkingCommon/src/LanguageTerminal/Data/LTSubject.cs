/*
 * Serializable subject value compared by Id only; the instance Equals calls the static overload,
 * so two null arguments are equal and a single null is not.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	[Serializable]
	public class LTSubject : IEquatable<LTSubject>
	{
		public Guid Id;
		public string Value;

		public LTSubject(Guid id, string value)
		{
			Id = id;
			Value = value;
		}

		public bool Equals(LTSubject other)
		{
			return Equals(this, other);
		}

		public static bool Equals(LTSubject subject1, LTSubject subject2)
		{
			return
				ReferenceEquals(subject1, subject2) ||
				subject1 != null && subject2 != null && subject1.Id == subject2.Id;
		}
	}
}
