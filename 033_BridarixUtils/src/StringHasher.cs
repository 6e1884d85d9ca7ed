namespace Bridarix.Utils
{
  /// <summary>
  /// A string hash that stays the same across processes and platforms (unlike string.GetHashCode).
  /// </summary>
  public static class StringHasher
  {
    public static int GetHash(string s)
    {
      int hash = 0;
      unchecked
      {
        foreach (char c in s)
          hash = hash * 31 + c;
      }
      return hash;
    }
  }
}
