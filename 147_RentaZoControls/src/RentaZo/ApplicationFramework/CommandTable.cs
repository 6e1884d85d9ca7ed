/*
 * A string-keyed collection of Command objects built on DictionaryBase, whose Dictionary property
 * wraps an inner Hashtable. The typed indexer, Add, Contains and Remove forward to that
 * Dictionary, and Keys and Values expose its views. Before any change, DictionaryBase calls the
 * OnInsert, OnSet, OnRemove and OnValidate hooks below, which throw ArgumentException for a
 * non-string or empty key or a non-Command value.
 */
namespace RentaZo.ApplicationFramework
{
	using System;
	using System.Collections;

	public class CommandTable: DictionaryBase
	{
		public Command this[string key]
		{
			get
			{
				// A missing key yields null from the Hashtable rather than an exception, so
				// callers must check for null.
				return ((Command) (Dictionary[key]));
			}
			set
			{
				Dictionary[key]=value;
			}
		}

		public ICollection Keys
		{
			get
			{
				return Dictionary.Keys;
			}
		}

		public ICollection Values
		{
			get
			{
				return Dictionary.Values;
			}
		}

		public void Add(string key, Command value)
		{
			// A key already present makes Hashtable.Add throw ArgumentException, whereas the
			// indexer setter overwrites it.
			Dictionary.Add(key, value);
		}

		public bool Contains(string key)
		{
			return Dictionary.Contains(key);
		}

		public void Remove(string key)
		{
			Dictionary.Remove(key);
		}

		protected override void OnInsert(Object key, Object value)
		{
			if(!(key is string))
				throw new ArgumentException("key must be of type String.", "key");
			string k = (string) key;
			if(k.Length == 0)
				throw new ArgumentException("key should not be 0 characters in length.", "key");
			// The "is" test is false for null, so a null value is rejected as well.
			if(!(value is Command))
				throw new ArgumentException
					("value must be of type Command.", "value");
		}

		/// <summary>
		/// Only the key is checked because removal supplies no new value to type-check.
		/// </summary>
		protected override void OnRemove(Object key, Object value)
		{
			if(!(key is string))
				throw new ArgumentException("key must be of type String.", "key");
			string k = (string) key;
			if(k.Length == 0)
				throw new ArgumentException("key should not be 0 characters in length.", "key");
		}

		protected override void OnSet(Object key, Object oldValue, Object newValue)
		{
			if(!(key is string))
				throw new ArgumentException("key must be of type String.", "key");
			string k = (string) key;
			if(k.Length == 0)
				throw new ArgumentException("key should not be 0 characters in length.", "key");
			if(!(newValue is Command))
				throw new ArgumentException
				("value must be of type Command.", "newValue");
		}

		protected override void OnValidate(Object key, Object value)
		{
			if(!(key is string))
				throw new ArgumentException("key must be of type String.", "key");
			string k = (string) key;
			if(k.Length == 0)
				throw new ArgumentException("key should not be 0 characters in length.", "key");
			if(!(value is Command))
				throw new ArgumentException
					("value must be of type Command.", "value");
		}
	}
}
