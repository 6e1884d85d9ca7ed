/*
 * Carries the outcome of a lookup (hit arrays, source infos and exceptions) in a compact binary
 * form. CompactSave writes a flag header marking which of the three arrays are present, then
 * writes each present array. The ByteBuffer constructor reads the header and then the arrays in
 * the same order.
 */
using System;
using RentaZo.CoreStructures;

using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.Common
{
	public class LookupResults : ICompactSerializable
	{
		/// <summary>
		/// Holds one inner array of hits per outer slot; on save the element lambda writes nothing
		/// for a null inner array.
		/// </summary>
		public TMHit[][] Hits;

		public LookupSourceInfo[] SourceInfos;
		public Exception[] Exceptions;

  
		public LookupResults()
		{
		}

		// CompactSerializable

		public void CompactSave(ByteBuffer buf)
		{			
			// Flag numbers do not follow the write order: flag 3 marks Hits, which is written
			// first, so any change must keep save and load in the same sequence.
			var csh = new CompactSerializationHelper(buf, false, false);
			if (SourceInfos != null)						
				csh.SetFlag(1);									
			
			if (Exceptions != null)			
				csh.SetFlag(2);

			if (Hits != null)						
				csh.SetFlag(3);

			csh.SaveFlags();

			if (Hits != null)
			{
				buf.CompactSaveArray(Hits, true, (hit, b) =>
				  {
					  if (hit != null)                      
						  b.CompactSaveArray(hit);
					  
				  });					
			}

			if (SourceInfos != null)
			{
				buf.CompactSaveArray(SourceInfos);
			}

			if (Exceptions != null)
			{
				buf.CompactSaveArray(Exceptions, false, (e, b) => b.WriteBinary(e));
			}
		 }

		public LookupResults(ByteBuffer buf)
		{
			var csh = new CompactSerializationHelper(buf);

			if (csh.IsFlagSet(3))
			{
				Hits =
				  buf.CreateAndCompactLoadArray(
					true,
					bb =>
					  bb.CreateAndCompactLoadArray(false,
								 (Func<ByteBuffer, TMHit>)(b => new TMHit(b))));
			}
			else
			{
				Hits = null;
			}

			if (csh.IsFlagSet(1))
			{
				SourceInfos = buf.CreateAndCompactLoadArray(false,
								 (Func<ByteBuffer, LookupSourceInfo>)(b => new LookupSourceInfo(b)));

			}
			else
			{
				SourceInfos = null;
			}

			if (csh.IsFlagSet(2))
			{
				Exceptions =
				  buf.CreateAndCompactLoadArray(false,
							 (Func<ByteBuffer, Exception>)(b => b.ReadBinary<Exception>()));
			}

			// When GetSkipBytes reports true, the reader moves to the end of that region, passing
			// over any data it does not read.
			if (csh.GetSkipBytes())
			{
				csh.SkipToEndOfSkipRegion();
			}
		}

		// END OF ICompactSerializable members
	}
}
