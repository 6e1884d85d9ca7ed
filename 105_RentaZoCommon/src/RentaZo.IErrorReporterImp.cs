/*
 * Sends error reports for one exception or for a sequence of exceptions.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Common
{
  public interface IErrorReporterImp
  {
    void SendReport(Exception exception);

    void SendReport(IEnumerable<Exception> exceptions);
  }
}
