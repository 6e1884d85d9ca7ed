using System;
using System.IO;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
	/// <summary>
	/// The channel one kind of preview tool talks to the editor through (named pipe, REST). Held by no part; written from
	/// its callers (PreviewToolManager, PreviewToolContext and the wrappers). The settings file is read once, when the
	/// wrapper is made; the operation executer of a connected tool calls the four operations, which hand on to the
	/// wrapper's own handlers.
	/// </summary>
	internal abstract class ProtocolWrapperBase : IProtocolWrapperForOperationExecuter
	{
		private readonly IPreviewToolManagerForWrappers previewToolManager;
		private readonly string settingsFilePath;

		protected ProtocolWrapperBase(IPreviewToolManagerForWrappers previewToolManager, string settingsFilePath)
		{
			this.previewToolManager = previewToolManager;
			this.settingsFilePath = settingsFilePath;

			// The wrappers write a default settings file when there is none, so its folder has to exist.
			string settingsFolder = string.IsNullOrEmpty(settingsFilePath) ? null : Path.GetDirectoryName(settingsFilePath);
			if (!string.IsNullOrEmpty(settingsFolder) && !Directory.Exists(settingsFolder))
			{
				Directory.CreateDirectory(settingsFolder);
			}

			LoadSettings();
		}

		protected IPreviewToolManagerForWrappers PreviewToolManager
		{
			get { return previewToolManager; }
		}

		protected string SettingsFilePath
		{
			get { return settingsFilePath; }
		}

		public abstract void Start();

		public abstract void Stop();

		/// <summary>The address the wrapper listens on (from its settings file); null where it has none.</summary>
		public abstract ProtocolWrapperBaseAddress GetBaseAddress();

		/// <summary>Stores a new address in the settings file; it is used from the next start on.</summary>
		public abstract void UpdateBaseAddress(string newBaseAddress);

		/// <summary>Called when the context of a connected tool is disposed (the tool is gone or the manager stops).</summary>
		public virtual void OnPreviewToolContextDisposed(Guid previewToolId)
		{
		}

		void IProtocolWrapperForOperationExecuter.OnConnectionEstablished(Guid previewToolId, bool newRegistration)
		{
			HandleOnConnectionEstablished(previewToolId, newRegistration);
		}

		void IProtocolWrapperForOperationExecuter.UpdateContent(Guid previewToolId, PreviewPart[] previewParts)
		{
			HandleUpdateContent(previewToolId, previewParts);
		}

		void IProtocolWrapperForOperationExecuter.ChangeHighlight(Guid previewToolId, PreviewPartWithFocusedRange[] activePreviewParts)
		{
			HandleChangeHighlight(previewToolId, activePreviewParts);
		}

		void IProtocolWrapperForOperationExecuter.UpdatePreviewPartIds(Guid previewToolId, string[] previewPartIds)
		{
			HandleUpdatePreviewPartIds(previewToolId, previewPartIds);
		}

		protected abstract void HandleOnConnectionEstablished(Guid previewToolId, bool newRegistration);

		protected abstract void HandleUpdateContent(Guid previewToolId, PreviewPart[] previewParts);

		protected abstract void HandleChangeHighlight(Guid previewToolId, PreviewPartWithFocusedRange[] activePreviewParts);

		protected abstract void HandleUpdatePreviewPartIds(Guid previewToolId, string[] previewPartIds);

		/// <summary>Reads (or, when missing, writes) the wrapper's settings file.</summary>
		protected abstract void LoadSettings();
	}

	/// <summary>
	/// A wrapper's address: the configured base address, and the id of the Windows session it is used in, so that the
	/// editors of several sessions on one machine each listen on their own address (base address, delimiter, session id).
	/// </summary>
	public class ProtocolWrapperBaseAddress
	{
		public readonly string BaseAddress;
		public readonly string SessionId;
		public readonly string Delimiter;

		public ProtocolWrapperBaseAddress(string baseAddress, string sessionId, string delimiter)
		{
			BaseAddress = baseAddress;
			SessionId = sessionId;
			Delimiter = delimiter;
		}

		public string FullBaseAddress
		{
			get { return string.IsNullOrEmpty(SessionId) ? BaseAddress : BaseAddress + Delimiter + SessionId; }
		}

		public override string ToString()
		{
			return FullBaseAddress;
		}
	}

	/// <summary>
	/// What the options show about one wrapper: the address it runs on (null when it is not running) and the address its
	/// settings hold (used from the next start on).
	/// </summary>
	public class ProtocolWrapperInfo
	{
		public readonly ProtocolWrapperTypes ProtocolWrapperType;
		public readonly ProtocolWrapperBaseAddress ActiveBaseAddress;
		public readonly ProtocolWrapperBaseAddress ConfiguredBaseAddress;

		public ProtocolWrapperInfo(ProtocolWrapperTypes protocolWrapperType, ProtocolWrapperBaseAddress activeBaseAddress, ProtocolWrapperBaseAddress configuredBaseAddress)
		{
			ProtocolWrapperType = protocolWrapperType;
			ActiveBaseAddress = activeBaseAddress;
			ConfiguredBaseAddress = configuredBaseAddress;
		}

		public bool IsRunning
		{
			get { return ActiveBaseAddress != null; }
		}
	}
}
