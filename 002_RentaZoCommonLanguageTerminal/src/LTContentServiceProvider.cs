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
