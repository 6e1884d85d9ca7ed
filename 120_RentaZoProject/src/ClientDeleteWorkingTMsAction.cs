/*
 * Removes every working TM from the project and deletes it, a working TM being one marked primary
 * but not master. For each such TM it first detaches the TM from the project, then deletes it
 * locally or on its server. Remote server managers are cached per URL, so several TMs on one
 * server share one manager object. The selected documents play no part here, and all counts refer
 * to TMs.
 */
using System;
using System.Collections.Generic;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

using Bridarix.Utils;

namespace RentaZo.Project
{
  internal class ClientDeleteWorkingTMsAction : ClientAutomatedActionBase
  {
    public ClientDeleteWorkingTMsAction(DeleteWorkingTMsSettings settings)
      : base(settings)
    {
    }

    public override string Title
    {
      get { return RentaZoResourceManager.Instance.GetString("DeleteWorkingTMsAction.ProgressTitle"); }
    }

    internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
    {
      int primaryTms = 0;
      List<ClientAutomatedActionResult.FailedItemDescriptor> failedTmNames = new List<ClientAutomatedActionResult.FailedItemDescriptor>();

      Dictionary<string, IServerTranslationMemoryManager> rtms = new Dictionary<string, IServerTranslationMemoryManager>();
      foreach (TMProjectInfo info in context.ProjectDocument.TMProjectInfos)
      {
        // Master TMs are kept even when they are also primary.
        if (info.IsPrimary && !info.IsMaster)
        {
          primaryTms++;
          try
          {
            // Removal from the project comes first, so a TM whose deletion then fails is already
            // detached.
            ProjectTMManager.Instance.RemoveFromProject(info.GlobalInfo, info.LanguageCode);

            if (info.GlobalInfo.IsLocal())
            {
              TMFunctions.UnregisterAndDeleteLocal(info.Guid, true, true);
            }
            else if (info.GlobalInfo.IsRemote())
            {
              if (!rtms.ContainsKey(info.GlobalInfo.Url))
              {
                rtms.Add(info.GlobalInfo.Url, RemotingObjectFactory.GetServerTranslationMemoryManager(info.GlobalInfo.Url, RemotingGuiBehavior.Off));
              }
              // The TM is deleted on the server before it is unregistered from the local registry.
              rtms[info.GlobalInfo.Url].DeleteTM(info.Guid);
              TMFunctions.Registry.UnregisterResource(info.Guid, true);
            }
          }
          catch(Exception ex)
          {
            Log.WriteError("There was an error during deleting the working TM", ex);
            // Failures are named by TM, not by document, and the loop continues with the next TM.
            failedTmNames.Add(new ClientAutomatedActionResult.FailedItemDescriptor(info.GlobalInfo.Name, ex.Message));
          }
        }
      }

      // Having no working TM at all is reported as failure with zero items.
      if (primaryTms == 0)
      {
        return new ClientAutomatedActionResult(false, null, 0);
      }

      return new ClientAutomatedActionResult(failedTmNames.Count == 0, null, primaryTms, failedTmNames);
    }
  }
}
