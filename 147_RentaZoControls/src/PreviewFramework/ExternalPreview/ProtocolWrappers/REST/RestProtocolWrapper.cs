using System.Diagnostics;
using System.IO;
using System.Linq;
using RentaZo.Controls.PreviewFramework.ExternalPreview.Entities;
using System.Security;
using System.Xml.Linq;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.REST
{
    /// <summary>
    /// REST communication is not symmetric:
    /// In the REST communication the requests can only be sent to RentaZo from the preview tool.
    /// In the other direction there is none to little request, but if a preview tool has to ask for
    /// something we register a callback for it, and when a request is necessary, the corresponding
    /// callback is called.
    /// The time limit (sent by the preview tool) usually completes from another direction when the preview tool
    /// asks for it, so we don't have to register call backs for that. And instead of the connection established
    /// callback the preview tool should send a connection request to RentaZo.
    /// </summary>
    internal class RestProtocolWrapper : ProtocolWrapperBase
    {
        /// <summary>
        /// Default used only when the settings file does not exist yet; LoadSettings writes it into
        /// the new file.
        /// </summary>
        private const string DefaultBaseAddress = @"http://localhost:8088/MQPreviewService";
        private const string Delimeter = "/";

        private const string Tag_Root = "RestProtocolWrapperSettings";
        private const string Tag_BaseAddress = "BaseAddress";

        private ProtocolWrapperBaseAddress baseAddress;

        private PreviewServiceManager serviceManager;

        public RestProtocolWrapper(IPreviewToolManagerForWrappers previewToolManager, string settingsFilePath)
            : base(previewToolManager, settingsFilePath)
        {
        }

        /// <summary>
        /// Builds the service from the address that LoadSettings loaded. A second Start without a
        /// Stop in between throws, so only one service manager runs at a time.
        /// </summary>
        public override void Start()
        {
            if (serviceManager != null)
            {
                throw new System.Exception("REST protocol wrapper has already been started.");
            }

            serviceManager = new PreviewServiceManager(baseAddress.FullBaseAddress, this.PreviewToolManager);
            serviceManager.Start();
        }

        public override void Stop()
        {
            // Stop can be called repeatedly. Clearing the field lets Start run again.
            if (serviceManager != null)
            {
                serviceManager.Stop();
                serviceManager = null;
            }
        }

        public override ProtocolWrapperBaseAddress GetBaseAddress()
        {
            return baseAddress;
        }

        /// <summary>
        /// The order matters. The old reservation is deleted while baseAddress still holds the old
        /// address, because the netsh argument is built from that field. Only then are the file and
        /// the field replaced and the new address reserved. Each netsh run is awaited, so the add
        /// never overlaps the delete.
        /// </summary>
        public override void UpdateBaseAddress(string newBaseAddress)
        {
            // An unchanged address skips both elevated netsh runs and the file write.
            if (baseAddress.BaseAddress == newBaseAddress)
            {
                return;
            }

            string escapedOldUri = SecurityElement.Escape(createUriForNetshCommand(new System.Uri(baseAddress.BaseAddress)));
            ProcessStartInfo deleteProcessStartInfo = new ProcessStartInfo("netsh", $"http delete urlacl url={escapedOldUri}");
            deleteProcessStartInfo.UseShellExecute = true;
            deleteProcessStartInfo.Verb = "runas"; // run as administrator
            deleteProcessStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // Blocks the caller until netsh exits. Starting the process elevated may show a
            // consent prompt first.
            using (Process deleteProcess = Process.Start(deleteProcessStartInfo))
            {
                deleteProcess.WaitForExit();
            }

            XDocument document = XDocument.Load(SettingsFilePath);
            document.Element(Tag_Root).Element(Tag_BaseAddress).Value = newBaseAddress;
            document.Save(SettingsFilePath);
            // Only the address changes. The session id and delimiter from LoadSettings are carried
            // over.
            baseAddress = new ProtocolWrapperBaseAddress(newBaseAddress, baseAddress.SessionId, baseAddress.Delimiter);

            string escapedNewUri = SecurityElement.Escape(createUriForNetshCommand(new System.Uri(baseAddress.BaseAddress)));
            ProcessStartInfo processStartInfo = new ProcessStartInfo("netsh", $"http add urlacl url={escapedNewUri} sddl=D:(A;;GX;;;WD)");
            processStartInfo.UseShellExecute = true;
            processStartInfo.Verb = "runas"; // run as administrator
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            using (Process addProcess = Process.Start(processStartInfo))
            {
                addProcess.WaitForExit();
            }
        }

        /// <summary>
        /// This handler and the ones below use serviceManager, so Start must have run first.
        /// </summary>
        protected override void HandleOnConnectionEstablished(System.Guid previewToolId, bool newRegistration)
        {
            serviceManager.OnConnectionEstablished(previewToolId);
        }

        protected override void HandleUpdateContent(System.Guid previewToolId, ExternalPreview.PreviewPart[] previewParts)
        {
            serviceManager.UpdateContent(previewToolId, previewParts.Select(p => new Entities.PreviewPart(p)).ToArray());
        }

        protected override void HandleChangeHighlight(System.Guid previewToolId, ExternalPreview.PreviewPartWithFocusedRange[] activePreviewParts)
        {
            serviceManager.ChangeHighlight(previewToolId, activePreviewParts.Select(p => new Entities.PreviewPartWithFocusedRange(p)).ToArray());
        }

        protected override void HandleUpdatePreviewPartIds(System.Guid previewToolId, string[] previewPartIds)
        {
            serviceManager.UpdatePreviewPartIds(previewToolId, previewPartIds);
        }

        public override void OnPreviewToolContextDisposed(System.Guid previewToolId)
        {
            serviceManager.OnPreviewToolContextDisposed(previewToolId);
        }

        /// <summary>
        /// A missing file is created with the default address. An existing file must contain the
        /// root and BaseAddress elements, otherwise Element returns null and reading Value throws.
        /// </summary>
        protected override void LoadSettings()
        {
            string baseAddress;
            if (!File.Exists(SettingsFilePath))
            {
                XDocument document = new XDocument(
                    new XElement(Tag_Root,
                        new XElement(Tag_BaseAddress, DefaultBaseAddress)));
                document.Save(SettingsFilePath);

                baseAddress = DefaultBaseAddress;
            }
            else
            {
                XDocument document = XDocument.Load(SettingsFilePath);
                baseAddress = document.Element(Tag_Root).Element(Tag_BaseAddress).Value;
            }

            this.baseAddress = new ProtocolWrapperBaseAddress(baseAddress, Process.GetCurrentProcess().SessionId.ToString(), Delimeter);
        }

        private string createUriForNetshCommand(System.Uri uri)
        {
            System.UriBuilder uriBuilder = new System.UriBuilder(uri);
            uriBuilder.Host = "+";

            return uriBuilder.ToString();
        }
    }
}
