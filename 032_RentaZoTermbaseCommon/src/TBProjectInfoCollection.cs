using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Bridarix.Utils;

using RentaZo.CoreStructures;
using RentaZo.Common.ResFx;
using RentaZo.Languages;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// List to manage ProjectInfo objects. The TM Manager must maintain one such collection
	/// to have a list of all termbase projects it has access to, along with cached information
	/// about them -- primarily their guid and title, but also identity warning text.
	/// </summary>
	public class TBProjectInfoCollection : ProjectInfoCollection
	{
		/// <summary>
		/// Returning the ith TBProjectInfo object in the list.
		/// </summary>
		public new TBProjectInfo this[ int index ]
		{
			get
			{
				return (TBProjectInfo)this.List[ index ];
			}

			set
			{
				this.List[ index ] = value;
			}
		}

		/// <summary>
		/// The first connection with this Guid and resource type, or null (237's ServerTermbaseManager looks its termbases up so).
		/// </summary>
		public TBProjectInfo this[ Guid tbGuid, ResourceType type ]
		{
			get
			{
				List<TBProjectInfo> found = FindTBProjectInfos( tbGuid, type );
				return found.Count == 0 ? null : found[ 0 ];
			}
		}

		/// <summary>
		/// Matches on the connection's own Guid and the global info's resource type; a null
		/// targetLang accepts every target language.
		/// </summary>
		public List<TBProjectInfo> FindTBProjectInfos( Guid tbGuid, ResourceType type, string targetLang = null )
		{
			List<TBProjectInfo> result = new List<TBProjectInfo>( );

			foreach ( TBProjectInfo info in this.List )
			{
				if ( info.Guid == tbGuid && info.GlobalInfo.Type == type )
				{
					if ( targetLang == null || targetLang == info.TargetLanguage )
					{
						result.Add( info );
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Same as the overload above but without the resource type test, so connections of any
		/// type with this Guid are returned.
		/// </summary>
		public List<TBProjectInfo> FindTBProjectInfos( Guid tbGuid, string targetLang = null )
		{
			List<TBProjectInfo> result = new List<TBProjectInfo>( );

			foreach ( TBProjectInfo info in this.List )
			{
				if ( info.Guid == tbGuid )
				{
					if ( targetLang == null || targetLang == info.TargetLanguage )
					{
                        result.Add( info );
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Unlike the overloads above, this one compares GlobalInfo.Guid rather than the
		/// connection's Guid, and never filters by language.
		/// </summary>
		public List<TBProjectInfo> FindTBProjectInfos( Guid tbGuid )
		{
			List<TBProjectInfo> result = new List<TBProjectInfo>( );

			foreach ( TBProjectInfo info in this.List )
			{
				if ( info.GlobalInfo.Guid == tbGuid )
				{
					result.Add( info );
				}
			}

			return result;
		}

		/// <summary>
		/// SingleOrDefault throws if more than one primary connection exists for the language, and
		/// returns null if there is none.
		/// </summary>
		public TBProjectInfo GetPrimaryTBForLanguage( string lang )
		{
			var projInfos = from TBProjectInfo tb in this.List
							where tb.TargetLanguage == lang && tb.IsPrimary
							select tb;

			return projInfos.SingleOrDefault( );
		}
		public Guid? GetPrimaryTBGuidForLanguage( string lang )
		{
			var allTbs = this.Cast<TBProjectInfo>( );

			// With no language, a Guid is returned only when all primary connections share exactly
			// one distinct Guid; zero or several give null.
			if ( lang == null )
			{
				var primaryTbs = allTbs.Where( tb => tb.IsPrimary ).Select( tb => tb.Guid ).Distinct( );
				if ( primaryTbs.Count( ) != 1 )
					return null;

				return primaryTbs.First( );
			}

			// SingleOrDefault throws when two primary connections claim the same language.
			var projInfo = allTbs.Where( tb => tb.TargetLanguage == lang && tb.IsPrimary ).SingleOrDefault( );
			return projInfo?.Guid;
		}

		public TBProjectInfo[] GetAll( Predicate<TBProjectInfo> predicate )
		{
			var result = new List<TBProjectInfo>( );

			foreach ( TBProjectInfo tbInfo in this.List )
				if ( predicate( tbInfo ) ) result.Add( tbInfo );

			return result.ToArray( );
		}

		/// <summary>
		/// Adds a ProjectInfo object the list.
		/// </summary>
		/// <param name="value">A ProjectInfo object to add.</param>
		public override int Add( ResourceProjectInfo value )
		{
			int result = this.List.Add( value );

			return result;
		}

		/// <summary>
		/// Returns the index of a certain ProjectInfo type object in the list.
		/// </summary>
		/// <param name="value">A ProjectInfo object to find.</param>
		public int IndexOf( TBProjectInfo value )
		{
			return this.List.IndexOf( value );
		}

		/// <summary>
		/// Search TB project info with url
		/// </summary>
		/// <param name="url">url</param>
		public TBProjectInfo FindByUrl( string url )
		{
			foreach ( TBProjectInfo tbProjInfo in this.List )
			{
				if ( tbProjInfo.GlobalInfo.Url == url )
				{
					return tbProjInfo;
				}
			}

			return null;
		}

		/// <summary>
		/// Inserts a ProjectInfo at a certain index.
		/// </summary>
		/// <param name="index">The index at which the ProjectInfo will be inserted.</param>
		/// <param name="value">The ProjectInfo to insert.</param>
		public void Insert( int index, TBProjectInfo value )
		{
			this.List.Insert( index, value );
		}

		/// <summary>
		/// Removes a certain ProjectInfo object from the list.
		/// </summary>
		/// <param name="value">The ProjectInfo object to remove.</param>
		public override void Remove( ResourceProjectInfo value )
		{
			this.List.Remove( value );
		}

		/// <summary>
		/// Removes only the first connection whose GlobalInfo.Guid matches; the return right after
		/// removal also avoids changing the list while enumerating it.
		/// </summary>
		public void Remove( Guid value )
		{
			foreach ( TBProjectInfo tb in this.List )
			{
				if ( tb.GlobalInfo.Guid == value )
				{
					this.List.Remove( tb );
					return;
				}
			}
		}

		/// <summary>
		/// Determines if a certain TBProjectInfo object is in the list.
		/// </summary>
		/// <param name="value">The TBProjectInfo object to lookup.</param>
		public bool Contains( TBProjectInfo value )
		{
			return this.List.Contains( value );
		}

		/// <summary>
		/// Duplicate Guids collapse, so the set can be smaller than Count when one TB serves
		/// several languages.
		/// </summary>
		public HashSet<Guid> GetAllGuids( )
		{
			return new HashSet<Guid>( from tb in this.Cast<TBProjectInfo>( ) select tb.Guid );
		}

		/// <summary>
		/// Performs additional custom processes when inserting a value
		/// </summary>
		/// <param name="value">The object to validate</param>
		protected override void OnInsert( int index, object value )
		{
			// The exact type is compared, so subclasses of TBProjectInfo are rejected as well.
			if ( value.GetType( ) != typeof( TBProjectInfo ) )
				throw new ArgumentException( "value must be of type TBProjectInfo.", "value" );
		}

		/// <summary>
		/// Performs additional custom processes when removing a value
		/// </summary>
		/// <param name="index">The zero-based index at which value can be found</param>
		/// <param name="value">The value of the item to remove</param>
		protected override void OnRemove( int index, object value )
		{
			if ( value.GetType( ) != typeof( TBProjectInfo ) )
				throw new ArgumentException( "value must be of type TBProjectInfo.", "value" );
		}

		/// <summary>
		/// Performs additional custom processes when setting a value
		/// </summary>
		/// <param name="index">The zero-based index at which oldValue can be found</param>
		/// <param name="oldValue">The value to replace with newValue</param>
		/// <param name="newValue">The new value of the item at index</param>
		protected override void OnSet( int index, object oldValue, object newValue )
		{
			if ( newValue.GetType( ) != typeof( TBProjectInfo ) )
				throw new ArgumentException( "value must be of type TBProjectInfo.", "newValue" );
		}

		/// <summary>
		/// Performs additional custom processes when validating a value
		/// </summary>
		/// <param name="value">The object to validate</param>
		protected override void OnValidate( object value )
		{
			if ( value.GetType( ) != typeof( TBProjectInfo ) )
				throw new ArgumentException( "value must be of type TBProjectInfo.", "value" );
		}

		/// <summary>
		/// Clones the TBProjectInfoCollection
		/// </summary>
		public TBProjectInfoCollection Clone( )
		{
			TBProjectInfoCollection result = new TBProjectInfoCollection( );

			// Each item is cloned, so changes to the copy do not reach this collection's items.
			foreach ( TBProjectInfo tbProjInfo in this )
			{
				result.Add( (TBProjectInfo)tbProjInfo.Clone( ) );
			}

			return result;
		}

		/// <summary>
		/// Copies each TB item into another collection of TB items.
		/// </summary>
		/// <param name="target">Target collection. This is a convenience method.</param>
		public void CopyTo( TBProjectInfoCollection target )
		{
			// Items are added by reference, not cloned, so both collections then share the same
			// objects.
			foreach ( TBProjectInfo tbProjInfo in this )
			{
				target.Add( tbProjInfo );
			}
		}

		/// <summary>
		/// Returns a summary string for TBProjectInfo items. Helper
		/// for the UI. Useful in general progress dialogs.
		/// </summary>
		public string GetShortDescriptionOfItems( )
		{
			return TBProjectInfo.GetShortDescription( this );
		}

		/// <summary>
		/// The array follows list order and may hold the same Guid more than once.
		/// </summary>
		public Guid[] GetGuids( )
		{
			Guid[ ] result = new Guid[ this.Count ];

			for ( int i = 0; i < this.Count; i++ )
			{
				result[ i ] = this[ i ].GlobalInfo.Guid;
			}

			return result;
		}

		/// <summary>
		/// Returns an identical list, but projects that don't support
		/// any of the given languages are filtered out. Three-letter
		/// language codes are assumed.
		/// </summary>
		/// <returns>A collection - identical, if the language list is null.</returns>
		public TBProjectInfoCollection FilterForLanguages( string[ ]languages )
		{
			// A null or empty language list returns a clone of everything, never an empty
			// collection.
			if ( languages != null && languages.Length > 0 )
			{
				TBProjectInfoCollection result = new TBProjectInfoCollection( );

				for ( int nTBase = 0; nTBase < this.Count; nTBase++ )
				{
					bool found = false;
					foreach ( string rqLang in languages )
					{
						// Null entries in the requested language list are skipped rather than
						// matched.
						if ( rqLang == null )
						{
							continue;
						}

						foreach ( string projLang in this[ nTBase ].GlobalInfo.Languages )
						{
							if ( RentaZo.Languages.Language.Similar( rqLang, projLang ) )
							{
								result.Add( this[ nTBase ] );
								found = true;
								break;
							}
						}

						// A TB is added at most once, on the first language that matches, even if
						// several requested languages match it.
						if ( found ) break;
					}
				}

				return result;
			}
			else
			{
				return this.Clone( );
			}
		}

		/// <summary>
		/// Groups connections by target language, one ResourceListForObject per language, in the
		/// order languages first appear; languages must not be null.
		/// </summary>
		public List<ResourceListForObject> GetResourcesAsResourceListForObject( List<string> languages )
		{
			List<ResourceListForObject> res = new List<ResourceListForObject>( );

			foreach ( TBProjectInfo tbInfo in this )
			{
				if ( languages.Contains( tbInfo.TargetLanguage ) )
				{
					ResourceListForObject res4Obj = null;

					foreach ( var obj in res )
					{
						if ( obj.ObjectId == tbInfo.TargetLanguage )
						{
							res4Obj = obj;
							break;
						}
					}

					if ( res4Obj == null )
					{
						res4Obj = new ResourceListForObject { ObjectId = tbInfo.TargetLanguage };
						res.Add( res4Obj );
					}

					// The rank and filter Guid are packed into one string separated by '#', for
					// example rank 2 gives "2#" followed by the Guid.
					res4Obj.Resources.Add( new ResourceRef( tbInfo.GlobalInfo.Url, tbInfo.Guid, tbInfo.IsPrimary, tbInfo.Rank.ToString( ) + '#' + tbInfo.FilterGuid, false, tbInfo.ExcludeFromQA, null ) );
				}
			}

			return res;
		}

		/// <summary>
		/// Allows enumerating each TB once: the same connection may appear
		/// multiple times if it serves multiple languages.
		/// </summary>
		public IEnumerable<TBProjectInfo> ListEachTBOnce( )
		{
			var listedTbs = new HashSet<Guid>( );
			foreach ( TBProjectInfo tbInfo in this )
			{
				// HashSet.Add returns false for a Guid already seen, so only the first connection
				// per TB is yielded.
				if ( listedTbs.Add( tbInfo.Guid ) )
				{
					yield return tbInfo;
				}
			}
		}
	}
}
