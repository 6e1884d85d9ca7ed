/*
 * Keeps the open elements, newest at index 0, each with the namespace declarations written on it,
 * and builds from them the attribute text that redeclares every namespace in scope. The text is
 * cached and reset to null whenever a pushed or popped element carries declarations, so the next
 * GetNecessaryNameSpaceDeclaration call rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.Common
{
	public class TagStack
	{
		private String necessaryNameSpaceDeclaration;
		List<TagElement> tagStack = new List<TagElement>();

		public int Count
		{
			get { return this.tagStack.Count; }
		}

		public void AddToStack(String tagName, Dictionary<String, String> nameSpaces)
		{
			this.tagStack.Insert(0, new TagElement(tagName, nameSpaces));

			if (nameSpaces != null && nameSpaces.Count > 0)
			{
				this.necessaryNameSpaceDeclaration = null;
			}
		}

		public bool TryToRemoveFromStack(String tagName)
		{
			// Only the top entry can be removed; the name comparison is ordinal and
			// case-sensitive.
			if (this.tagStack.Count > 0 && this.tagStack[0].Equals(tagName))
			{
				if (tagStack[0].HasDeclaredNameSpaces)
					this.necessaryNameSpaceDeclaration = null;
				this.tagStack.RemoveAt(0);
				return true;
			}
			return false;
		}

		public String GetNecessaryNameSpaceDeclaration()
		{
			if (necessaryNameSpaceDeclaration == null)
				setNecessaryNameSpaceDeclaration();

			return necessaryNameSpaceDeclaration;
		}

		private void setNecessaryNameSpaceDeclaration()
		{
			Dictionary<String, String> nameSpacesToDeclare = new Dictionary<string, string>();

			// Walks from the innermost element outward and keeps the first value seen per prefix,
			// so an inner redeclaration wins: with b (xmlns:p="x2") open inside a (xmlns:p="x1"),
			// the result is ' xmlns:p="x2"'.
			foreach (TagElement tagElement in tagStack)
			{
				if (tagElement.HasDeclaredNameSpaces)
				{
					foreach (var nameSpace in tagElement.GetNameSpacesToDeclareAsString())
					{
						if (!nameSpacesToDeclare.ContainsKey(nameSpace.Key))
							nameSpacesToDeclare.Add(nameSpace.Key, nameSpace.Value);
					}
				}
			}

			StringBuilder nameSpaceStringBuilder = new StringBuilder();

			foreach (var kvPair in nameSpacesToDeclare)
			{
				String resultingNameSpace = "xmlns";
				if (kvPair.Key != string.Empty)
					resultingNameSpace += ":" + kvPair.Key;
				String resultingAttribute = resultingNameSpace + "=\"" + kvPair.Value + "\"";
				nameSpaceStringBuilder.Append(" " + resultingAttribute);
			}

			// An empty stack gives an empty string, which is also cached because it is not null.
			this.necessaryNameSpaceDeclaration = nameSpaceStringBuilder.ToString();

		}

	}
	public class TagElement
	{
		String name = string.Empty;
		Dictionary<String, String> nameSpaces = new Dictionary<string, string>();

		public bool HasDeclaredNameSpaces
		{
			get { return this.nameSpaces != null && this.nameSpaces.Count > 0; }
			// The setter does nothing.
			private set { }
		}

		public TagElement(String name, Dictionary<String, String> nameSpaces)
		{
			this.name = name;
			// A null dictionary means no namespaces are declared.
			this.nameSpaces = nameSpaces;
		}

		public Dictionary<String, String> GetNameSpacesToDeclareAsString()
		{
			Dictionary<String, String> result = new Dictionary<string, string>();

			// Called only after HasDeclaredNameSpaces is true, so nameSpaces is not null here.
			foreach (var nameSpace in this.nameSpaces)
			{
				result.Add(nameSpace.Key, nameSpace.Value);
			}

			return result;
		}

		public bool Equals(String name)
		{
			return (this.name.Equals(name));
		}
	}
}
