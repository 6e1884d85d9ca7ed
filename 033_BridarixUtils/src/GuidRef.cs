using System;

namespace Bridarix.Utils
{ 
/// <summary>
/// Encapsulate a <see cref="Guid"/> because of the PIA limitations
/// "A Guid whose GetData method returns a guid cannot be accessed on this object.
/// Accessors of this object are not of a publicly visible type."
/// </summary>
public class GuidRef 
{
  /// <summary>
  /// Readonly, so the wrapped Guid cannot change once the reference is created.
  /// </summary>
  public readonly System.Guid Value;

  public GuidRef(System.Guid value)
  {
    Value = value;
  }

  /// <summary>
  /// Lets a Guid be passed wherever a GuidRef is expected, allocating a new wrapper each time.
  /// </summary>
  public static implicit operator GuidRef(System.Guid value)
  {
    return new GuidRef(value);
  }
}
}
