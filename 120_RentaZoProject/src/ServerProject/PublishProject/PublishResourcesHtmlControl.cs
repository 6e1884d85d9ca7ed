/*
 * Renders the resource-selection section of a publish-project page as HTML and maps checkbox
 * clicks back to per-resource publish flags. EmitHtml returns a snippet template, and the
 * placeholder names handled in EmitSubSnippet and EmitAttSnippet produce the resource tables and a
 * "hidden" attribute for empty sections. Local resources each get a checkbox whose id is "cbPPR"
 * plus a running index recorded in checkboxToResourceMap. HandleCheckBoxClick uses that index to
 * write the checkbox state into resources.LocalResourcesToPublish, so the shared
 * PublishProjectResourceHandling object carries the user's choices. Resources on a different
 * server are listed as plain text, without checkboxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using RentaZo.TranslationMemory.Common;
using RentaZo.Controls;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Muse.Common;
using RentaZo.Common.ResFx.Heavy;

namespace RentaZo.Project.ServerProject.PublishProject
{
    public class PublishResourcesHtmlControl : HtmlControl
    {
        private PublishProjectResourceHandling resources;
        /// <summary>
        /// Maps the numeric suffix of each checkbox id to a resource Guid. Each key is the map's
        /// Count at insertion, so keys run 0, 1, 2… across both local sections in the order they
        /// are emitted.
        /// </summary>
        private Dictionary<Int32, Guid> checkboxToResourceMap = new Dictionary<Int32, Guid>();
        public PublishResourcesHtmlControl(PublishProjectResourceHandling resources) :
            base("PublishProjectResources")
        {
            this.resources = resources;
        }

        protected override string EmitHtml()
        {
            string emitted = "";
            emitted = GetSnippet("publishproject_resources");
            return emitted;
        }

        protected override string EmitSubSnippet(string subPartName)
        {
            // Unrecognised placeholder names fall through to the base class.
            if (subPartName == "differentServerRes")
            {
                return emitResourcesDifferentServer();
            }
            else if (subPartName == "localTMsTBs")
            {
                return emitLocalTMsTBs();
            }
            else if (subPartName == "localLightRes")
            {
                return emitLocalLightResources();
            }
            return base.EmitSubSnippet(subPartName);
        }

        protected override string EmitAttSnippet(string subPartName)
        {
            // Returning "hidden" hides a section that has nothing to show; an empty string leaves
            // it visible.
            if (subPartName == "resDiffServerHidden")
            {
                if (!resources.HasResourcesDifferentServer())
                    return "hidden";
                return string.Empty;
            }
            if (subPartName == "resLocalTMTBHidden")
            {
                if (!resources.HasLocalTMTBRDMuses())
                    return "hidden";
                return string.Empty;
            }
            if (subPartName == "resLocalLightResHidden")
            {
                if (!resources.HasLocalLightRes())
                    return "hidden";
                return string.Empty;
            }
            return base.EmitAttSnippet(subPartName);
        }

        private string emitLocalTMsTBs()
        {
            // No rows are emitted and no checkbox indexes are reserved when there are no local
            // TMs, TBs, RDs or Muses.
            if (!resources.HasLocalTMTBRDMuses())
                return string.Empty;
            string emitted = "";
            emitted += "<table cellpadding='0' cellspacing='0' width='100%'>";
            foreach (TMGlobalInfo tm in resources.LocalTMs)
            {
                // The key is the Count before adding, and Count - 1 afterwards yields the same
                // index for the id. For example, two TMs followed by one TB produce cbPPR0, cbPPR1
                // and cbPPR2.
                checkboxToResourceMap.Add(checkboxToResourceMap.Count, tm.Guid);
                // A resource with no entry in LocalResourcesToPublish is shown unchecked.
                bool wasChecked = resources.LocalResourcesToPublish.ContainsKey(tm.Guid) && resources.LocalResourcesToPublish[tm.Guid];
                // The placeholders are {0} the HTML-encoded name, {1} the checkbox index, {2} the
                // localized type label and {3} the checked attribute. The trailing space in
                // "checked " keeps it apart from the closing "/>".
                emitted += String.Format("<tr><td><input type=\"checkbox\" id=\"cbPPR{1}\" {3}/>{0} ({2})</td></tr>\r\n",
                    WebUtility.HtmlEncode(tm.Name),
                    checkboxToResourceMap.Count - 1,
                    ResourceUI.GetResourceItemName("TM"),
                    wasChecked ? "checked " : "");
            }
            foreach (TBGlobalInfo tb in resources.LocalTBs)
            {
                checkboxToResourceMap.Add(checkboxToResourceMap.Count, tb.Guid);
                bool wasChecked = resources.LocalResourcesToPublish.ContainsKey(tb.Guid) && resources.LocalResourcesToPublish[tb.Guid];

                emitted += String.Format("<tr><td><input type=\"checkbox\" id=\"cbPPR{1}\" {3}/>{0} ({2})</td></tr>\r\n",
                    WebUtility.HtmlEncode(tb.Name),
                    checkboxToResourceMap.Count - 1,
                    ResourceUI.GetResourceItemName("TB"),
                    wasChecked ? "checked " : "");
            }
            foreach (CorpusInfo rd in resources.LocalRDs)
            {
                checkboxToResourceMap.Add(checkboxToResourceMap.Count, rd.Guid);
                bool wasChecked = resources.LocalResourcesToPublish.ContainsKey(rd.Guid) && resources.LocalResourcesToPublish[rd.Guid];

                emitted += String.Format("<tr><td><input type=\"checkbox\" id=\"cbPPR{1}\" {3}/>{0} ({2})</td></tr>\r\n",
                    WebUtility.HtmlEncode(rd.Name),
                    checkboxToResourceMap.Count - 1,
                    ResourceUI.GetResourceItemName("RD"),
                    wasChecked ? "checked " : "");
            }
            foreach (MuseInfo hr in resources.LocalMuses)
            {
                checkboxToResourceMap.Add(checkboxToResourceMap.Count, hr.Guid);
                bool wasChecked = resources.LocalResourcesToPublish.ContainsKey(hr.Guid) && resources.LocalResourcesToPublish[hr.Guid];

                emitted += String.Format("<tr><td><input type=\"checkbox\" id=\"cbPPR{1}\" {3}/>{0} ({2})</td></tr>\r\n",
                    WebUtility.HtmlEncode(hr.Name),
                    checkboxToResourceMap.Count - 1,
                    ResourceUI.GetResourceItemName("Muse"),
                    wasChecked ? "checked" : "");
            }

            emitted += "</table>";
            return emitted;
        }
        private string emitLocalLightResources()
        {
            if (!resources.HasLocalLightRes())
                return string.Empty;
            string emitted = "";
            emitted += "<table cellpadding='0' cellspacing='0' width='100%'>";
            // Several light-resource entries can share one Guid. Only the first gets a checkbox,
            // so each Guid is bound to a single index. The list lookup is linear.
            List<Guid> emittedResources = new List<Guid>(); // we don't want to print the resources more than once.
            foreach (PublishProjectResourceHandling.PPLightResInfo light in resources.LocalLightRes)
            {
                if (!emittedResources.Contains(light.ResourceRef.Guid))
                {
                    // If both local sections are emitted, these indexes continue after the
                    // TM/TB/RD/Muse ones. Which block gets the lower numbers depends on the order
                    // in which the template requests the placeholders.
                    checkboxToResourceMap.Add(checkboxToResourceMap.Count, light.ResourceRef.Guid);
                    bool wasChecked = resources.LocalResourcesToPublish.ContainsKey(light.ResourceRef.Guid) && resources.LocalResourcesToPublish[light.ResourceRef.Guid];
                    emitted += String.Format("<tr><td><input type=\"checkbox\" id=\"cbPPR{1}\" {3}/>{0} ({2})</td></tr>\r\n",
                     WebUtility.HtmlEncode(light.ResourceRef.Name),
                     checkboxToResourceMap.Count - 1,
                     ResourceUI.GetResourceItemName(light.ResourceTypeString),
                     wasChecked ? "checked " : "");
                    emittedResources.Add(light.ResourceRef.Guid);
                }
            }

            emitted += "</table>";
            return emitted;
        }
        private string emitResourcesDifferentServer()
        {
            if (!resources.HasResourcesDifferentServer())
                return string.Empty;

            string emitted = "";
            emitted += "<table cellpadding='0' cellspacing='0' width='100%'>";
            // Nothing here is added to checkboxToResourceMap, so resources on a different server
            // cannot be toggled.
            foreach (TMGlobalInfo tm in resources.DifferentServerTMs)
            {
                emitted += String.Format("<tr><td>{0} ({1})</td></tr>\r\n", WebUtility.HtmlEncode(tm.Name), ResourceUI.GetResourceItemName("TM"));
            }
            foreach (TBGlobalInfo tb in resources.DifferentServerTBs)
            {
                emitted += String.Format("<tr><td>{0} ({1})</td></tr>\r\n", WebUtility.HtmlEncode(tb.Name), ResourceUI.GetResourceItemName("TB"));
            }
            foreach (CorpusInfo rd in resources.DifferentServerRDs)
            {
                emitted += String.Format("<tr><td>{0} ({1})</td></tr>\r\n", WebUtility.HtmlEncode(rd.Name), ResourceUI.GetResourceItemName("RD"));
            }
            // Only light resources are de-duplicated; TMs, TBs and RDs are listed as they come.
            List<Guid> emittedResources = new List<Guid>(); // we don't want to print the resources more than once.
            foreach (PublishProjectResourceHandling.PPLightResInfo light in resources.DifferentServerLightRes)
            {
                if (!emittedResources.Contains(light.ResourceRef.Guid))
                {
                    emitted += String.Format("<tr><td>{0} ({1})</td></tr>\r\n",
                        WebUtility.HtmlEncode(light.ResourceRef.Name),
                        ResourceUI.GetResourceItemName(light.ResourceTypeString));
                    emittedResources.Add(light.ResourceRef.Guid);
                }
            }
            emitted += "</table>";
            return emitted;
        }

        public override bool HandleCheckBoxClick(string radioButtonId, bool radioButtonState, System.Windows.Forms.HtmlElementEventArgs e)
        {
            // "cbPPR" is five characters long, so Substring(5) leaves the index. For example,
            // "cbPPR12" gives 12, which looks up the Guid stored under key 12. An index that this
            // control never emitted makes the dictionary indexer throw KeyNotFoundException.
            if (radioButtonId.StartsWith("cbPPR"))
            {
                Int32 id;
                if (Int32.TryParse(radioButtonId.Substring(5), out id))
                {
                    // Assigning through the indexer adds or overwrites the entry, so unchecking
                    // stores false rather than removing the key. Returning true marks the click as
                    // handled; ids with a non-numeric suffix fall through to the base class.
                    resources.LocalResourcesToPublish[checkboxToResourceMap[id]] = radioButtonState;
                    return true;
                }
            }
            return base.HandleCheckBoxClick(radioButtonId, radioButtonState, e);
        }
    }
}
