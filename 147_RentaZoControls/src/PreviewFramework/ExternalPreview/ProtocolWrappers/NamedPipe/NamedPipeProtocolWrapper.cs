/*
 * Connects the preview-tool manager to a named-pipe transport. LoadSettings reads the base address
 * from an XML settings file, or creates the file with the default when it is missing, and combines
 * it with the current process's session id and an underscore delimiter. Start builds and starts a
 * PreviewPipeManager on the resulting full address. Each Handle override converts ExternalPreview
 * entities into this namespace's serializable copies and forwards them to that manager, and Stop
 * releases it so Start can run again.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RentaZo.Controls.PreviewFramework.ExternalPreview.Entities;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.NamedPipe
{
    /// <summary>
    /// Named pipe protocol wrapper implementation.
    /// The PipeStream is defined on a per preview tool basis, since it's a full duplex communication.
    /// It identifies preview tool instances with the name of the on its preview tool id.
    /// </summary>
    [SuppressMessage("Usage", "CA2213:Disposable fields should be disposed", Justification = "This object is disposed in the Stop() function.")]
    internal class NamedPipeProtocolWrapper : ProtocolWrapperBase
    {
        /// <summary>
        /// Written into a newly created settings file and used when no settings file exists yet.
        /// </summary>
        private const string DefaultBaseAddress = @"MQ_PREVIEW_PIPE";
        private const string Delimeter = "_";

        /// <summary>
        /// The settings file holds one root element with a single BaseAddress child, and both
        /// LoadSettings and UpdateBaseAddress navigate exactly that path.
        /// </summary>
        private const string Tag_Root = "NamedPipeProtocolWrapperSettings";
        private const string Tag_BaseAddress = "BaseAddress";

        /// <summary>
        /// Assigned only in LoadSettings and UpdateBaseAddress; Start reads FullBaseAddress from
        /// it, so it must be set before Start is called.
        /// </summary>
        private ProtocolWrapperBaseAddress baseAddress;
        /// <summary>
        /// Non-null only between Start and Stop, so it also serves as the "started" flag.
        /// </summary>
        private PreviewPipeManager pipeManager;

        public NamedPipeProtocolWrapper(IPreviewToolManagerForWrappers previewToolManager, string settingsFilePath)
            : base(previewToolManager, settingsFilePath)
        {
        }

        public override void Start()
        {
            // A second Start without an intervening Stop throws instead of creating a second pipe
            // manager.
            if (pipeManager != null)
            {
                throw new Exception("Named pipe protocol wrapper has already been started.");
            }

            pipeManager = new PreviewPipeManager(PreviewToolManager, baseAddress.FullBaseAddress);
            pipeManager.Start();
        }

        public override void Stop()
        {
            // Stop before Start, or a repeated Stop, does nothing.
            if (pipeManager != null)
            {
                pipeManager.Stop();
                pipeManager = null;
            }
        }

        public override ProtocolWrapperBaseAddress GetBaseAddress()
        {
            return baseAddress;
        }

        /// <summary>
        /// An unchanged address returns early without touching the file. Otherwise the file is
        /// rewritten and a new address object keeps the old session id and delimiter. A running
        /// pipe manager keeps the address it was built with until the next Start.
        /// </summary>
        public override void UpdateBaseAddress(string newBaseAddress)
        {
            if (baseAddress.BaseAddress == newBaseAddress)
            {
                return;
            }

            XDocument document = XDocument.Load(SettingsFilePath);
            document.Element(Tag_Root).Element(Tag_BaseAddress).Value = newBaseAddress;
            document.Save(SettingsFilePath);

            this.baseAddress = new ProtocolWrapperBaseAddress(newBaseAddress, baseAddress.SessionId, baseAddress.Delimiter);
        }

        /// <summary>
        /// This and the other Handle overrides dereference pipeManager directly, so they only work
        /// between Start and Stop.
        /// </summary>
        protected override void HandleOnConnectionEstablished(System.Guid previewToolId, bool newRegistration)
        {
            pipeManager.OnConnectionEstablished(previewToolId, newRegistration);
        }

        protected override void HandleUpdateContent(System.Guid previewToolId, ExternalPreview.PreviewPart[] previewParts)
        {
            // Each part is copied into the pipe-side PreviewPart type, and the order of the array
            // is kept.
            pipeManager.UpdateContent(previewToolId, previewParts.Select(p => new PreviewPart(p)).ToArray());
        }

        protected override void HandleChangeHighlight(System.Guid previewToolId, ExternalPreview.PreviewPartWithFocusedRange[] activePreviewParts)
        {
            // The pipe-side constructor also copies both focused ranges of each part.
            pipeManager.ChangeHighlight(previewToolId, activePreviewParts.Select(p => new PreviewPartWithFocusedRange(p)).ToArray());
        }

        protected override void HandleUpdatePreviewPartIds(System.Guid previewToolId, string[] previewPartIds)
        {
            pipeManager.UpdatePreviewPartIds(previewToolId, previewPartIds);
        }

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

            // The session id comes from the current process and becomes part of the address that
            // PreviewPipeManager receives.
            this.baseAddress = new ProtocolWrapperBaseAddress(baseAddress, Process.GetCurrentProcess().SessionId.ToString(), Delimeter);
        }
    }
}
