/*
 * Lists the statuses a connected project can have; members take implicit integer values from zero
 * in declaration order, so reordering them changes those values.
 */
using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;
using Bridarix.Utils;
using RentaZo.GCInterfaces;
using RentaZo.MTInterfaces;
using System.Web;
using System.Security.Cryptography;

namespace RentaZo.TranslationEnvironment
{
  public enum LTConnectedProjectStatus
  {
    /// <summary>
    /// As the first member, this is value zero and therefore the default of any uninitialized
    /// status field.
    /// </summary>
    AcceptedAndBilling,
    Billed,
    Closed,
    Completed,
    Delivered,
    InProgress,
    NotStarted,
    Quoting,
    Unknown
  }
}
