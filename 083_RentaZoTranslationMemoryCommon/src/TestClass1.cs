/*
 * Data-contract class with fixed default values for four strings, a number and a three-byte array,
 * and a ToString that prints each on its own line.
 */
using System.Runtime.Serialization;

namespace RentaZo.TranslationMemory.Common
{   
	[DataContract(Namespace="http://bridarix.com/rentazo/v1")]
 	public class TestClass1
	{ 
		[DataMember]
		public string A = "abcefghijklmnopq";
		[DataMember]
		public string BS = "abcefghijklmnopq";
		[DataMember]
		public string C = "abcefghijklmnopq";
		[DataMember]
		public string D = "abcefghijklmnopq";
		[DataMember]
		public int N = 11223;
		[DataMember]
		public byte[] Data = new byte[3];		

		public override string ToString()
		{
		  return string.Format("A: {0},\nBs: {1},\nC: {2},\nD: {3},\nN: {4},\nData: {5}", A, BS, C, D, N, Data);			
		}

	}    
}
