/*
 * Base for the embedded match types. It holds a source and target segment, an origin string and
 * custom key/value attributes, and exposes the segment pair through ITextPairProvider. Subclasses
 * call the base save first and chain the buffer constructor, so the base block always precedes
 * theirs in the stream. The block is a flag block, then the two segments, then the attributes and
 * origin only when non-empty.
 */
using System;
using Bridarix.Utils.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.CoreStructures
{
	public abstract class EmbeddedSegmentMatch : ITextPairProvider, ICompactSerializable
	{
		public readonly Segment Source;
		public readonly Segment Target;
		public readonly string Origin;

		public IEnumerable<KeyValuePair<string, string>> Attributes { get { return attributes; } }
		/// <summary>
		/// Filled only by a constructor and just read afterwards. Keys are unique, since duplicates
		/// are rejected or would make Add throw.
		/// </summary>
		private Dictionary<string, string> attributes = new Dictionary<string, string>();

		public EmbeddedSegmentMatch(Segment source, Segment target, string origin,
			IEnumerable<KeyValuePair<string, string>> customAttributes = null)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (target == null) throw new ArgumentNullException("target");

			if (customAttributes != null)
			{
				// Validation runs before any field is set. customAttributes is enumerated several
				// times, so it must yield the same pairs on each pass.
				if (customAttributes.Any(x => x.Key == null || x.Value == null))
					throw new ArgumentException("Custom attribute with null key or value not allowed.");

				if (customAttributes.Select(x => x.Key).Distinct().Count() != customAttributes.Count())
					throw new ArgumentException("Multiple custom attributes with the same key.");
			}

			Source = source;
			Target = target;
			Origin = origin ?? "";

			if (customAttributes != null)
			{
				foreach (var attr in customAttributes)
				{
					attributes.Add(attr.Key, attr.Value);
				}
			}
		}

		public override int GetHashCode()
		{
			// Builds one string from the segment hash codes, the origin and each attribute key and
			// value in dictionary order, then hashes that string.
			var sb = new StringBuilder();
			if (Source != null) sb.Append(Source.GetHashCode());
			if (Target != null) sb.Append(Target.GetHashCode());
			sb.Append(Origin);
			foreach (var attr in attributes)
			{
				sb.Append(attr.Key).Append(attr.Value);
			}
			return sb.ToString().GetHashCode();
		}

		Segment ITextPairProvider.GetText1 { get { return Source; } }
		Segment ITextPairProvider.GetText2 { get { return Target; } }
		string ITextPairProvider.Description { get { return ""; } }

		/// <summary>
		/// Serializing to binary format.
		/// </summary>
		/// <param name="buf">The byte buffer receiving the serialized object.</param>
		public virtual void CompactSave(ByteBuffer buf)
		{
			var h = new CompactSerializationHelper(buf, false, false);
			if (attributes != null && attributes.Count > 0) h.SetFlag(1);
			if (!String.IsNullOrEmpty(Origin)) h.SetFlag(2);
			h.SaveFlags();

			Source.CompactSave(buf);
			Target.CompactSave(buf);

			if (attributes != null && attributes.Count > 0)
			{
				// Each pair is written key first, then value, matching the argument order the
				// reader uses to rebuild the pair.
				buf.CompactSaveArray(attributes.ToList(), false, ((pair, b) =>
				{
					b.WriteString(pair.Key);
					b.WriteString(pair.Value);
				}));
			}
			if (!String.IsNullOrEmpty(Origin)) buf.WriteString(Origin);
		}

		protected EmbeddedSegmentMatch(ByteBuffer buf)
		{
			var h = new CompactSerializationHelper(buf);
			Source = new Segment(buf);
			Target = new Segment(buf);

			if (h.IsFlagSet(1))
			{
				var array = buf.CreateAndCompactLoadArray(false, b => new KeyValuePair<string, string>(b.ReadString(), b.ReadString()));
				foreach (var keyValuePair in array)
				{
					attributes.Add(keyValuePair.Key, keyValuePair.Value);
				}
			}
			if (h.IsFlagSet(2)) Origin = buf.ReadString(); 
			else Origin = "";

			if (h.GetSkipBytes()) h.SkipToEndOfSkipRegion();
		}
	}
}
