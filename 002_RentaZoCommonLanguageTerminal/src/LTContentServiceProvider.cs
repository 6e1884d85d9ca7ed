/*
 * Chooses an IContentService from the configured ContentServiceType: FileSystem gives a
 * FileSystemContentService, WebService gives a WsContentService, and any other type throws
 * NotSupportedException. Each call creates a new service.
 */
using System;
using RentaZo.Common.LanguageTerminal.ContentService;

namespace RentaZo.Common.LanguageTerminal
{
   public class LTContentServiceProvider
   {
      public static IContentService GetContentService(string serviceAddress = null, bool authenticationNeeded = true)
      {
         return GetSpecificContentService(LTContentServiceConfig.Instance.ContentServiceType, serviceAddress, authenticationNeeded);
      }

      // The older callers' form (105's ProxyWrappers/ProjectServiceTestProxy): any session type but None authenticates.
      public static IContentService GetContentService(CasSessionType sessionType)
      {
         return GetContentService(null, sessionType != CasSessionType.None);
      }

      /// <summary>
      /// Only the web service receives the address and authentication flag; the file-system service
      /// ignores both.
      /// </summary>
      public static IContentService GetSpecificContentService(ContentServiceType type, string serviceAddress = null, bool authenticationNeeded = true)
      {
         if (type == ContentServiceType.FileSystem)
         {
            return new FileSystemContentService();
         }

         if (type == ContentServiceType.WebService)
         {
            return new WsContentService(serviceAddress, authenticationNeeded);
         }
         
         throw new NotSupportedException();
      }
   }
}
