/*
 * Stores CommandBinding objects under non-empty string keys on top of DictionaryBase, whose hooks
 * run before each change: OnValidate then OnInsert for Add, OnValidate then OnSet for the indexer
 * setter, and OnValidate then OnRemove for Remove. Each hook throws ArgumentException for a
 * non-string or empty key, and all but OnRemove also throw for a value that is not a
 * CommandBinding. Reading a missing key through the indexer returns null, Add throws on a key
 * already present, and the setter replaces it.
 */
using System;
using System.Collections;
using RentaZo.ApplicationFramework;

namespace RentaZo.ApplicationFramework
{
  public class CommandBindingTable : DictionaryBase
  {
    public CommandBinding this[string key]
    {
      get => (CommandBinding) this.Dictionary[(object) key];
      set => this.Dictionary[(object) key] = (object) value;
    }

    public ICollection Keys => this.Dictionary.Keys;

    public ICollection Values => this.Dictionary.Values;

    public void Add(string key, CommandBinding value) => this.Dictionary.Add((object) key, (object) value);

    public bool Contains(string key) => this.Dictionary.Contains((object) key);

    public void Remove(string key) => this.Dictionary.Remove((object) key);

    protected override void OnInsert(object key, object value)
    {
      if (!(key is string))
        throw new ArgumentException("key must be of type String.", nameof (key));
      // For a string, a length of 0 or less can only be 0, so only the empty key is rejected; a
      // whitespace key passes.
      if (((string) key).Length <= 0)
        throw new ArgumentException("key should not be 0 characters in length.", nameof (key));
      if (!(value is CommandBinding))
        throw new ArgumentException("value must be of type RentaZo.CommandBinding.", nameof (value));
    }

    protected override void OnRemove(object key, object value)
    {
      if (!(key is string))
        throw new ArgumentException("key must be of type String.", nameof (key));
      if (((string) key).Length <= 0)
        throw new ArgumentException("key should not be 0 characters in length.", nameof (key));
    }

    protected override void OnSet(object key, object oldValue, object newValue)
    {
      if (!(key is string))
        throw new ArgumentException("key must be of type String.", nameof (key));
      if (((string) key).Length <= 0)
        throw new ArgumentException("key should not be 0 characters in length.", nameof (key));
      if (!(newValue is CommandBinding))
        throw new ArgumentException("value must be of type RentaZo.CommandBinding.", nameof (newValue));
    }

    protected override void OnValidate(object key, object value)
    {
      if (!(key is string))
        throw new ArgumentException("key must be of type String.", nameof (key));
      if (((string) key).Length <= 0)
        throw new ArgumentException("key should not be 0 characters in length.", nameof (key));
      if (!(value is CommandBinding))
        throw new ArgumentException("value must be of type RentaZo.CommandBinding.", nameof (value));
    }
  }
}
