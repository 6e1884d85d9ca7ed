/*
 * Generic cache contract storing items of type T under keys of type Key.
 */
namespace RentaZo.Common.LanguageTerminal
{
   public interface ILocalCache<T, Key>
   {
      T Get(Key key);

      void Put(Key key, T item);

      void Clear();

      void Remove(Key key);
   }
}
