/*
 * Defines serializable data types for a legacy document store: detail records for minor versions,
 * row keys for document views, and entity and tag tables collected during XML conversion. The
 * detail classes derive from a shared base, and each ToString turns stored codes into a short
 * slash-separated label, some of it through resource strings. LegacyViewSourceInfo pairs a list of
 * document names with keys made of a document ID and an index. The entity and tag collections keep
 * their items in untyped ArrayLists and find them by linear scan, with XmlInclude attributes so
 * XML serialization knows the element types.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Xml.Serialization;

using RentaZo.Common;

namespace RentaZo.Migration.Document {
	#region Minor Versions

	[Serializable]
	class LegacyMinorVersionDetailsHandoff : LegacyMinorVersionDetailsBase {
		public string User;
		public byte Role;
		public DateTime Deadline;

		/// <summary>
		/// Produces "User/Deadline", with the deadline written as year-month-day, an exclamation
		/// mark, then 24-hour hours and minutes.
		/// </summary>
		public override string ToString() {
			return String.Format("{0}/{1}", this.User, this.Deadline.ToString("yyyy-MM-dd!HH:mm"));
		}
	}

	[Serializable]
	class LegacyMinorVersionDetailsDelivery : LegacyMinorVersionDetailsBase {
		public bool Partial;
		public ushort HandoffRole;

		/// <summary>
		/// Maps HandoffRole to a localized role name. Any code other than 1000, 2000 or 3000
		/// returns an empty string instead of a partial label. For example, Partial true with role
		/// 2000 gives "Partial/" followed by the Reviewer1 resource string.
		/// </summary>
		public override string ToString() {
			string role;
			switch (this.HandoffRole) {
				case 1000:
					role = RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Translator");
					break;
				case 2000:
					role = RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Reviewer1");
					break;
				case 3000:
					role = RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Reviewer2");
					break;
				default:
					return string.Empty;
			}

			return string.Format("{0}/{1}", Partial ? "Partial" : "Full", role);
		}
	}

	[Serializable]
	class LegacyMinorVersionDetailsBilingualUpdate : LegacyMinorVersionDetailsBase {
		public LegacyMinorVersionDetailsBilingExport.BilingType BilingualType;
		public string SourcePath;

		/// <summary>
		/// Returns the bilingual format name, a line break, then only the file name of SourcePath
		/// with its directory removed. A BilingType not listed here throws NotImplementedException.
		/// </summary>
		public override string ToString() {
			string str;
			switch (this.BilingualType) {
				case LegacyMinorVersionDetailsBilingExport.BilingType.Mbd:
					str = "Bilingual";
					break;
				case LegacyMinorVersionDetailsBilingExport.BilingType.TwoColRtf:
					str = "TwoColumnRtf";
					break;
				case LegacyMinorVersionDetailsBilingExport.BilingType.Xliff:
					str = "Xliff";
					break;
				case LegacyMinorVersionDetailsBilingExport.BilingType.BilingRtf:
					str = "BilingRtf";
					break;
				default:
					throw new NotImplementedException();
			}
			str += Environment.NewLine + System.IO.Path.GetFileName(this.SourcePath);
			return str;
		}
	}

	[Serializable]
	class LegacyMinorVersionDetailsServerDelivery : LegacyMinorVersionDetailsBase {
		public byte OldWorkflowStatus;
		public byte NewWorkflowStatus;
		public override string ToString() {
			// For example, old status 1 and new status 2 give
			// "TranslationNotStarted/TranslationInProgress".
			return String.Format("{0}/{1}", getWorkflowString(this.OldWorkflowStatus), getWorkflowString(this.NewWorkflowStatus));
		}
		/// <summary>
		/// Only status bytes 0 through 7 have names. Any other value maps to an empty string, so a
		/// label such as "/Completed" can occur.
		/// </summary>
		private string getWorkflowString(byte workflowStatus) {
			switch (workflowStatus) {
				case 7:
					return "Completed";
				case 4:
					return "Reviewer1InProgress";
				case 3:
					return "Reviewer1NotStarted";
				case 6:
					return "Reviewer2InProgress";
				case 5:
					return "Reviewer2NotStarted";
				case 2:
					return "TranslationInProgress";
				case 1:
					return "TranslationNotStarted";
				case 0:
					return "Unknown";
				default:
					return "";
			}
		}

	}

	[Serializable]
	class LegacyMinorVersionDetailsPreTranslate : LegacyMinorVersionDetailsBase {
		public PreTranslateAcceptance Acceptance;
		public PreTranslateOptions Options;

		[Flags]
		public enum PreTranslateOptions {
			OnlyUnambiguous = 0x00,
			UseMachineTranslation = 0x01
		}

		/// <summary>
		/// Starts from the name of the acceptance level, throwing NotImplementedException for a
		/// level not listed, and then appends suffixes for the options.
		/// </summary>
		public override string ToString() {
			string acceptance;
			if (this.Acceptance == PreTranslateAcceptance.AnyMatch) {
				acceptance = "AnyMatch";
			} else if (this.Acceptance == PreTranslateAcceptance.GoodMatch) {
				acceptance = "GoodMatch";
			} else if (this.Acceptance == PreTranslateAcceptance.ExactMatch) {
				acceptance = "ExactMatch";
			} else if (this.Acceptance == PreTranslateAcceptance.ExactMatchWithContext) {
				acceptance = "ExactMatchWithContext";
			} else {
				throw new NotImplementedException();
			}

			if ((this.Options & PreTranslateOptions.OnlyUnambiguous) > 0) {
				acceptance += "/OnlyUnambiguousMatches";
			} else {
				acceptance += "/AmbiguousMatchesToo";
			}

			// UseMachineTranslation is bit 0x01, and only that bit adds the machine translation
			// suffix.
			if ((this.Options & PreTranslateOptions.UseMachineTranslation) > 0) {
				acceptance += "/WithMachineTranslation";
			}
			return acceptance;
		}
	}
	#region GLS (2.2):

	/// <summary>
	/// Holds the metadata for one minor version. Details is typed as the base class, so it can hold
	/// any of the detail subclasses above.
	/// </summary>
	[Serializable]
	class LegacyMinorVersionInfo {
		public LegacyTimeStamp CreationTime;
		public string CreatorUser;
		public string Comment;
		public LegacyMinorVersionDetailsBase Details;
		public LegacyMinorCreationReason CreateReason;
		public bool CreatedThroughView = false;
		public string Tag;

		public uint MinorVersionStoreFilePos;
	}

	#endregion

	#endregion

	#region Document Views:

	/// <summary>
	/// Pairs a document ID with an index. Two keys are equal only when both fields match.
	/// </summary>
	[Serializable]
	public struct LegacyDocIndexTtpe : IEquatable<LegacyDocIndexTtpe> {
		public short docID;
		public int docIdx;

		public LegacyDocIndexTtpe(short newdocid, int newdocidx) {
			this.docID = newdocid;
			this.docIdx = newdocidx;
		}

		public bool Equals(LegacyDocIndexTtpe other) {
			return other.docID == this.docID && other.docIdx == this.docIdx;
		}

		/// <summary>
		/// Puts docID in the upper 16 bits and adds docIdx. For example, docID 2 and docIdx 5 give
		/// 131072 + 5 = 131077.
		/// </summary>
		public override int GetHashCode() {
			return (this.docID << 16) + this.docIdx;
		}

		
		/// <summary>
		/// Orders keys by docID first and breaks ties with docIdx, so sorting groups all entries of
		/// one document together in index order.
		/// </summary>
		public class Comparer : IComparer<LegacyDocIndexTtpe> {
			public int Compare(LegacyDocIndexTtpe a, LegacyDocIndexTtpe b) {
				if (a.docID < b.docID)
					return -1;
				if (a.docID > b.docID)
					return 1;
				else {
					if (a.docIdx < b.docIdx)
						return -1;
					if (a.docIdx > b.docIdx)
						return 1;
					else
						return 0;
				}
			}
		}
	}

	[Serializable]
	public class LegacyViewSourceInfo {
		public List<string> documentNames;
		public List<LegacyDocIndexTtpe> rowIndexList;
		public LegacyViewSourceInfo() {
			this.documentNames = new List<string>();
			this.rowIndexList = new List<LegacyDocIndexTtpe>();
		}

		/// <summary>
		/// Builds new lists, so adding or removing entries on the clone leaves this instance's
		/// lists unchanged. The list entries are strings and struct values.
		/// </summary>
		public LegacyViewSourceInfo Clone() {
			LegacyViewSourceInfo cl = new LegacyViewSourceInfo();
			foreach (string s in this.documentNames) {
				cl.documentNames.Add(s);
			}
			foreach (var i in this.rowIndexList) {
				cl.rowIndexList.Add(i);
			}
			return cl;
		}

		/// <summary>
		/// Keeps every document name but only len row entries starting at from. If from + len goes
		/// past the list count, the list indexer throws ArgumentOutOfRangeException. A len of 0
		/// gives an empty row list.
		/// </summary>
		public LegacyViewSourceInfo CloneRange(int from, int len) {
			LegacyViewSourceInfo cl = new LegacyViewSourceInfo();
			foreach (string s in this.documentNames) {
				cl.documentNames.Add(s);
			}
			for (int i = from; i < from + len; i++) {
				cl.rowIndexList.Add(this.rowIndexList[i]);
			}
			return cl;
		}
	}
	#endregion
	#region Document Conversion:

	#region entity handling

	/// <summary>
	/// XmlInclude registers Entity so XmlSerializer can write the objects held in the untyped chars
	/// list.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(LegacyImportedEntityCollection.Entity))]
	class LegacyImportedEntityCollection {

		public ArrayList chars;

		public LegacyImportedEntityCollection() {
			this.chars = new ArrayList();
		}

		/// <summary>
		/// Scans the list in order and returns the name of the first entity with this code point,
		/// or null if none matches. With duplicate code points, the entity added first wins.
		/// </summary>
		public string GetNameOfChar(int unicode) {
			for (int i = 0; i < this.chars.Count; i++) {
				if (((Entity)chars[i]).val == unicode)
					return ((Entity)chars[i]).name;
			}
			return null;
		}

		public void Add(int val, string name) {
			// Skips the five entities predefined by XML, so these names are never stored in the
			// collection.
			if (name == "amp" || name == "lt" || name == "gt" || name == "apos" || name == "quot") {
				return;
			}
			Entity newEntity = new Entity();
			newEntity.name = name;
			newEntity.val = val;
			this.chars.Add(newEntity);
		}

		[Serializable]
		public class Entity {
			public string name;
			public int val;
		}
	}

	[Serializable]
	public class LegacyXMLEntity {

		public string name;
		public int cod;
		public string charvalue;
		public bool tag;

		public LegacyXMLEntity() { }

		public LegacyXMLEntity(string name, int cod) {
			this.name = name;
			this.cod = cod;
			this.tag = false;
		}

		/// <summary>
		/// A cod of -2 marks the entity as a tag. The two-argument constructor always leaves tag
		/// false.
		/// </summary>
		public LegacyXMLEntity(string name, string charvalue, int cod) {
			this.name = name;
			this.charvalue = charvalue;
			this.cod = cod;
			this.tag = false;
			if (cod == -2) {
				this.tag = true;
			}
		}

		public string getName() {
			return this.name;
		}

		public bool isTag() {
			return this.tag;
		}

		public int getCod() {
			return this.cod;
		}

		public string getCharValue() {
			return this.charvalue;
		}
	}

	#endregion

	#region Helpers

	/// <summary>
	/// Keeps one entry per distinct tag name when filled through the merging addTag overloads. Each
	/// tag gathers attributes and occurrences across calls.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(LegacyXMLTag))]
	[XmlInclude(typeof(LegacyXMLAttribute))]
	class LegacyXMLTagList {

		public ArrayList tags;
		private string sourcefile;

		public LegacyXMLTagList() {
			tags = new ArrayList();
		}

		/// <summary>
		/// If a tag with this name already exists, its attributes and occurrence lines are added to
		/// that tag and no new entry is made. Otherwise a new tag is appended.
		/// </summary>
		public void addTag(string name, string[] attributes, int beginline, int endline) {
			for (int i = 0; i < tags.Count; i++) {
				if (((LegacyXMLTag)tags[i]).getName() == name) {
					((LegacyXMLTag)tags[i]).addAttributes(attributes);
					((LegacyXMLTag)tags[i]).addOccurence(beginline, endline);
					return;
				}
			}
			LegacyXMLTag t = new LegacyXMLTag(name, attributes, beginline, endline);
			tags.Add(t);
		}

		/// <summary>
		/// Merges by name like the overload above. The source file and the incoming tag's
		/// occurrences are recorded only when sourcefilename is not null. A new tag registers its
		/// own occurrences as source occurrences before it is appended.
		/// </summary>
		public void addTag(LegacyXMLTag tag, string sourcefilename) {
			for (int i = 0; i < tags.Count; i++) {
				if (((LegacyXMLTag)tags[i]).getName() == tag.getName()) {
					((LegacyXMLTag)tags[i]).addAttributes(tag.getAtributes());
					if (sourcefilename != null) {
						((LegacyXMLTag)tags[i]).addSourceFile(sourcefilename);
						((LegacyXMLTag)tags[i]).addSourceOccurences(tag.getOccurences());
					}
					return;
				}
			}
			if (sourcefilename != null) {
				tag.addSourceFile(sourcefilename);
				tag.addSourceOccurences(tag.getOccurences());
			}
			tags.Add(tag);
		}

		/// <summary>
		/// Appends without checking the name, so this overload can add a second entry with an
		/// existing name. getTag(string) and contains then only see the first one.
		/// </summary>
		public void addTag(LegacyXMLTag tag) {
			tags.Add(tag);
		}

		/// <summary>
		/// Unlike the lookups, this does not stop at the first match; it passes the line to every
		/// tag with this name.
		/// </summary>
		public void addEndOccurence(string name, int line) {
			for (int i = 0; i < tags.Count; i++) {
				if (((LegacyXMLTag)tags[i]).getName() == name) {
					((LegacyXMLTag)tags[i]).addEndOccurence(line);
				}
			}
		}

		public int getCount() {
			return this.tags.Count;
		}

		/// <summary>
		/// A negative index returns null, but an index at or past the count throws from ArrayList.
		/// </summary>
		public LegacyXMLTag getTag(int i) {
			if (i >= 0) {
				return (LegacyXMLTag)tags[i];
			}
			return null;
		}

		public LegacyXMLTag getTag(string name) {
			for (int i = 0; i < tags.Count; i++) {
				if (((LegacyXMLTag)tags[i]).getName() == name) {
					return (LegacyXMLTag)tags[i];
				}
			}
			return null;
		}

		public void setSampleFile(string filename) {
			sourcefile = filename;
		}

		public string getSampleFile() {
			return sourcefile;
		}

		/// <summary>
		/// createOccurences, populateAttributes and clearHandledAttributes each forward the call to
		/// every tag in list order.
		/// </summary>
		public void createOccurences(Encoding ocEnc) {
			for (int i = 0; i < tags.Count; i++) {
				((LegacyXMLTag)tags[i]).createOccurences(ocEnc);
			}
		}

		public bool contains(string name) {
			for (int i = 0; i < tags.Count; i++) {
				if (((LegacyXMLTag)tags[i]).getName() == name) {
					return true;
				}
			}
			return false;
		}

		public void removeTag(int idx) {
			tags.RemoveAt(idx);
		}

		public void populateAttributes() {
			for (int i = 0; i < tags.Count; i++) {
				((LegacyXMLTag)tags[i]).populateAttributes();
			}
		}

		public void clearHandledAttributes() {
			for (int i = 0; i < tags.Count; i++) {
				((LegacyXMLTag)tags[i]).clearHandledAttributes();
			}
		}
	}
	#endregion
	#endregion
}
