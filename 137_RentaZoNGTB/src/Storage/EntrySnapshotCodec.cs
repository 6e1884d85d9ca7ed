/*
 * Converts an Entry, with its language items, terms and custom metadata, to a flat binary blob and
 * back, using BinaryWriter and BinaryReader over a MemoryStream with UTF-8 length-prefixed
 * strings. Serialize writes the fields in a fixed order and Deserialize reads them back in exactly
 * that order, so the two must always be changed together. Collections are written as an Int32
 * count followed by the items, optional values as a flag or tag byte, and dates as ticks plus
 * kind. Deserialize accepts layout versions 1 and 2; version 1 blobs lack the unique-id fields,
 * and defaults are put in their place.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Text;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Storage;

internal static class EntrySnapshotCodec
{
	private const byte FormatVersion = 2;

	/// <summary>
	/// Builds the blob in memory; null strings are stored as empty, so they come back as empty
	/// strings rather than null, and default or empty arrays are stored as a zero count.
	/// </summary>
	public static byte[] Serialize(Entry entry)
	{
		using MemoryStream ms = new MemoryStream();
		using BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8, leaveOpen: true);
		// Leading version byte; Deserialize checks it before reading anything else.
		w.Write((byte)2);
		w.Write(entry.Id.Value);
		w.Write(entry.Creator ?? string.Empty);
		WriteDateTime(w, entry.CreatedUtc);
		w.Write(entry.Modifier ?? string.Empty);
		WriteDateTime(w, entry.LastModifiedUtc);
		w.Write(entry.Domain ?? string.Empty);
		w.Write(entry.Subject ?? string.Empty);
		w.Write(entry.ClientId ?? string.Empty);
		w.Write(entry.ProjectId ?? string.Empty);
		w.Write(entry.Note ?? string.Empty);
		w.Write(entry.ImageCaption ?? string.Empty);
		WriteImage(w, entry.Image);
		WriteMetas(w, entry.CustomMetas);
		// A default ImmutableArray counts as zero so its Length is never read, since reading
		// Length on a default array throws.
		int languageCount = (entry.Languages.IsDefaultOrEmpty ? 0 : entry.Languages.Length);
		w.Write(languageCount);
		for (int i = 0; i < languageCount; i++)
		{
			LangItem langItem = entry.Languages[i];
			w.Write(langItem.Id.Value);
			w.Write(langItem.Lang ?? string.Empty);
			w.Write(langItem.Definition ?? string.Empty);
			int termCount = (langItem.Terms.IsDefaultOrEmpty ? 0 : langItem.Terms.Length);
			w.Write(termCount);
			for (int j = 0; j < termCount; j++)
			{
				WriteTerm(w, langItem.Terms[j]);
			}
			WriteMetas(w, langItem.CustomMetas);
			// Version 2 field; for version 1 blobs Deserialize does not read it and uses
			// uint.MaxValue instead.
			w.Write(langItem.UniqueId);
		}
		w.Write(entry.NeedsModeration);
		w.Write((int)entry.PendingState);
		// Last field of the blob; Deserialize uses 0 for version 1 blobs, which end after
		// PendingState.
		w.Write(entry.NextUniqueId);
		return ms.ToArray();
	}

	/// <summary>
	/// Reads the fields in the same order Serialize wrote them; a truncated blob makes one of the
	/// BinaryReader reads throw EndOfStreamException.
	/// </summary>
	public static Entry Deserialize(byte[] blob)
	{
		using MemoryStream input = new MemoryStream(blob);
		using BinaryReader r = new BinaryReader(input, Encoding.UTF8);
		byte version = r.ReadByte();
		// Any other version is rejected up front, because the layout that follows would be
		// unknown.
		if (version != 1 && version != 2)
		{
			throw new InvalidDataException($"Unsupported entry-snapshot format version {version}.");
		}
		EntryId id = new EntryId(r.ReadInt64());
		string creator = r.ReadString();
		DateTime createdUtc = ReadDateTime(r);
		string modifier = r.ReadString();
		DateTime lastModifiedUtc = ReadDateTime(r);
		string domain = r.ReadString();
		string subject = r.ReadString();
		string clientId = r.ReadString();
		string projectId = r.ReadString();
		string note = r.ReadString();
		string imageCaption = r.ReadString();
		SatelliteRef? image = ReadImage(r);
		ImmutableArray<MetaValue> customMetas = ReadMetas(r);
		int languageCount = r.ReadInt32();
		ImmutableArray<LangItem>.Builder languages = ImmutableArray.CreateBuilder<LangItem>(languageCount);
		for (int i = 0; i < languageCount; i++)
		{
			LangItemId langItemId = new LangItemId(r.ReadInt64());
			string lang = r.ReadString();
			string definition = r.ReadString();
			int termCount = r.ReadInt32();
			ImmutableArray<Term>.Builder terms = ImmutableArray.CreateBuilder<Term>(termCount);
			for (int j = 0; j < termCount; j++)
			{
				terms.Add(ReadTerm(r, version));
			}
			ImmutableArray<MetaValue> langMetas = ReadMetas(r);
			// Example: a version 1 blob gives every language item uniqueId uint.MaxValue, while a
			// version 2 blob gives the stored value.
			uint uniqueId = ((version >= 2) ? r.ReadUInt32() : uint.MaxValue);
			languages.Add(new LangItem(langItemId, lang, definition, terms.ToImmutable(), langMetas, uniqueId));
		}
		bool needsModeration = r.ReadBoolean();
		PendingState pendingState = (PendingState)r.ReadInt32();
		uint nextUniqueId = ((version >= 2) ? r.ReadUInt32() : 0u);
		return new Entry(id, creator, createdUtc, modifier, lastModifiedUtc, domain, subject, clientId, projectId, note, imageCaption, image, languages.ToImmutable(), customMetas, needsModeration, pendingState, nextUniqueId);
	}

	private static void WriteTerm(BinaryWriter w, Term term)
	{
		w.Write(term.Id.Value);
		w.Write(term.Text ?? string.Empty);
		w.Write((int)term.CaseSense);
		w.Write((int)term.PartialMatch);
		w.Write(term.Forbidden);
		w.Write(term.Example ?? string.Empty);
		// A null Grammar is written as Grammar.None's three strings, and ReadTerm always builds a
		// new Grammar from three strings, so a term never reads back with a null Grammar.
		Grammar grammar = term.Grammar ?? Grammar.None;
		w.Write(grammar.Gender ?? string.Empty);
		w.Write(grammar.Number ?? string.Empty);
		w.Write(grammar.PartOfSpeech ?? string.Empty);
		WriteIntArray(w, term.PrefixBoundaries);
		WriteMetas(w, term.CustomMetas);
		w.Write(term.UniqueId);
	}

	private static Term ReadTerm(BinaryReader r, byte version)
	{
		TermId id = new TermId(r.ReadInt64());
		string text = r.ReadString();
		CaseSensitivity caseSense = (CaseSensitivity)r.ReadInt32();
		PartialMatch partialMatch = (PartialMatch)r.ReadInt32();
		bool forbidden = r.ReadBoolean();
		string example = r.ReadString();
		Grammar grammar = new Grammar(r.ReadString(), r.ReadString(), r.ReadString());
		ImmutableArray<int> prefixBoundaries = ReadIntArray(r);
		ImmutableArray<MetaValue> customMetas = ReadMetas(r);
		// Same version 1 default as for language items.
		uint uniqueId = ((version >= 2) ? r.ReadUInt32() : uint.MaxValue);
		return new Term(id, text, caseSense, partialMatch, forbidden, example, grammar, prefixBoundaries, customMetas, uniqueId);
	}

	private static void WriteMetas(BinaryWriter w, ImmutableArray<MetaValue> metas)
	{
		int count = (metas.IsDefaultOrEmpty ? 0 : metas.Length);
		w.Write(count);
		for (int i = 0; i < count; i++)
		{
			WriteMeta(w, metas[i]);
		}
	}

	private static ImmutableArray<MetaValue> ReadMetas(BinaryReader r)
	{
		int count = r.ReadInt32();
		// A zero or negative count returns the shared empty array rather than a default one, so
		// callers never receive a default ImmutableArray from here.
		if (count <= 0)
		{
			return ImmutableArray<MetaValue>.Empty;
		}
		ImmutableArray<MetaValue>.Builder builder = ImmutableArray.CreateBuilder<MetaValue>(count);
		for (int i = 0; i < count; i++)
		{
			builder.Add(ReadMeta(r));
		}
		return builder.ToImmutable();
	}

	private static void WriteMeta(BinaryWriter w, MetaValue meta)
	{
		// Each case writes its own tag byte, then the name, then the value; ReadMeta depends on
		// the name always following the tag.
		switch (meta)
		{
		case MetaValue.Text text:
			w.Write((byte)1);
			w.Write(text.Name ?? string.Empty);
			w.Write(text.Value ?? string.Empty);
			break;
		case MetaValue.Integer integer:
			w.Write((byte)2);
			w.Write(integer.Name ?? string.Empty);
			w.Write(integer.Value);
			break;
		case MetaValue.Real real:
			w.Write((byte)3);
			w.Write(real.Name ?? string.Empty);
			w.Write(real.Value);
			break;
		case MetaValue.DateTimeUtc dateTimeUtc:
			w.Write((byte)4);
			w.Write(dateTimeUtc.Name ?? string.Empty);
			WriteDateTime(w, dateTimeUtc.Value);
			break;
		case MetaValue.Bool @bool:
			w.Write((byte)5);
			w.Write(@bool.Name ?? string.Empty);
			w.Write(@bool.Value);
			break;
		case MetaValue.IntVector intVector:
			w.Write((byte)6);
			w.Write(intVector.Name ?? string.Empty);
			WriteIntArray(w, intVector.Values);
			break;
		case MetaValue.Image image:
			w.Write((byte)7);
			w.Write(image.Name ?? string.Empty);
			// The Guid is stored as its 16-byte array, and ReadMeta reads exactly 16 bytes back.
			w.Write(image.Ref.Id.ToByteArray());
			break;
		case MetaValue.ValueSet valueSet:
			w.Write((byte)8);
			w.Write(valueSet.Name ?? string.Empty);
			w.Write(valueSet.SelectedIndex);
			break;
		// A subtype not matched here cannot be stored, so a new MetaValue subtype needs a new tag
		// both here and in ReadMeta.
		default:
			throw new InvalidOperationException("Unknown MetaValue subtype: " + meta.GetType().FullName);
		}
	}

	private static MetaValue ReadMeta(BinaryReader r)
	{
		int kind = r.ReadByte();
		// The name is read before dispatching on the tag because every writer case puts it
		// directly after the tag byte.
		string name = r.ReadString();
		switch (kind)
		{
		case 1:
			return new MetaValue.Text(name, r.ReadString());
		case 2:
			return new MetaValue.Integer(name, r.ReadInt64());
		case 3:
			return new MetaValue.Real(name, r.ReadDouble());
		case 4:
			return new MetaValue.DateTimeUtc(name, ReadDateTime(r));
		case 5:
			return new MetaValue.Bool(name, r.ReadBoolean());
		case 6:
			return new MetaValue.IntVector(name, ReadIntArray(r));
		case 7:
			return new MetaValue.Image(name, new SatelliteRef(new Guid(r.ReadBytes(16))));
		case 8:
			return new MetaValue.ValueSet(name, r.ReadInt32());
		default:
			// An unrecognised tag means the stream is out of step with the layout, so reading
			// stops here.
			throw new InvalidDataException("Unknown meta kind tag in snapshot: " + kind);
		}
	}

	private static void WriteImage(BinaryWriter w, SatelliteRef? image)
	{
		// A null image and a SatelliteRef whose IsNone is true both write false, and ReadImage
		// returns null for false, so a none reference reads back as null.
		if (image.HasValue && !image.Value.IsNone)
		{
			w.Write(value: true);
			w.Write(image.Value.Id.ToByteArray());
		}
		else
		{
			w.Write(value: false);
		}
	}

	private static SatelliteRef? ReadImage(BinaryReader r)
	{
		if (!r.ReadBoolean())
		{
			return null;
		}
		return new SatelliteRef(new Guid(r.ReadBytes(16)));
	}

	private static void WriteIntArray(BinaryWriter w, ImmutableArray<int> values)
	{
		int count = (values.IsDefaultOrEmpty ? 0 : values.Length);
		w.Write(count);
		for (int i = 0; i < count; i++)
		{
			w.Write(values[i]);
		}
	}

	private static ImmutableArray<int> ReadIntArray(BinaryReader r)
	{
		int count = r.ReadInt32();
		if (count <= 0)
		{
			return ImmutableArray<int>.Empty;
		}
		ImmutableArray<int>.Builder builder = ImmutableArray.CreateBuilder<int>(count);
		for (int i = 0; i < count; i++)
		{
			builder.Add(r.ReadInt32());
		}
		return builder.ToImmutable();
	}

	private static void WriteDateTime(BinaryWriter w, DateTime dt)
	{
		// Raw ticks plus the DateTimeKind byte keep Utc, Local and Unspecified apart across the
		// round trip; no time-zone conversion is applied in either direction.
		w.Write(dt.Ticks);
		w.Write((byte)dt.Kind);
	}

	private static DateTime ReadDateTime(BinaryReader r)
	{
		long ticks = r.ReadInt64();
		DateTimeKind kind = (DateTimeKind)r.ReadByte();
		return new DateTime(ticks, kind);
	}
}
