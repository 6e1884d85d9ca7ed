/*
 * Pairs an import type and a text encoding each with a display name, so that list controls, which
 * show an item's ToString, display the name while the chosen item still carries its underlying
 * value.
 */
namespace RentaZo.TranslationMemory
{
	using System;
	using RentaZo.Common;
	using RentaZo.Common.Job;
	using RentaZo.TranslationMemory.Common;
	using System.Windows.Forms;
	using RentaZo.TMEngineWrapper;

	public struct ImportTypeInstance
	{
		public ImportType Type;
		public string Name;

		public ImportTypeInstance (ImportType type, string name)
		{
			Type = type;
			Name = name;
		}

		public override string ToString()
		{
			return Name;
		}
	}

	public class EncodingObject
	{
		public System.Text.Encoding Encoding;
		public string Name;

		/// <summary>
		/// Orders two objects by display name through String.Compare. The signature fits
		/// Comparison&lt;EncodingObject&gt;, so the method can be passed to List.Sort.
		/// </summary>
		public static int Compare (EncodingObject a, EncodingObject b)
		{
			return String.Compare (a.ToString (), b.ToString ());
		}

		public EncodingObject (System.Text.Encoding encoding, string name)
		{
			Encoding = encoding;
			Name = name;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
