using System;
using System.Collections;
using System.Text;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Typed list of RemoteHandler objects; every insert, set, remove and validate checks that the
	/// exact type is RemoteHandler.
	/// </summary>
	class RemoteHandlerCollection : CollectionBase
	{
		// Default constructor
		public RemoteHandlerCollection()
		{
		}

		// Alternate constructor that can take another collection 
		//  of compatable types, validate them, and populate a new collection.
		public RemoteHandlerCollection(ICollection c)
		{
			// Each item is validated before it is added, so a single wrong-typed element throws
			// during construction.
			foreach (Object V in c) {
				OnValidate(V);
				List.Add(V);
			}
		}

		// Indexer to get or set items within this collection
		public RemoteHandler this [int index]
		{
			get {
				return (RemoteHandler)List[index];
			}
			set {
				List[index] = value;
			}
		}

		// Add method for this collection that takes as an argument 
		//  an instance of the class this collection contains.
		public int Add( RemoteHandler value )
		{
			return List.Add(value);
		}

		// IndexOf method that takes as an argument a 
		//  class instance and returns its index value.
		public int IndexOf( RemoteHandler value )
		{
			return List.IndexOf(value);
		}

		public void Insert( int index, RemoteHandler value )
		{
			List.Insert(index, value);
		}

		// Remove method that takes as an argument a 
		//  class instance and removes it from the collection. 
		public void Remove( RemoteHandler value )
		{
			List.Remove(value);
		}

		// Contains method that takes as an argument a URL
		//  and returns a Boolean if a handler with that URL is in the collection. 
		public bool Contains( string url )
		{
			// Iterate on this collection to check for the instance passed in.
			foreach( RemoteHandler r in List ) {
				// Plain string equality: URLs differing in case or a trailing slash count as
				// different handlers.
				if( r.Url == url ) {
					return true;
				}
			}
			return false;
		}

		public bool Contains( RemoteHandler value )
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Returns the first handler whose URL matches, or null when there is none.
		/// </summary>
		public RemoteHandler FindByUrl( string url )
		{
			foreach ( RemoteHandler r in List ) {
				if( r.Url == url ) {
					return r;
				}
			}
			return null;
		}

		protected override void OnInsert( int index, Object value )
		{
			// An exact type check, so subclasses of RemoteHandler are rejected as well.
			if ( value.GetType() != typeof( RemoteHandler ) )
				throw new ArgumentException(
					"value must be of type RemoteHandler.", "value");
		}

		protected override void OnRemove( int index, Object value )
		{
			if ( value.GetType() != typeof( RemoteHandler ) )
				throw new ArgumentException(
					"value must be of type RemoteHandler.", "value");
		}

		protected override void OnSet( int index, Object oldValue, Object newValue )
		{
			if ( newValue.GetType() != typeof( RemoteHandler ) )
				throw new ArgumentException(
					"value must be of type RemoteHandler.", "newValue");
		}

		protected override void OnValidate( Object value )
		{
			if ( value.GetType() != typeof( RemoteHandler ) )
				throw new ArgumentException(
					"value must be of type RemoteHandler.", "value");
		}

		public override String ToString()
		{
			StringBuilder result = new StringBuilder();
			// Handler strings are joined with no separator.
			foreach( RemoteHandler handler in this ) {
				result.Append( handler.ToString() );
			}
			return result.ToString();
		}

	}
}
