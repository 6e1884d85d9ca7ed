using System;
using System.Collections;



namespace RentaZo.Project.Migration
{
	[Serializable()]
	public class ListContainer
	{
		private ArrayList list;
		private Object name;
		private ArrayList names; // a názvok jednotlivých polУek v liste
		

		public ListContainer()
		{
			list  = new ArrayList();
			names = new ArrayList();
		}
		public RentaZo.TranslationEnvironment.ListContainer Convert()
		{
			RentaZo.TranslationEnvironment.ListContainer newListContainer = new RentaZo.TranslationEnvironment.ListContainer();
			newListContainer.Name = name;
			for ( int i = 0; i < list.Count; i++ )
			{
				if ( list[i] is ListContainer )
				{
					RentaZo.TranslationEnvironment.ListContainer application =
						( list[i] as ListContainer ).Convert();
					newListContainer.Add( application, names[i] );
				}
				else
					newListContainer.Add( list[i], names[i] );
			}
			return newListContainer;
		}
		public ListContainer Clone()
		{
			return (ListContainer)this.MemberwiseClone();
		}

		/// <summary>
		/// Pridat element do listu
		/// </summary>
		/// <param name="element"></param>
		public void Add( Object element, Object name  )
		{
			list.Add( element );
			names.Add( name );			
		}
		

		/// <summary>
		/// Pridat element s prazdnym menom
		/// </summary>
		/// <param name="element"></param>
		public void Add( Object element )
		{
			list.Add( element );
			names.Add( "" );		
		}

		/// <summary>
		/// zмsi element
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public int RemoveElement( Object element )
		{
			for (int i = 0; i < list.Count; i++)
			{
				if ( list[i] == element )
				{
					list.RemoveAt(i);
					names.RemoveAt(i);
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// zмsi element z pozicie
		/// </summary>
		/// <param name="pos"></param>
		public void RemoveAt( int pos )
		{
			list.RemoveAt( pos );
			names.RemoveAt( pos );
		}

		/// <summary>
		/// Zmazat element s danym menom
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public int RemoveName( Object name )
		{
			for (int i = 0; i < list.Count; i++)
			{
				if ( ((ListContainer)list[i]).Name == name )
				{
					list.RemoveAt(i);
					names.RemoveAt(i);
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// vrati index daneho prvku
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public int FindElement( Object element )
		{
			return list.IndexOf( element );
		}

		/// <summary>
		/// porovna sa s inym ListContainerom prvok po prvku vratane ocakavanych nazvov
		/// </summary>
		public bool EqualsLC(ListContainer otherListContainer)
		{
			if(this.List.Count != otherListContainer.List.Count)
			{
				return false;
			}
			for(int i=0; i<this.Names.Count; i++)
			{
				if(Names[i]?.ToString() != otherListContainer.Names[i]?.ToString())
				{
					return false;
				}			
			}
			for ( int i = 0; i < this.List.Count; i++ )
			{
				RentaZo.Project.Migration.ListContainer lc1 = (RentaZo.Project.Migration.ListContainer)this.List[i];
				RentaZo.Project.Migration.ListContainer lc2 = (RentaZo.Project.Migration.ListContainer)otherListContainer.List[i];
				if(lc1.List.Count != lc2.List.Count)
				{
					return false;
				}
				for(int j=0; j<lc1.List.Count; j++)
				{
					if(lc1.List[j].ToString() != ((RentaZo.Project.Migration.ListContainer)otherListContainer.List[i]).List[j].ToString())
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// vrati index daneho mena
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public int FindName( string name )
		{
			return names.IndexOf( name );
		}
		public System.Collections.ArrayList List
		{
			get
			{
				return this.list;
			}
		}
		public System.Collections.ArrayList Names
		{
			get
			{
				return this.names;
			}
		}
		public Object Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		internal void ClearExpressionsThatDoesNotContain(string divPattern)
		{
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (!((System.Text.RegularExpressions.Regex)((ListContainer)list[i]).Name).ToString().Contains(divPattern))
				{
					list.RemoveAt(i);
					names.RemoveAt(i);
				}
			}
		}
	}
}
