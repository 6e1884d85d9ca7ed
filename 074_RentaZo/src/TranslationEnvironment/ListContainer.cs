using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RentaZo.TranslationEnvironment
{
	///<summary>
	/// Stores a list which contains different elements or list containers and each element/list container
	/// have a corresponding name.
	///</summary>
	[Serializable]
	public class ListContainer
	{
		ArrayList list;
		object name;
		ArrayList names;

		///<summary>Initializes a new ListContainer.</summary>
		public ListContainer()
		{
			list = new ArrayList();
			names = new ArrayList();
		}

		///<summary>Returns a copy of the instance.</summary>
		public ListContainer Clone()
		{
			// MemberwiseClone is shallow: the clone shares the same list and names ArrayLists, so
			// changes through one show in the other.
			return (ListContainer)MemberwiseClone();
		}

		/// <summary>Adds an element with the given name to the end of the list.</summary>
		/// <param name="element">The element to add.
		/// The element can be either a simple element or a ListContainer.</param>
		/// <param name="name">Name of the element (can be null).
		/// If the elements are list containers, their names have to be the same.</param>
		public void Add(object element, object name)
		{
			list.Add(element);
			names.Add(name);
		}

		///<summary>Adds an element with an empty name to the end of the list.
		///</summary>
		///<param name="element">The element to add.
		/// The element can be either a simple element or a ListContainer.</param>
		public void Add(object element)
		{
			list.Add(element);
			// Every Add keeps list and names the same length; names[i] is the name of list[i].
			names.Add("");
		}

		/// <summary>Removes the first occurence of the given element from the ListContainer.
		/// The length of the ListContainer decreases.</summary>
		/// <param name="element">The element top remove.</param>
		/// <returns>index of the removed element. -1 if nothing removed</returns>
		public int RemoveElement(object element)
		{
			for (int i = 0; i < list.Count; i++)
			{
				// Matching uses reference equality, not Equals, so an equal but distinct object is
				// not found.
				if (list[i] == element)
				{
					// The element and its name are removed together, so list and names stay
					// aligned by index.
					list.RemoveAt(i);
					names.RemoveAt(i);
					return i;
				}
			}
			return -1;
		}

		///<summary>Removes the element at the given position from the ListContainer.
		/// The length of the ListContainer decreases.</summary>
		/// <param name="pos">Position of the element to remove.</param>
		public void RemoveAt(int pos)
		{
			list.RemoveAt(pos);
			names.RemoveAt(pos);
		}

		/// <summary>
		/// Removes the item with the given name from the List.
		/// This method assumes that the items are ListContainers, which all have a Name.
		/// </summary>
		/// <param name="name">Name of the ListContainer to remove.</param>
		/// <returns>index of the removed element. -1 if nothing removed</returns>
		public int RemoveName(object name)
		{
			for (int i = 0; i < list.Count; i++)
			{
				// Every element must be a ListContainer or the cast throws; names are compared by
				// reference as objects.
				if (((ListContainer)(list[i])).Name == name)
				{
					list.RemoveAt(i);
					names.RemoveAt(i);
					return i;
				}
			}
			return -1;
		}

		///<summary>Returns the index of the specified element.</summary>
		///<param name="element">The element to look for.</param>
		///<returns>The index of the element if the element is successfully found, or -1 otherwise. </returns>
		public int FindElement(object element)
		{
			return list.IndexOf(element);
		}

		/// <summary>
		/// Determines value-based equality with another list container.
		/// </summary>
		/// <param name="otherListContainer">The other list container to compare with.</param>
		/// <returns>true, if both list containers contain the same names in the same order, and recursively the same lists in the same orders.
		/// false, otherwise.</returns>
		public bool EqualsLC(ListContainer otherListContainer)
		{
			// The names loop below runs over this instance's Names and indexes the other's, so
			// both name lists must be at least as long.
			if (this.List.Count != otherListContainer.List.Count)
				return false;

			for (int i = 0; i < this.Names.Count; i++)
			{
				if (this.Names[i]?.ToString() != otherListContainer.Names[i]?.ToString())
					return false;
			}

			for (int i = 0; i < this.List.Count; i++)
			{
				// Every element of both lists must be a ListContainer; the inner elements are
				// compared by their ToString text, one level deep.
				var list = (ListContainer)this.List[i];
				var otherList = (ListContainer)otherListContainer.List[i];

				if (list.List.Count != otherList.List.Count)
					return false;

				for (int n = 0; n < list.List.Count; n++)
				{
					if (list.List[n].ToString() != ((ListContainer)otherListContainer.List[i]).List[n].ToString())
						return false;
				}

			}
			return true;
		}

		///<summary>Returns the index of the specified element name.</summary>
		///<param name="name">The element name to look for.</param>
		///<returns>The index of the element name if the element name is successfully found, or -1 otherwise. </returns>
		public int FindName(string name)
		{
			return names.IndexOf(name);
		}

		///<summary>Gets the IList of the instance.
		/// It can't be a Set, because it contains duplicate elements.</summary>
		public ArrayList List
		{
			get { return list; }
		}

		///<summary>Gets the IList of the names of the elements of the instance.
		/// It can't be a Set, because it contains duplicate elements.</summary>
		public ArrayList Names
		{
			get { return names; }
		}

		///<summary>Gets or sets the name of the ListContainer.</summary>
		public object Name
		{
			get { return name; }
			set { name = value; }
		}

		///<summary>Removes every Expression from the list that does not contain the given character.</summary>
		///<param name="divPattern">The character to look for.</param>
		public void ClearExpressionsThatDoesNotContain(string divPattern)
		{
			for (int i = list.Count - 1; i >= 0; i--)
			{
				// Every element must be a ListContainer whose Name is a Regex; the check is on the
				// pattern text, not on matches.
				if (!((Regex)((ListContainer)list[i]).Name).ToString().Contains(divPattern))
				{
					list.RemoveAt(i);
					names.RemoveAt(i);
				}
			}
			return;
		}
	}
}
