/*
 * Lets registered code replace an exception before it is classified; returning the same instance
 * means no change.
 */
using System;

#nullable enable
namespace RentaZo.Common.Application
{
  public interface IExceptionTransformation
  {
    Exception Transform(Exception exception);
  }
}
