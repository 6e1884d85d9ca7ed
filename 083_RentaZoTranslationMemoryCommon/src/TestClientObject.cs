/*
 * Adds two integers; as a MarshalByRefObject it can be called across application domains by
 * reference.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.TranslationMemory.Common
{
	public class TestClientObject : MarshalByRefObject
	{
		public int Add(int a, int b) { return a + b; }
	}
}
