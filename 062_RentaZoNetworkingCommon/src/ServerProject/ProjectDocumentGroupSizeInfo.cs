/*
 * Serializable segment, word and character counts; Add sums another instance into this one field
 * by field, for example 3 segments plus 2 gives 5, and leaves the argument unchanged.
 */
using System;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class ProjectDocumentGroupSizeInfo
	{
		public int Segments;
		public int Words;
		public int Characters;

		public void Add( ProjectDocumentGroupSizeInfo sizeInfo )
		{
			Segments += sizeInfo.Segments;
			Words += sizeInfo.Words;
			Characters += sizeInfo.Characters;
		}
	}
}
