/*
 * Holds ExTranslationSegmentStatus objects in a CollectionBase list and adds typed wrappers for
 * indexing, Add, IndexOf, Insert, Remove and Contains, each of which forwards to the inner List.
 * CollectionBase sends every change through its OnInsert, OnRemove, OnSet and OnValidate hooks.
 * Each override here rejects a value whose runtime type is not exactly ExTranslationSegmentStatus,
 * so subclasses of that type are refused as well.
 */
using System;
using System.Collections;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
	public sealed class ExTranslationStatusCollection : CollectionBase
    {
        public ExTranslationSegmentStatus this[ int index ]
        {
            get 
            {
				// A read outside 0..Count-1 returns null instead of throwing; the setter has no
				// such guard, so an out-of-range write still throws from the inner list.
				if (index >= List.Count || index < 0)
				{
					return null;
				}

                return ( ( ExTranslationSegmentStatus ) ( List[ index ] ) ); 
            }
            set { List[ index ] = value; }
        }
        
        public int Add( ExTranslationSegmentStatus value )
        {
            return ( List.Add( value ) );
        }
        
        public int IndexOf( ExTranslationSegmentStatus value )
        {
            return ( List.IndexOf( value ) );
        }
        
        public void Insert( int index, ExTranslationSegmentStatus value )
        {
            List.Insert( index, value );
        }
        
        public void Remove( ExTranslationSegmentStatus value )
        {
            List.Remove( value );
        }
        
        public bool Contains( ExTranslationSegmentStatus value )
        {
            return ( List.Contains( value ) );
        }
        
        protected override void OnInsert( int index, Object value )
        {
            if ( value.GetType() != typeof( ExTranslationSegmentStatus ) )
            {
                throw new System.ArgumentException( "value must be of type TranslationSegmentStatus.", "value" );
            }
        }

		protected override void OnRemove( int index, Object value )
        {
            if ( value.GetType() != typeof( ExTranslationSegmentStatus ) )
            {
                throw new System.ArgumentException( "value must be of type TranslationSegmentStatus.", "value" );
            }
        }
        
        protected override void OnSet( int index, Object oldValue, Object newValue )
        {
            if ( newValue.GetType() != typeof( ExTranslationSegmentStatus ) )
            {
                throw new System.ArgumentException( "value must be of type TranslationSegmentStatus.", "newValue" );
            }
        }
        
		/// <summary>
		/// CollectionBase calls this before Add, Insert, Remove and set as well as the matching
		/// hook, so a value's type is checked twice for each change.
		/// </summary>
		protected override void OnValidate(Object value)
		{
            if ( value.GetType() != typeof( ExTranslationSegmentStatus ) )
            {
                throw new System.ArgumentException( "value must be of type TranslationSegmentStatus.", "value" );
            }
		}
    }
}
