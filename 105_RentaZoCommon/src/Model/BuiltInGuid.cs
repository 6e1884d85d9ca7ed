using System;

namespace RentaZo.Common.Model
{
  /// <summary>
  /// Ids of the built-in user groups and users (RentaZo.Security.Sid.BuiltInSids wraps them). No part
  /// holds the server's original ids, so these are fixed here; client and server share them.
  /// </summary>
  public static class BuiltInGuid
  {
    public static class Group
    {
      public static readonly Guid Administrators = new Guid("00000000-0000-0000-0001-000000000001");
      public static readonly Guid ProjectManagers = new Guid("00000000-0000-0000-0001-000000000002");
      public static readonly Guid Translators = new Guid("00000000-0000-0000-0001-000000000003");
      public static readonly Guid Terminologists = new Guid("00000000-0000-0000-0001-000000000004");
      public static readonly Guid MiroNexExternalUsers = new Guid("00000000-0000-0000-0001-000000000005");
      public static readonly Guid Publishers = new Guid("00000000-0000-0000-0001-000000000006");
      public static readonly Guid WebTransPriority = new Guid("00000000-0000-0000-0001-000000000007");
      public static readonly Guid PluginUserWithLookupRights = new Guid("00000000-0000-0000-0001-000000000008");
      public static readonly Guid PluginUserWithUpdateRights = new Guid("00000000-0000-0000-0001-000000000009");
      public static readonly Guid Everyone = new Guid("00000000-0000-0000-0001-00000000000a");
      public static readonly Guid InCountryReviewers = new Guid("00000000-0000-0000-0001-00000000000b");
      public static readonly Guid CheckOutCrew = new Guid("00000000-0000-0000-0001-00000000000c");
    }

    public static class User
    {
      public static readonly Guid Admin = new Guid("00000000-0000-0000-0002-000000000001");
      public static readonly Guid Guest = new Guid("00000000-0000-0000-0002-000000000002");
    }
  }
}
