/*
 * Tracks the chain of open XML elements while a document is converted, as a list of StackEntry
 * objects, and answers questions about the settings the innermost element inherits: whitespace
 * handling, translatability, content and structural context, comments and preview ids. Push and
 * Pop follow elements opening and closing. Inline and track-changes entries are attached to the
 * top entry; when nothing is open, a placeholder entry named dummytagname is pushed first to hold
 * them. Values set while the list is empty go into the base fields. The two
 * DetermineTranslatabilityChange overloads compare the current translatability state with the
 * state after a tag opens or closes, and report the transition.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.XML
{
	/// <summary>
	/// Entries are ordered from the root upward, so index stack.Count - 1 is the innermost open
	/// element, and every lookup walks from there toward index 0.
	/// </summary>
	public class Stack
	{
		/// <summary>
		/// When normalize is false, Preserve is forced everywhere, both in Push and in the
		/// WSHandlingType getter. baseWSHandling applies to an element pushed with Inherit while
		/// nothing is open.
		/// </summary>
		internal Stack(WSHandlingType baseWSHandling, bool normalize)
		{
			this.baseWSHandling = baseWSHandling;
			this.normalize = normalize;
		}

		/// <summary>
		/// Returns the number of entries in the stack
		/// </summary>
		public int Count
		{
			get
			{
				// The placeholder is pushed only onto an empty list, so it can sit only at index 0
				// and is left out of the count; for example, the placeholder plus two elements
				// gives 2.
				if (stack.Count > 0 && stack[0].Name == dummytagname)
				{
					return stack.Count - 1;
				}
				return stack.Count;
			}
		}

		/// <summary>
		/// Returns the name tag name of the element on the top of the stack
		/// </summary>
		public string TopTagName
		{
			get
			{
				if (stack.Count > 0)
				{
					return stack[stack.Count - 1].Name;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the name tag name of the element before the one on the top of the stack
		/// </summary>
		public string Top2ndTagName
		{
			get
			{
				if (stack.Count > 1)
				{
					return stack[stack.Count - 2].Name;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the line of the element on the top of the stack
		/// </summary>
		public int TopTagLine
		{
			get
			{
				if (stack.Count > 0)
				{
					return stack[stack.Count - 1].Line;
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns the column of the element on the top of the stack
		/// </summary>
		public int TopTagColumn
		{
			get
			{
				if (stack.Count > 0)
				{
					return stack[stack.Count - 1].Column;
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns the depth which was set during the setcontext function
		/// </summary>
		public int ContextDepth
		{
			get
			{
				// An empty list gives 0 here, because there is no base depth, unlike the base
				// value that Context falls back to.
				if (stack.Count == 0)
				{
					return 0;
				}
				// Returns the depth stored with the nearest non-empty context, which is the list
				// length at the time it was set; for example, a context set on the third entry
				// still reports 3 after two more pushes.
				for (int i = stack.Count - 1; i >= 0; i--)
				{
					if (!string.IsNullOrEmpty(stack[i].Context))
					{
						return stack[i].ContextDepth;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns the content context
		/// </summary>
		public string Context
		{
			get
			{
				// baseContext is returned only while nothing is open; once any entry exists, a
				// chain with no context set returns null even if baseContext holds a value.
				if (stack.Count == 0)
				{
					return baseContext;
				}
				for (int i = stack.Count - 1; i >= 0; i--)
				{
					if (!string.IsNullOrEmpty(stack[i].Context))
					{
						return stack[i].Context;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the structural context
		/// </summary>
		public string StructuralContext
		{
			get
			{
				// Same lookup as Context: baseStructContext is used only for an empty list,
				// otherwise the nearest non-empty structural context or null.
				if (stack.Count == 0)
				{
					return baseStructContext;
				}
				for (int i = stack.Count - 1; i >= 0; i--)
				{
					if (!string.IsNullOrEmpty(stack[i].StructContext))
					{
						return stack[i].StructContext;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the content comments
		/// </summary>
		public string Comment
		{
			get
			{
				if (stack.Count == 0)
				{
					return baseComment;
				}
				// Unlike the other inherited values, comments accumulate: baseComment first, then
				// every entry's comment from the root to the top, joined by newlines. For example,
				// a base "a" and a top entry with "b" give "a", a newline, then "b"; null when
				// none is set.
				StringBuilder sb = null;
				if (!string.IsNullOrEmpty(baseComment))
				{
					sb = new StringBuilder(baseComment);
				}
				for (int i = 0; i < stack.Count; i++)
				{
					if (!string.IsNullOrEmpty(stack[i].Comment))
					{
						if (sb == null)
						{
							sb = new StringBuilder(stack[i].Comment);
						}
						else
						{
							sb.Append($"{Environment.NewLine}{stack[i].Comment}");
						}
					}
				}
				if (sb == null)
				{
					return null;
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Nearest non-empty preview id from the top down; basePreviewId is used only when the list
		/// is empty.
		/// </summary>
		public string PreviewId
		{
			get
			{
				if (stack.Count == 0)
				{
					return basePreviewId;
				}
				for (int i = stack.Count - 1; i >= 0; i--)
				{
					if (!string.IsNullOrEmpty(stack[i].PreviewId))
					{
						return stack[i].PreviewId;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Builds a readable path of the form "root / child#n", where n is what the parent's
		/// GetChildNumber returns for that name. Push registers each child with its parent before
		/// adding it, so the count includes that child; a placeholder entry appears in the path
		/// too.
		/// </summary>
		public string DecoratedXpath
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < stack.Count; i++)
				{
					sb.Append(stack[i].Name);
					if (i > 0)
					{
						sb.Append("#" + stack[i - 1].GetChildNumber(stack[i].Name));
					}
					if (i < stack.Count - 1)
					{
						sb.Append(" / ");
					}
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Returns if the last stack entry's BreakSegmentAtNewLineIfTagIsWsPreserve attribute is true
		/// </summary>
		public bool BreakSegmentAtNewLineIfTagIsWsPreserve
		{
			get
			{
				if (stack.Count == 0)
				{
					return false;
				}
				return stack[stack.Count - 1].BreakSegmentAtNewLineIfTagIsWsPreserve;
			}
		}

		/// <summary>
		/// Returns the structural white space handling type of the element of the top of the stack
		/// </summary>
		public WSHandlingType WSHandlingType
		{
			get
			{
				// Inherit is resolved in the same order as in Push: normalize off forces Preserve,
				// an empty list uses baseWSHandling, and otherwise the top entry's WSHandling is
				// used. If Inherit is still the result, for example because baseWSHandling is
				// Inherit, an exception is thrown.
				WSHandlingType wst = WSHandlingType.Inherit;
				if (!normalize)
				{
					wst = WSHandlingType.Preserve;
				}
				else if (stack.Count == 0)
				{
					wst = baseWSHandling;
				}
				else
				{
					wst = stack[stack.Count - 1].WSHandling;
				}
				if (wst == WSHandlingType.Inherit)
				{
					throw new Exception("Inherit as a wshandlingtype is not valid");
				}
				return wst;
			}
		}

		internal void PushInlineStackEntry(string name, WSHandlingType type, StackEntry.TranslatabilityLevel translatabilityLevel)
		{
			// Inline entries belong to the innermost element. With nothing open, a placeholder is
			// pushed as Inherit and StronglyTranslatable, so it takes baseWSHandling (or Preserve
			// when not normalizing) and counts as translatable.
			if (stack.Count == 0)
			{
				Push(dummytagname, 0, 0, WSHandlingType.Inherit, false, StackEntry.TranslatabilityLevel.StronglyTranslatable);
			}
			stack[stack.Count - 1].PushInlineStackEntry(name, type, translatabilityLevel);
		}

		internal void PushTrackChangesStackEntry(XmlTag_v2 changeTrackInfo)
		{
			if (stack.Count == 0)
			{
				Push(dummytagname, 0, 0, WSHandlingType.Inherit, false, StackEntry.TranslatabilityLevel.StronglyTranslatable);
			}
			stack[stack.Count - 1].PushTrackChangesStackEntry(changeTrackInfo);
		}

		/// <summary>
		/// Delete the most recently added inline tags object (if possible)
		/// </summary>
		/// <param name="name">tag name</param>
		public void PopInlineStackEntry(string name)
		{
			if (stack.Count == 0)
			{
				return;
			}
			// The top entry is removed only when it is the placeholder and its own pop returned
			// true; a real element stays until Pop is called, whatever that call returns.
			if (stack[stack.Count - 1].PopInlineWSHandling(name) && stack[stack.Count - 1].Name == dummytagname)
			{
				stack.RemoveAt(stack.Count - 1);
			}
		}

		/// <summary>
		/// Delete the most recently added track changes tags object (if possible)
		/// </summary>
		/// <param name="name">tag name</param>
		public void PopTrackChangesStackEntry(string name)
		{
			if (stack.Count == 0)
			{
				return;
			}
			// Same rule as PopInlineStackEntry: only a placeholder whose track-changes pop
			// returned true is dropped.
			if (stack[stack.Count - 1].PopTrackChangesStackEntry(name) && stack[stack.Count - 1].Name == dummytagname)
			{
				stack.RemoveAt(stack.Count - 1);
			}
		}

		/// <summary>
		/// Push a new element into the stack and increment the element counter of its father element
		/// </summary>
		/// <param name="name">
		/// The name of the element
		/// </param>
		/// <param name="line">
		/// The line of the element (provided by the xml reader)
		/// </param>
		/// <param name="column">
		/// The column of the element (provided by the xml reader)
		/// </param>
		/// <param name="wstype">
		/// The structural white space handling type of the element
		/// </param>
		/// <param name="breakSegmentAtNewLine">
		/// Value of the same named attribute of the element
		/// </param>
		/// <param name="translatabilityLevel">List of translatable attributes. Specifies the translatability if any of the attribute was added to this list.</param>
		internal void Push(string name, int line, int column, WSHandlingType wstype, bool breakSegmentAtNewLine, StackEntry.TranslatabilityLevel translatabilityLevel)
		{
			// The placeholder pushed by the inline and track-changes methods also goes through
			// here, so it is counted as a child of any parent entry.
			StackEntry se = new StackEntry(name, line, column)
			{
				BreakSegmentAtNewLineIfTagIsWsPreserve = breakSegmentAtNewLine
			};
			// Explicit Preserve or Normalize is stored as given. Inherit copies the parent's
			// structural handling, or baseWSHandling at the root, and becomes Preserve whenever
			// normalize is off.
			if (wstype == WSHandlingType.Preserve || wstype == WSHandlingType.Normalize)
			{
				se.StructuralWSHandling = wstype;
			}
			else if (wstype == WSHandlingType.Inherit)
			{
				if (!normalize)
				{
					se.StructuralWSHandling = WSHandlingType.Preserve;
				}
				else if (stack.Count == 0)
				{
					se.StructuralWSHandling = baseWSHandling;
				}
				else
				{
					se.StructuralWSHandling = stack[stack.Count - 1].StructuralWSHandling;
				}
			}
			// WeeklyTranslatable takes the parent's Translatable flag and is translatable at the
			// root; for example, a weekly child of a Nontranslatable parent is not translatable.
			// An unknown level throws before the list is changed.
			switch (translatabilityLevel)
			{
				case StackEntry.TranslatabilityLevel.Nontranslatable:
					se.Translatable = false;
					break;
				case StackEntry.TranslatabilityLevel.StronglyTranslatable:
					se.Translatable = true;
					break;
				case StackEntry.TranslatabilityLevel.WeeklyTranslatable:
					if (stack.Count == 0)
					{
						se.Translatable = true;
					}
					else
					{
						se.Translatable = stack[stack.Count - 1].Translatable;
					}
					break;
				default:
					throw new ArgumentException();
			}
			// The parent's child counter is increased before the new entry is added, which
			// DecoratedXpath relies on; at the root there is no parent to count it.
			if (stack.Count > 0)
			{
				stack[stack.Count - 1].AddChildElement(name);
			}
			stack.Add(se);
		}

		/// <summary>
		/// Delete the most recently added tags object (if possible)
		/// </summary>
		public void Pop()
		{
			// Count leaves out the placeholder, so with only the placeholder left Pop does
			// nothing; the placeholder is removed only through the inline and track-changes pops.
			if (Count > 0)
			{
				stack.RemoveAt(stack.Count - 1);
			}
		}

		/// <summary>
		/// Sets the actual depth as a content context
		/// </summary>
		/// <param name="context">
		/// Content context
		/// </param>
		public bool SetContextForContent(string context)
		{
			// The return value is true when no context was in effect before this call (the nearest
			// one, or the base value when the list is empty), and false when this call overrides
			// an inherited context.
			bool ret = string.IsNullOrEmpty(Context);
			if (stack.Count == 0)
			{
				baseContext = context;
			}
			else
			{
				stack[stack.Count - 1].Context = context;
				// The depth stored is the list length, which is the 1-based position of the top
				// entry.
				stack[stack.Count - 1].ContextDepth = stack.Count;
			}
			return ret;
		}

		/// <summary>
		/// Sets the actual depth as the structcontext
		/// </summary>
		/// <param name="structcontext">
		/// Structural context
		/// </param>
		public bool SetStructContextForContent(string structcontext)
		{
			// Returns true when no structural context was in effect beforehand. Unlike the content
			// context, no depth is recorded.
			bool ret = string.IsNullOrEmpty(StructuralContext);
			if (stack.Count == 0)
			{
				baseStructContext = structcontext;
			}
			else
			{
				stack[stack.Count - 1].StructContext = structcontext;
			}
			return ret;
		}

		/// <summary>
		/// Sets the actual and the upper level as a content context
		/// </summary>
		/// <param name="context">
		/// Content context
		/// </param>
		public bool SetContextForContentAndSibling(string context)
		{
			// Sets the context on the top entry and on its parent; for example, with three entries
			// the top gets depth 3 and the parent depth 2. With a single entry, the base field
			// stands in for the parent, so the context outlives that entry once it is popped.
			bool ret = string.IsNullOrEmpty(Context);
			if (stack.Count == 0)
			{
				baseContext = context;
			}
			else if (stack.Count == 1)
			{
				stack[stack.Count - 1].Context = context;
				stack[stack.Count - 1].ContextDepth = stack.Count;
				baseContext = context;
			}
			else
			{
				stack[stack.Count - 1].Context = context;
				stack[stack.Count - 1].ContextDepth = stack.Count;
				stack[stack.Count - 2].Context = context;
				stack[stack.Count - 2].ContextDepth = stack.Count - 1;
			}
			return ret;
		}

		/// <summary>
		/// Sets the actual and the upper level as a structural context
		/// </summary>
		/// <param name="structcontext">
		/// Structural context
		/// </param>
		public bool SetStructContextForContentAndSibling(string structcontext)
		{
			// Same pattern as SetContextForContentAndSibling, without depths: the parent gets the
			// value, or the base field when only one entry is open.
			bool ret = string.IsNullOrEmpty(StructuralContext);
			if (stack.Count == 0)
			{
				baseStructContext = structcontext;
			}
			else if (stack.Count == 1)
			{
				stack[stack.Count - 1].StructContext = structcontext;
				baseStructContext = structcontext;
			}
			else
			{
				stack[stack.Count - 1].StructContext = structcontext;
				stack[stack.Count - 2].StructContext = structcontext;
			}
			return ret;
		}

		/// <summary>
		/// Sets the actual and the upper level as a content comment
		/// </summary>
		/// <param name="comment">
		/// Content comment
		/// </param>
		public void AddCommentForContentAndSibling(string comment)
		{
			// The comment goes to a single place: the parent entry, or baseComment when zero or
			// one entry is open. Because the Comment getter joins every level, the text shows
			// under the top entry and any later siblings until that parent is popped.
			if (stack.Count == 0)
			{
				// A newline separator is added only when a comment already exists, so the first
				// comment never starts with a newline.
				if (!string.IsNullOrEmpty(baseComment))
				{
					baseComment += Environment.NewLine;
				}
				baseComment += comment;
			}
			else if (stack.Count == 1)
			{
				if (!string.IsNullOrEmpty(baseComment))
				{
					baseComment += Environment.NewLine;
				}
				baseComment += comment;
			}
			else
			{
				if (!string.IsNullOrEmpty(stack[stack.Count - 2].Comment))
				{
					stack[stack.Count - 2].Comment += Environment.NewLine;
				}
				stack[stack.Count - 2].Comment += comment;
			}
		}

		/// <summary>
		/// Sets the actual as a content comment
		/// </summary>
		/// <param name="comment">
		/// Content comment
		/// </param>
		public void AddCommentForContent(string comment)
		{
			// Appends to the top entry only, or to baseComment when nothing is open, so the text
			// is dropped from Comment once that entry is popped.
			if (stack.Count == 0)
			{
				if (!string.IsNullOrEmpty(baseComment))
				{
					baseComment += Environment.NewLine;
				}
				baseComment += comment;
			}
			else
			{
				if (!string.IsNullOrEmpty(stack[stack.Count - 1].Comment))
				{
					stack[stack.Count - 1].Comment += Environment.NewLine;
				}
				stack[stack.Count - 1].Comment += comment;
			}
		}

		/// <summary>
		/// An empty list counts as structural content.
		/// </summary>
		public bool IsStructuralContent
		{
			get
			{
				if (stack.Count == 0)
				{
					return true;
				}
				return stack[stack.Count - 1].IsStructuralContent;
			}
		}

		/// <summary>
		/// Replaces rather than appends: a later id on the same entry overwrites the earlier one.
		/// </summary>
		public void AddPreviewIdForContent(string id)
		{
			if (stack.Count == 0)
			{
				basePreviewId = id;
			}
			else
			{
				stack[stack.Count - 1].PreviewId = id;
			}
		}

		/// <summary>
		/// With a single entry, basePreviewId stands in for the parent, as in
		/// SetContextForContentAndSibling.
		/// </summary>
		public void AddPreviewIdForContentAndSibling(string id)
		{
			if (stack.Count == 0)
			{
				basePreviewId = id;
			}
			else if (stack.Count == 1)
			{
				basePreviewId = id;
				stack[stack.Count - 1].PreviewId = id;
			}
			else
			{
				stack[stack.Count - 1].PreviewId = id;
				stack[stack.Count - 2].PreviewId = id;
			}
		}

		internal bool ContainsOpenPair(string name, bool handleNamesCaseInsensitive)
		{
			// Scans every entry, including the placeholder. The case-insensitive test lowercases
			// both names with the invariant culture.
			foreach (StackEntry se in stack)
			{
				if (se.Name == name || (handleNamesCaseInsensitive && se.Name.ToLowerInvariant() == name.ToLowerInvariant()))
				{
					return true;
				}
			}
			return false;
		}

		public bool InNontranslatableEnvironment
		{
			get
			{
				// An empty list is never in a nontranslatable environment.
				if (stack.Count == 0)
				{
					return false;
				}
				return stack[stack.Count - 1].InNontranslatableEnvironment;
			}
		}

		internal TranslatabilityState TranslatableEnvironment
		{
			get
			{
				// When the top entry is not in a nontranslatable environment, the state is
				// Translatable. Otherwise a top entry still flagged Translatable means the block
				// comes from inline tags, and a non-translatable one means it comes from
				// structure.
				if (!InNontranslatableEnvironment)
				{
					return TranslatabilityState.Translatable;
				}
				if (stack.Count > 0)
				{
					if (stack[stack.Count - 1].Translatable)
					{
						return TranslatabilityState.InlineNonTranslatable;
					}
					return TranslatabilityState.StructuralNonTranslatable;
				}
				throw new Exception("Empty stack should be translatable.");
			}
		}

		internal enum TranslatabilityState
		{
			Translatable,
			StructuralNonTranslatable,
			InlineNonTranslatable
		}

		internal enum TranslatabilityEnvironmentChangeType
		{
			None,
			Translatable2StructuralNonTranslatable,
			Translatable2InlineNonTranslatable,
			StructuralNonTranslatable2Translatable,
			StructuralNonTranslatable2InlineNonTranslatable,
			InlineNonTranslatable2Translatable,
			InlineNonTranslatable2StructuralNonTranslatable,
		}

		internal TranslatabilityEnvironmentChangeType DetermineTranslatabilityChange(bool isStructural, StackEntry.TranslatabilityLevel translatabilityLevel)
		{
			// Predicts the transition caused by opening a tag. From Translatable, only
			// Nontranslatable changes the state, to structural or inline according to
			// isStructural. From StructuralNonTranslatable, only StronglyTranslatable escapes.
			// From InlineNonTranslatable, StronglyTranslatable returns to Translatable; a
			// structural tag also does so when weekly, or becomes structural when Nontranslatable.
			// Inline Nontranslatable and weekly tags keep the current state.
			switch (TranslatableEnvironment)
			{
				case TranslatabilityState.Translatable:
					if (translatabilityLevel == StackEntry.TranslatabilityLevel.Nontranslatable)
					{
						if (isStructural)
						{
							return TranslatabilityEnvironmentChangeType.Translatable2StructuralNonTranslatable;
						}
						return TranslatabilityEnvironmentChangeType.Translatable2InlineNonTranslatable;
					}
					return TranslatabilityEnvironmentChangeType.None;
				case TranslatabilityState.InlineNonTranslatable:
					if (isStructural)
					{
						switch (translatabilityLevel)
						{
							case StackEntry.TranslatabilityLevel.Nontranslatable:
								return TranslatabilityEnvironmentChangeType.InlineNonTranslatable2StructuralNonTranslatable;
							case StackEntry.TranslatabilityLevel.WeeklyTranslatable:
								// A weekly structural tag takes the top entry's Translatable flag,
								// as Push does. InlineNonTranslatable is reported only when that
								// flag is true, so the tag resolves to Translatable.
								if (stack.Count == 0)
								{
									return TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable;
								}
								if (stack[stack.Count - 1].Translatable)
								{
									return TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable;
								}
								else
								{
									throw new Exception("Being in inline nontranslatable region in a structurally nontranslatable tag is not possible.");
								}
							case StackEntry.TranslatabilityLevel.StronglyTranslatable:
								return TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable;
							default:
								throw new ArgumentException();
						}
					}
					switch (translatabilityLevel)
					{
						case StackEntry.TranslatabilityLevel.Nontranslatable:
							return TranslatabilityEnvironmentChangeType.None;
						case StackEntry.TranslatabilityLevel.WeeklyTranslatable:
							return TranslatabilityEnvironmentChangeType.None;
						case StackEntry.TranslatabilityLevel.StronglyTranslatable:
							return TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable;
						default:
							throw new ArgumentException();
					}
				case TranslatabilityState.StructuralNonTranslatable:
					if (translatabilityLevel == StackEntry.TranslatabilityLevel.Nontranslatable || translatabilityLevel == StackEntry.TranslatabilityLevel.WeeklyTranslatable)
					{
						return TranslatabilityEnvironmentChangeType.None;
					}
					if (translatabilityLevel == StackEntry.TranslatabilityLevel.StronglyTranslatable)
					{
						return TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2Translatable;
					}
					throw new ArgumentException();
				default:
					throw new ArgumentException();
			}
		}

		internal TranslatabilityEnvironmentChangeType DetermineTranslatabilityChange(string tagName, bool isStructural)
		{
			// Predicts the transition caused by closing tagName. For a structural close, the loop
			// walks down from the top to the nearest entry with that name, never accepting index
			// 0, then steps one below it. For example, with [a, b, c, b], closing b stops at 3 and
			// targets 2; closing a runs to -1 and ends at -2.
			if (isStructural)
			{
				int backtrackTarget;
				for (backtrackTarget = stack.Count - 1; backtrackTarget >= 0 && (stack[backtrackTarget].Name != tagName || backtrackTarget <= 0); backtrackTarget--)
				{
				}
				backtrackTarget--;
				// Closing the outermost element, or a name that is not open, is treated as
				// returning to Translatable from whatever the current state is.
				if (backtrackTarget < 0)
				{
					TranslatabilityState env3 = TranslatableEnvironment;
					switch (env3)
					{
						case TranslatabilityState.Translatable:
							return TranslatabilityEnvironmentChangeType.None;
						case TranslatabilityState.StructuralNonTranslatable:
							return TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2Translatable;
						case TranslatabilityState.InlineNonTranslatable:
							return TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable;
						default:
							throw new ArgumentException();
					}
				}
				else
				{
					TranslatabilityState env = TranslatableEnvironment;
					// Entries above the target are removed temporarily so that
					// TranslatableEnvironment can be read as it will be after the close. The
					// finally block appends them back in their original order, so the list is
					// unchanged afterward, even when an exception is thrown.
					List<StackEntry> badCache = new List<StackEntry>();
					badCache.AddRange(stack.GetRange(backtrackTarget + 1, stack.Count - (backtrackTarget + 1)));
					stack.RemoveRange(backtrackTarget + 1, stack.Count - (backtrackTarget + 1));
					try
					{
						switch (env)
						{
							case TranslatabilityState.Translatable:
                            {
								TranslatabilityState state = TranslatableEnvironment;
								switch (state)
								{
									case TranslatabilityState.Translatable:
										return TranslatabilityEnvironmentChangeType.None;
									case TranslatabilityState.StructuralNonTranslatable:
										return TranslatabilityEnvironmentChangeType.Translatable2StructuralNonTranslatable;
									case TranslatabilityState.InlineNonTranslatable:
										return TranslatabilityEnvironmentChangeType.Translatable2InlineNonTranslatable;
									default:
										throw new ArgumentException();
								}
							}
							case TranslatabilityState.StructuralNonTranslatable:
                            {
								TranslatabilityState state = TranslatableEnvironment;
								switch (state)
								{
									case TranslatabilityState.Translatable:
										return TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2Translatable;
									case TranslatabilityState.StructuralNonTranslatable:
										return TranslatabilityEnvironmentChangeType.None;
									case TranslatabilityState.InlineNonTranslatable:
										return TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2InlineNonTranslatable;
									default:
										throw new ArgumentException();
								}
							}
							case TranslatabilityState.InlineNonTranslatable:
                            {
								TranslatabilityState state = TranslatableEnvironment;
								switch (state)
								{
									case TranslatabilityState.Translatable:
										return TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable;
									case TranslatabilityState.StructuralNonTranslatable:
										return TranslatabilityEnvironmentChangeType.InlineNonTranslatable2StructuralNonTranslatable;
									case TranslatabilityState.InlineNonTranslatable:
										return TranslatabilityEnvironmentChangeType.None;
									default:
										throw new ArgumentException();
								}
							}
							default:
								throw new ArgumentException();
						}
					}
					finally
					{
						stack.AddRange(badCache);
					}
				}
			}
			// For an inline close, a structural non-translatable state is unaffected. Otherwise
			// the top entry predicts its own state after popping tagName, which is then compared
			// with the current state; an empty list gives None.
			switch (TranslatableEnvironment)
			{
				case TranslatabilityState.Translatable:
				case TranslatabilityState.InlineNonTranslatable:
				{
					if (stack.Count == 0)
					{
						return TranslatabilityEnvironmentChangeType.None;
					}
					StackEntry topEntry = stack[stack.Count - 1];
					TranslatabilityState translatabilityStateAfter = topEntry.DetermineTranslatabilityStateAfterPop(tagName);
					switch (translatabilityStateAfter)
					{
						case TranslatabilityState.Translatable:
							if (TranslatableEnvironment == TranslatabilityState.Translatable)
							{
								return TranslatabilityEnvironmentChangeType.None;
							}
							return TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable;
						case TranslatabilityState.StructuralNonTranslatable:
							if (TranslatableEnvironment == TranslatabilityState.Translatable)
							{
								return TranslatabilityEnvironmentChangeType.Translatable2StructuralNonTranslatable;
							}
							return TranslatabilityEnvironmentChangeType.InlineNonTranslatable2StructuralNonTranslatable;
						case TranslatabilityState.InlineNonTranslatable:
							if (TranslatableEnvironment == TranslatabilityState.Translatable)
							{
								return TranslatabilityEnvironmentChangeType.Translatable2InlineNonTranslatable;
							}
							return TranslatabilityEnvironmentChangeType.None;
						default:
							throw new ArgumentException();
					}
				}
				case TranslatabilityState.StructuralNonTranslatable:
					return TranslatabilityEnvironmentChangeType.None;
				default:
					throw new ArgumentException();
			}
		}

		internal bool CalculateExtraInfosTakingEmptyTagIntoAccount(EmptyTagExtraInfo etei, string actXPath, out string comment, out string context, out string structuralContext, out string previewId)
		{
			bool retDuplicateContext = false;
			// The empty tag's comment is appended on a new line after the stack's comment, even
			// when the stack has none, in which case the result starts with a newline. etei may be
			// null.
			comment = Comment + ((etei != null && !string.IsNullOrEmpty(etei.Comment)) ? (Environment.NewLine + etei.Comment) : null);
			// The result is false when both the empty tag and the stack supply a context; the
			// tag's context still wins in that case.
			if (etei != null && !string.IsNullOrEmpty(etei.Context) && !string.IsNullOrEmpty(Context))
			{
				retDuplicateContext = true;
			}
			context = ((etei != null && !string.IsNullOrEmpty(etei.Context)) ? etei.Context : (string.IsNullOrEmpty(Context) ? null : Context));
			// The structural context falls back first to the context resolved on the line above,
			// then to actXPath. For example, with no structural or content context anywhere, the
			// result is actXPath.
			structuralContext = ((etei != null && !string.IsNullOrEmpty(etei.StrucutralContext)) ? etei.StrucutralContext : (string.IsNullOrEmpty(StructuralContext) ? (string.IsNullOrEmpty(context) ? actXPath : context) : StructuralContext));
			previewId = ((etei != null && !string.IsNullOrEmpty(etei.PreviewId)) ? etei.PreviewId : (string.IsNullOrEmpty(PreviewId) ? null : PreviewId));
			return !retDuplicateContext;
		}

		/// <summary>
		/// The base fields hold values set when no element is open, or set by the sibling setters
		/// for the only open entry. Every getter except Comment returns them only while the list is
		/// empty.
		/// </summary>
		private string baseContext;

		private string baseStructContext;

		private string baseComment;

		private string basePreviewId;

		private readonly WSHandlingType baseWSHandling;

		private readonly bool normalize;

		private readonly List<StackEntry> stack = new List<StackEntry>();

		/// <summary>
		/// Name that marks the placeholder entry holding inline and track-changes entries pushed
		/// while no element is open.
		/// </summary>
		private readonly string dummytagname = "";
	}
}
