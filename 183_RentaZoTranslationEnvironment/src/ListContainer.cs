/*
 * Keeps two parallel ArrayLists, one of elements and one of names, where index i in each belongs
 * to the same entry, and gives the container its own Name so containers can nest into rule trees.
 * Every add and removal here changes both lists together to keep them aligned, and code that edits
 * List or Names directly must do the same.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace RentaZo.TranslationEnvironment
{
	/// <summary>
	/// Summary description for ListContainer.
	/// </summary>
	[Serializable]
	public class ListContainer
	{
		public ListContainer
			()
		{
			list = new ArrayList();
			names = new ArrayList();
		}

		public ListContainer Clone()
		{
			// MemberwiseClone is shallow, so the clone shares the same list and names ArrayList
			// instances and a change made through either one shows in both.
			return ( ListContainer ) this.MemberwiseClone();
		}

		public void Add( object element, object name )
		{
			list.Add( element );
			names.Add( name );
		}

		public void Add( object element )
		{
			list.Add( element );
			// The empty string keeps names the same length as list.
			names.Add( (object) "" );
		}

		public System.Collections.ArrayList List
		{
			get
			{
				return list;
			}
		}

		public int RemoveElement( object element )
		{
			for ( int i = 0; i < list.Count; i++ )
			{
				// The == on object compares references, so an equal value held in a different
				// instance is not found.
				if ( list[ i ] == element )
				{
					list.RemoveAt( i );
					names.RemoveAt( i );
					return i;
				}
			}
			return -1;
		}

		public void RemoveAt( int pos )
		{
			list.RemoveAt( pos );
			names.RemoveAt( pos );
		}

		public int RemoveName( object name )
		{
			for ( int i = 0; i < list.Count; i++ )
			{
				if ( ( ( ListContainer ) list[ i ] ).Name == name )
				{
					list.RemoveAt( i );
					names.RemoveAt( i );
					return i;
				}
			}
			return -1;
		}

		public int FindElement( object element )
		{
			return List.IndexOf( element );
		}

		public bool EqualsLC( ListContainer otherListContainer )
		{
			// Compares entry counts, then names by their text (two nulls match), then treats every
			// element of both as a ListContainer and compares their items pairwise by ToString.
			// The children's own Name values are not compared.
			if ( List.Count != otherListContainer.List.Count )
			{
				return false;
			}
			for ( int i = 0; i < Names.Count; i++ )
			{
				if ( Names[i]?.ToString() != otherListContainer.Names[i]?.ToString() )
				{
					return false;
				}
			}
			for ( int i = 0; i < List.Count; i++ )
			{
				ListContainer lc1 = ( ListContainer ) List[i];
				ListContainer lc2 = ( ListContainer ) otherListContainer.List[i];
				if ( lc1.List.Count != lc2.List.Count )
				{
					return false;
				}
				for ( int j = 0; j < lc1.List.Count; j++ )
				{
					if ( lc1.List[j].ToString() != ( ( ListContainer ) otherListContainer.List[i] ).List[j].ToString() )
					{
						return false;
					}
				}
			}
			return true;
		}

		public int FindName( string name )
		{
			return names.IndexOf( name );
		}

		public System.Collections.ArrayList Names
		{
			get
			{
				return names;
			}
		}

		public object Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		internal void ClearExpressionsThatDoesNotContain( string divPattern )
		{
			// Walks backwards so RemoveAt does not shift entries that are still to be visited.
			// Each element must be a ListContainer whose Name is a Regex, and its pattern text is
			// searched for divPattern.
			for ( int i = list.Count - 1; i >= 0; i-- )
			{
				if ( !((  Regex ) ((ListContainer)list[i]).Name).ToString().Contains( divPattern ))
				{
					list.RemoveAt( i );
					names.RemoveAt( i );
				}
			}
		}

		private ArrayList list;
		private object name;
		private ArrayList names;
	}
}
