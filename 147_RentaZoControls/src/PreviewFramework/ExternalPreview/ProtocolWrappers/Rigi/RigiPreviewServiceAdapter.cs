/*
 * Talks to the local viewer over a duplex named pipe and translates between preview part ids and
 * the viewer's project URL plus signature pairs. The constructor opens the channel and subscribes,
 * and from then on the viewer calls back into this object. OnPublishSignatures reports the
 * signatures it shows, and OnStringSelected reports a selection made in the viewer. In the other
 * direction, ChangeHighlightInPreviewTool records the selected project and sends SelectString, and
 * UpdateContentInPreviewTool sends TranslateMany. Callbacks rebuild part ids from
 * selectedProjectId, so they have no effect until a highlight has set it.
 */
using Rigi.Viewer.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.Rigi
{
    public class RigiPreviewServiceAdapter : IRigiViewerServiceCallback, IDisposable
    {
        private const string rigiAddress = "net.pipe://localhost/RigiViewer";

        private readonly IPreviewToolManagerForWrappers previewToolManager;
        private readonly IRigiViewerService rigiPreviewService;
        /// <summary>
        /// Assigned inside createRigiProxy, which the constructor relies on when it aborts the
        /// factory after a failed Subscribe.
        /// </summary>
        private DuplexChannelFactory<IRigiViewerService> channelFactory;

        private string selectedProjectId;
        /// <summary>
        /// Replaced as a whole by each OnPublishSignatures call, and used to filter which parts
        /// UpdateContentInPreviewTool sends.
        /// </summary>
        private HashSet<string> currentSignatures; // collection of currently known "signatures" (string ID)

        public RigiPreviewServiceAdapter(IPreviewToolManagerForWrappers previewToolManager)
        {
            this.previewToolManager = previewToolManager;
            this.currentSignatures = new HashSet<string>();

            // Subscribe is a two-way operation with an unlimited send timeout, so this waits for
            // the viewer to answer. If it fails, the factory is aborted and the exception reaches
            // the caller.
            this.rigiPreviewService = createRigiProxy(this);
            try
            {
                this.rigiPreviewService.Subscribe();
            }
            catch
            {
                this.channelFactory.Abort();
                throw;
            }
        }

        private IRigiViewerService createRigiProxy(IRigiViewerServiceCallback callback)
        {
            // The InstanceContext makes the viewer's callback operations run on the given object,
            // which is this adapter.
            var instanceContext = new InstanceContext(callback);

            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            // All timeouts are set to the maximum so the long-lived idle connection and its calls
            // never time out.
            binding.ReceiveTimeout = TimeSpan.MaxValue;
            binding.CloseTimeout = TimeSpan.MaxValue;
            binding.OpenTimeout = TimeSpan.MaxValue;
            binding.SendTimeout = TimeSpan.MaxValue;
            this.channelFactory = new DuplexChannelFactory<IRigiViewerService>(instanceContext, binding, new EndpointAddress(rigiAddress));

            return this.channelFactory.CreateChannel();
        }

        public void ChangeHighlightInPreviewTool(PreviewPartWithFocusedRange activePreviewPart)
        {
            string projectId;
            string signature;
            if (tryGetProjectIdAndSignature(activePreviewPart.PreviewPartId, out projectId, out signature))
            {
                this.rigiPreviewService.SelectString(projectId, activePreviewPart.TargetLangCode, signature);
            }

            Console.WriteLine("=============================================================");
            Console.WriteLine("Rigi.SelectString called");
            Console.WriteLine("-------------------------------------------------------------");
            Console.WriteLine("\tProject id: {0}\n\tLanguage code: {1}\n\tSignature: {2}", projectId, activePreviewPart.TargetLangCode, signature);
            Console.WriteLine("=============================================================");

            // Kept so that later viewer callbacks can rebuild full part ids for this project.
            this.selectedProjectId = projectId;
        }

        public void UpdateContentInPreviewTool(PreviewPart[] previewParts)
        {
            var translations = new List<Translation>();
            foreach (var part in previewParts)
            {
                string projectId;
                string signature;
                // Only signatures the viewer has published are sent.
                if (tryGetProjectIdAndSignature(part.PreviewPartId, out projectId, out signature) && this.currentSignatures.Contains(signature))
                {
                    translations.Add(
                        new Translation
                        {
                            Signature = signature,
                            Text = string.IsNullOrEmpty(part.TargetContent.Content) ? part.SourceContent.Content : part.TargetContent.Content
                        });
                }
            }

            // No call is made when no part matched.
            if (translations.Count > 0)
            {
                this.rigiPreviewService.TranslateMany(translations);

                Console.WriteLine("=============================================================");
                Console.WriteLine("Rigi.TranslateMany called");
                Console.WriteLine("-------------------------------------------------------------");
                Console.WriteLine("\t{0}", string.Join("\n\t", translations.Select(t => string.Format("Signature: {0}; Text: {1}", t.Signature, t.Text))));
                Console.WriteLine("=============================================================");
            }
        }

        /// <summary>
        /// Callback method from Viewer for when the viewer is closed.
        /// </summary>
        public void OnClose()
        {
        }

        /// <summary>
        /// Callback method from Viewer for when the viewer initially binds to rentaZo.
        /// </summary>
        public void OnPublishSignatures(List<string> signatures)
        {
            Console.WriteLine("=============================================================");
            Console.WriteLine("rentaZo.OnPublishSignatures called");
            Console.WriteLine("-------------------------------------------------------------");
            Console.WriteLine("\t{0}", string.Join("\n\t", signatures.Select(s => string.Format("Signature: {0}", s))));
            Console.WriteLine("=============================================================");

            // Without a selected project the signatures are kept, but no content update can be
            // requested yet.
            this.currentSignatures = new HashSet<string>(signatures);
            if (string.IsNullOrEmpty(this.selectedProjectId))
            {
                return;
            }

            var partIds = this.currentSignatures.Select(s => getPreviewPartId(this.selectedProjectId, s)).ToList();
            this.previewToolManager.RequestContentUpdate(RigiHelper.RigiPreviewToolId, partIds.ToArray(), null);
        }

        /// <summary>
        /// Callback method from Viewer for when a given signature is selected from within the viewer.
        /// RentaZo then selects that segment within the main Translate UI.
        /// </summary>
        public void OnStringSelected(string signature)
        {
            Console.WriteLine("=============================================================");
            Console.WriteLine("rentaZo.OnStringSelected called");
            Console.WriteLine("-------------------------------------------------------------");
            Console.WriteLine("\tSignature: {0}", signature);
            Console.WriteLine("=============================================================");

            if (string.IsNullOrEmpty(this.selectedProjectId))
            {
                return;
            }

            // Only the part id is filled in the highlight request; all other arguments are null.
            var partId = getPreviewPartId(this.selectedProjectId, signature);
            this.previewToolManager.ChangeHighlightInRentaZo(
                RigiHelper.RigiPreviewToolId,
                new PreviewToolChangeHighlightRequest(partId, null, null, null, null, null, null));
        }

        private static bool tryGetProjectIdAndSignature(string previewPartId, out string projectId, out string stringId)
        {
            var match = RigiHelper.PreviewPartIdRegex.Match(previewPartId);
            if (match.Success)
            {
                // Rebuilds the project URL from the first three groups with their separators, so
                // getPreviewPartId can turn it back into the same part id.
                projectId = string.Format("{0}://{1}/projects/{2}", match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value);
                stringId = match.Groups[4].Value;

                return true;
            }

            // Both outputs are null when the id does not match.
            projectId = null;
            stringId = null;
            return false;
        }

        private static string getPreviewPartId(string projectId, string signature)
        {
            return string.Format("{0}/context/signature/{1}", projectId, signature);
        }

        public void Dispose()
        {
            // Any exception from Close is swallowed, so Dispose does not throw when the pipe is
            // already broken.
            try
            {
                this.channelFactory.Close();
            }
            catch { }
        }
    }
}
