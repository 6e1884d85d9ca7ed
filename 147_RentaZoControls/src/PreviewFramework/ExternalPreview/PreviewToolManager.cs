/*
 * Connects external preview tools, which reach the manager through a named-pipe or a REST protocol
 * wrapper, to the translation documents open in the editor. Editor events come in through the
 * dispatcher interface: document opened, rows changed, active row changed and document closed.
 * They become preview part descriptors, which are queued as operations for each matching tool.
 * Tool requests come in through the wrapper interface, are queued on a shared operation executer
 * and come back through the executer interface, where they run on the GUI context. All
 * dictionaries are shared state guarded by syncRoot. Init must run before Instance is read, and
 * nothing reaches tools until StartAsync has started at least one wrapper.
 */
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using Segment = RentaZo.CoreStructures.Segment;
using Bridarix.Telemetry.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers;
using RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.NamedPipe;
using RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.REST;
using RentaZo.Common.Telemetry;
using RentaZo.Controls.Telemetry;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
	/// <summary>
	/// Implements three narrow interfaces so the dispatcher, the operation executer and the
	/// protocol wrappers each see only the calls meant for them, while all three share the state
	/// below.
	/// </summary>
	public class PreviewToolManager : IPreviewToolManagerForDispatcher, IPreviewToolManagerForOperationExecuter, IPreviewToolManagerForWrappers
	{
		/// <summary>
		/// Set once by Init; Instance and StartAsync throw while it is null.
		/// </summary>
		private static PreviewToolManager instance;
		/// <summary>
		/// Guards every dictionary below. A C# lock is re-entrant on one thread, so
		/// cleanUpPreviewToolAndAutoStartupContexts can take it again when OnDocumentClosed, which
		/// already holds it, calls it.
		/// </summary>
		private readonly object syncRoot = new object();

		private readonly IPreviewToolSettings previewToolSettings;
		/// <summary>
		/// Every wrapper, running or not, keyed by protocol; filled once in the constructor and
		/// never changed afterwards.
		/// </summary>
		private readonly Dictionary<ProtocolWrapperTypes, ProtocolWrapperBase> protocolWrappers;
		/// <summary>
		/// Only wrappers whose Start succeeded, each with the base address read right after
		/// starting. A count of zero makes the dispatcher methods return without doing anything.
		/// </summary>
		private readonly Dictionary<ProtocolWrapperTypes, ProtocolWrapperBaseAddress> runningProtocolWrappers;
		/// <summary>
		/// Tools launched by this manager from their auto-startup command, which may not have
		/// connected yet; their operation queues collect work until connectPreviewTool hands them
		/// over.
		/// </summary>
		private readonly Dictionary<Guid, PreviewToolAutoStartupContext> autoStartupContexts;
		/// <summary>
		/// Tools that registered or connected through a wrapper, keyed by tool id. A tool can
		/// appear here and in autoStartupContexts at the same time.
		/// </summary>
		private readonly Dictionary<Guid, PreviewToolContext> connectedPreviewTools;
		private readonly PreviewToolDocumentRelationships previewToolDocumentRelations;
		/// <summary>
		/// For each preview part id and target language: the open document and source document that
		/// own it and the structural labels (SegPartIds) that form it. The first document to claim
		/// an id keeps it.
		/// </summary>
		private readonly Dictionary<GlobalPreviewPartId, PreviewPartRelationships> previewPartRelationships;
		/// <summary>
		/// Open documents by document GUID; getPreviewPart and the highlight methods read rows,
		/// segment parts and language codes from here.
		/// </summary>
		private readonly Dictionary<Guid, IExternalPreviewDataSource> previewDataSources;
		/// <summary>
		/// Shared queue for requests arriving from tools; it is started only when at least one
		/// wrapper runs.
		/// </summary>
		private readonly PreviewToolOperationExecuter<RentaZoOperationBase, IPreviewToolManagerForOperationExecuter> operationExecuter;
		/// <summary>
		/// Set once by RegisterGuiContext. The executer callbacks and Register call it without a
		/// null check, so it must be registered before they run.
		/// </summary>
		private IExternalPreviewGuiContext guiContext;

		/// <summary>
		/// Private, so Init is the only way to create the instance. Both wrappers receive this
		/// manager as their callback target and keep their settings in XML files in the client
		/// application directory under the common application data folder.
		/// </summary>
		private PreviewToolManager(IPreviewToolSettings previewToolSettings)
		{
			this.previewToolSettings = previewToolSettings;

			string protocolWrapperSettingsFolder =
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AppDefines.ClientAppDirName);
			protocolWrappers = new Dictionary<ProtocolWrapperTypes, ProtocolWrapperBase>
			{
				{ProtocolWrapperTypes.NamedPipe, new NamedPipeProtocolWrapper(this, Path.Combine(protocolWrapperSettingsFolder, "NamedPipeProtocolWrapperSettings.xml"))},
				{ProtocolWrapperTypes.REST, new RestProtocolWrapper(this, Path.Combine(protocolWrapperSettingsFolder, "RestProtocolWrapperSettings.xml"))}
			};
			runningProtocolWrappers = new Dictionary<ProtocolWrapperTypes, ProtocolWrapperBaseAddress>();

			autoStartupContexts = new Dictionary<Guid, PreviewToolAutoStartupContext>();
			connectedPreviewTools = new Dictionary<Guid, PreviewToolContext>();
			previewToolDocumentRelations = new PreviewToolDocumentRelationships();
			previewPartRelationships = new Dictionary<GlobalPreviewPartId, PreviewPartRelationships>();
			previewDataSources = new Dictionary<Guid, IExternalPreviewDataSource>();
			operationExecuter = new PreviewToolOperationExecuter<RentaZoOperationBase, IPreviewToolManagerForOperationExecuter>();
		}

		/// <summary>
		/// Creates the instance exactly once; a second call throws instead of replacing the live
		/// manager and its connections.
		/// </summary>
		public static void Init(IPreviewToolSettings previewToolSettings)
		{
			if (instance != null)
			{
				throw new Exception("PreviewToolManager has already been initialized.");
			}

			instance = new PreviewToolManager(previewToolSettings);
		}

		public static PreviewToolManager Instance
		{
			get
			{
				if (instance == null)
				{
					throw new Exception("PreviewToolManager has not been initialized yet.");
				}

				return instance;
			}
		}

		/// <summary>
		/// Starts each wrapper on a thread-pool task under the lock. A wrapper that throws on Start
		/// is logged and left out of runningProtocolWrappers, so a failing REST wrapper still lets
		/// the named-pipe one serve tools. Faults escaping the task are logged by the continuation
		/// and are not rethrown to the caller.
		/// </summary>
		public async void StartAsync()
		{
			if (instance == null)
			{
				throw new Exception("PreviewToolManager has not been initialized yet.");
			}
			await Task.Factory.StartNew(() =>
			{
				lock (syncRoot)
				{
					foreach (KeyValuePair<ProtocolWrapperTypes, ProtocolWrapperBase> protocolWrapper in protocolWrappers)
					{
						try
						{
							protocolWrapper.Value.Start();
							// Add throws if the key is already present, so a second StartAsync
							// without Stop in between is caught and logged as a start failure.
							// Stop removes the keys, which lets a later start add them again.
							runningProtocolWrappers.Add(protocolWrapper.Key, protocolWrapper.Value.GetBaseAddress());
						}
						catch (Exception ex)
						{
							Log.WriteError(string.Format("Failed to start the {0} protocol wrapper.", protocolWrapper.Key), ex);
						}
					}

					// With no running wrapper no tool can reach the manager, so the executer stays
					// stopped.
					if (runningProtocolWrappers.Count > 0)
					{
						operationExecuter.Start(this);
					}
				}
			}).ContinueWith(t =>
			{
				// t.Exception is an AggregateException wrapping whatever the task body threw.
				if (t.IsFaulted)
				{
					Log.WriteError("There was an error during starting the preview tool manager.", t.Exception);
				}
			});
		}

		/// <summary>
		/// Tears down in order: auto-started tools, connected tools, wrappers, then cached
		/// relations and data sources, and finally the request executer. Each dictionary is cleared
		/// after its loop, because clearing during the foreach would invalidate the enumeration.
		/// </summary>
		public void Stop()
		{
			lock (syncRoot)
			{
				// Removing all auto-startup contexts.
				foreach (PreviewToolAutoStartupContext autoStartupContext in autoStartupContexts.Values)
				{
					autoStartupContext.Dispose();
				}
				autoStartupContexts.Clear();

				// Removing all preview tool contexts.
				foreach (PreviewToolContext previewToolContext in connectedPreviewTools.Values)
				{
					previewToolContext.Dispose();
				}
				connectedPreviewTools.Clear();

				// Stopping running protocol wrappers.
				foreach (KeyValuePair<ProtocolWrapperTypes, ProtocolWrapperBase> protocolWrapper in protocolWrappers)
				{
					protocolWrapper.Value.Stop();
					// Removing the key makes the dispatcher methods treat the manager as inactive
					// again.
					runningProtocolWrappers.Remove(protocolWrapper.Key);
				}

				previewToolDocumentRelations.Clear();
				previewPartRelationships.Clear();
				previewDataSources.Clear();
				operationExecuter.StopExecution();
			}
		}

		/// <summary>
		/// Reports the configured address together with the address captured at start. TryGetValue
		/// leaves activeProtocolWrapper null for a wrapper that is not running. The
		/// protocolWrappers indexer throws KeyNotFoundException for a protocol type not created in
		/// the constructor.
		/// </summary>
		public ProtocolWrapperInfo GetProtocolWrapperInformation(ProtocolWrapperTypes protocol)
		{
			lock (syncRoot)
			{
				ProtocolWrapperBase protocolWrapper = protocolWrappers[protocol];
				ProtocolWrapperBaseAddress activeProtocolWrapper;
				runningProtocolWrappers.TryGetValue(protocol, out activeProtocolWrapper);
				return new ProtocolWrapperInfo(protocol, activeProtocolWrapper, protocolWrapper.GetBaseAddress());
			}
		}

		/// <summary>
		/// New base addresses are applied to both wrappers only when the dialog closes with OK.
		/// runningProtocolWrappers is not touched here, so it keeps the address read at start.
		/// </summary>
		public void ShowProtocolWrapperOptionsForm(Form parentForm)
		{
			using (ProtocolWrappers.ProtocolWrapperOptionsForm protocolWrapperOptionsForm = new ProtocolWrappers.ProtocolWrapperOptionsForm())
			{
				if (protocolWrapperOptionsForm.ShowDialog(parentForm) == DialogResult.OK)
				{
					protocolWrappers[ProtocolWrapperTypes.REST].UpdateBaseAddress(protocolWrapperOptionsForm.NewRestAddress.BaseAddress);
					protocolWrappers[ProtocolWrapperTypes.NamedPipe].UpdateBaseAddress(protocolWrapperOptionsForm.NewNamedPipeAddress.BaseAddress);
				}
			}
		}

		/// <summary>
		/// May be called only once; a second registration throws rather than swapping the context
		/// that callbacks use.
		/// </summary>
		void IPreviewToolManagerForDispatcher.RegisterGuiContext(IExternalPreviewGuiContext guiContext)
		{
			if (this.guiContext != null)
			{
				throw new Exception("GUI context has already been registered.");
			}
			this.guiContext = guiContext;
		}

		/// <summary>
		/// Scans every row of the newly opened document and records which preview part ids it owns.
		/// It finds the enabled tools whose settings match those ids, launches matching tools set
		/// to auto-start, then queues one content update per matching tool. It does nothing while
		/// no wrapper runs. The document is added with Dictionary.Add, so opening a GUID that is
		/// already loaded throws ArgumentException.
		/// </summary>
		void IPreviewToolManagerForDispatcher.OnDocumentOpened(IExternalPreviewDataSource previewDataSource)
		{
			lock (syncRoot)
			{
				if (runningProtocolWrappers.Count == 0)
				{
					return;
				}

				previewDataSources.Add(previewDataSource.DocumentGuid, previewDataSource);

				HashSet<Guid> previewToolsToConnectTo = new HashSet<Guid>();
				Dictionary<GlobalPreviewPartId, Guid[]> matchingPreviewToolIds = new Dictionary<GlobalPreviewPartId, Guid[]>();
				Dictionary<Guid, Dictionary<GlobalPreviewPartId, PreviewPartDescriptor>> previewPartDescriptors = new Dictionary<Guid, Dictionary<GlobalPreviewPartId, PreviewPartDescriptor>>();
				// Matching here uses all tools from GetEnabledPreviewTools, not only connected
				// ones, because a tool that is not running yet may have to be auto-started.
				Dictionary<Guid, RegisteredPreviewToolSettings> previewToolSettings = this.previewToolSettings.GetEnabledPreviewTools().ToDictionary(t => t.PreviewToolId, t => t);

				for (int i = 0; i < previewDataSource.AllRowCount; i++)
				{
					TranslationRowForPreview row = previewDataSource.GetRowForPreview(i);
					// Tools that require a web preview base URL match only rows whose source
					// document has this document-level property.
					bool requiresWebPreviewBaseUrl = previewDataSource.HasDocumentLevelPreviewProperty(row.SrcDocumentGuid, "WebPreviewBaseUrl");
					for (int j = 0; j < row.StructuralLabels.Length; j++)
					{
						// A null identifier at position j means the structural label at the same
						// position belongs to no preview part.
						if (row.ExternalPreviewIdentifiers[j] != null)
						{
							// Ids are scoped by target language, so the same external id in two
							// documents with different target languages gives two distinct keys.
							GlobalPreviewPartId previewPartId = new GlobalPreviewPartId(row.ExternalPreviewIdentifiers[j], previewDataSource.TargetLangCode);
							PreviewPartRelationships previewPartRelationship;
							if (previewPartRelationships.TryGetValue(previewPartId, out previewPartRelationship))
							{
								// An id already owned by another open document, or by another
								// source document of this one, is skipped. This row neither
								// changes the relationship nor contributes matching tools for it.
								if (previewDataSource.DocumentGuid != previewPartRelationship.DocumentGuid || row.SrcDocumentGuid != previewPartRelationship.SourceDocument.DocumentGuid)
								{
									continue;
								}
								// The stored relationship is rebuilt from the existing one
								// together with this row's structural label, so an id met again in
								// a later row of the same source document is updated rather than
								// replaced.
								previewPartRelationships[previewPartId] = new PreviewPartRelationships(previewPartRelationship, row.StructuralLabels[j]);
							}
							else
							{
								previewPartRelationships.Add(previewPartId,
									new PreviewPartRelationships(previewDataSource.DocumentGuid, new SourceDocument(row.SrcDocumentGuid, row.SrcDocumentName, row.SrcDocumentImportPath), row.StructuralLabels[j]));
							}

							// Only the first matching list seen for an id is kept for descriptor
							// building, but every matching tool id is collected for connection and
							// auto-startup.
							Guid[] matchingIds = getMatchingPreviewToolIds(previewPartId.PreviewPartId, previewToolSettings, requiresWebPreviewBaseUrl);
							if (matchingIds.Length > 0)
							{
								if (!matchingPreviewToolIds.ContainsKey(previewPartId))
								{
									matchingPreviewToolIds.Add(previewPartId, matchingIds);
								}

								foreach (Guid matchingId in matchingIds)
								{
									previewToolsToConnectTo.Add(matchingId);
								}
							}
						}
					}
				}

				foreach (Guid previewToolId in previewToolsToConnectTo)
				{
					RegisteredPreviewToolSettings previewToolSetting = previewToolSettings[previewToolId];
					// One telemetry event per matched tool for each opened document, with the
					// document GUID hashed. TelemetryLogger is null when no logger is registered,
					// hence the null-conditional call.
					TelemetryLogger?.TrackEvent(new PreviewToolOpenDocumentEvent()
					{
						PreviewToolId = previewToolSetting.PreviewToolId.ToString(),
						PreviewToolName = previewToolSetting.PreviewToolName,
						DocumentIdHash = HashHelper.ComputeHash(previewDataSource.DocumentGuid, false)
					});

					// Auto-starts a tool only when it is not connected, is set to auto-start, has
					// a non-empty command and has not been launched already. The last check stops
					// a second document from launching the same tool twice.
					if (!connectedPreviewTools.ContainsKey(previewToolSetting.PreviewToolId) && previewToolSetting.AutoStartup
						&& !string.IsNullOrEmpty(previewToolSetting.AutoStartupCommand) && !autoStartupContexts.ContainsKey(previewToolId))
					{
						try
						{
							// Subscribing to PreviewToolClosed lets the manager drop the context
							// and its queued work when the launched tool closes. A launch failure
							// is logged and the tool is simply not added, so the remaining tools
							// are still processed.
							PreviewToolAutoStartupContext autoStartupContext =
								new PreviewToolAutoStartupContext(previewToolSetting.PreviewToolId, previewToolSetting.PreviewPartIdRegex, previewToolSetting.AutoStartupCommand);
							autoStartupContext.PreviewToolClosed += onAutoStartedPreviewToolClosed;
							autoStartupContexts.Add(previewToolId, autoStartupContext);
						}
						catch (Exception ex)
						{
							Log.WriteError(string.Format("PreviewToolManager: there was an error during starting the preview tool ({0}).", previewToolId), ex);
						}
					}
				}

				// Descriptors are built only when some tool is connected or launched, since
				// addPreviewToolOperation would otherwise have nowhere to queue them.
				int numberOfConnectedAndAutoStatrPreviewTools = this.numberOfConnectedAndAutoStatrPreviewTools();
				if (numberOfConnectedAndAutoStatrPreviewTools > 0)
				{
					// Preparing preview part descriptors to be sent to the preview tools.
					foreach (KeyValuePair<GlobalPreviewPartId, Guid[]> matchingPreviewToolId in matchingPreviewToolIds)
					{
						PreviewPartRelationships relationships;
						// The loop above stored every key of matchingPreviewToolIds in
						// previewPartRelationships before adding it there.
						if (previewPartRelationships.TryGetValue(matchingPreviewToolId.Key, out relationships))
						{
							// Each descriptor is built once per part and shared by all tools that
							// match it.
							PreviewPartDescriptor previewPart = getPreviewPart(relationships.DocumentGuid, relationships.SegPartIds, relationships.SourceDocument, matchingPreviewToolId.Key);
							foreach (Guid previewTooldId in matchingPreviewToolId.Value)
							{
								if (!previewPartDescriptors.ContainsKey(previewTooldId))
								{
									previewPartDescriptors[previewTooldId] = new Dictionary<GlobalPreviewPartId, PreviewPartDescriptor>();
								}
								previewPartDescriptors[previewTooldId].Add(matchingPreviewToolId.Key, previewPart);
							}
						}
					}
				}

				// A tool without descriptors gets no operation. addPreviewToolOperation also drops
				// operations for tools that are neither connected nor launched.
				foreach (Guid previewToolId in previewToolsToConnectTo)
				{
					if (previewPartDescriptors.ContainsKey(previewToolId))
					{
						addPreviewToolOperation(previewToolId, new UpdateContentInPreviewTool(previewToolId, previewPartDescriptors[previewToolId].ToDictionary(o => o.Key, o => o.Value), this.previewToolSettings));
					}
				}

				// Records which tools this document matched, so OnDocumentClosed can get back the
				// tool ids to clean up.
				previewToolDocumentRelations.AddDocumentRelationships(previewDataSource.DocumentGuid, previewToolsToConnectTo);
			}
		}

		/// <summary>
		/// Sends fresh descriptors for the preview parts touched by rows startIndex through
		/// startIndex + length - 1; for example, startIndex 5 and length 3 cover rows 5, 6 and 7.
		/// It returns early when no wrapper runs, when the document is unknown, or when no tool is
		/// connected or launched. Unlike OnDocumentOpened, it matches only tools that are connected
		/// or auto-started and still enabled, and it leaves previewPartRelationships unchanged.
		/// </summary>
		void IPreviewToolManagerForDispatcher.UpdateContentInPreviewTools(Guid documentGuid, int startIndex, int length)
		{
			lock (syncRoot)
			{
				if (runningProtocolWrappers.Count == 0)
				{
					return;
				}

				if (!previewDataSources.ContainsKey(documentGuid))
				{
					return;
				}

				if (connectedPreviewTools.Count == 0 && autoStartupContexts.Count == 0)
				{
					// There are no preview tools connected, launched automatically and not connected yet.
					return;
				}

				Dictionary<Guid, RegisteredPreviewToolSettings> enabledPreviewToolSettings = getEnabledPreviewToolSettings();
				string sourceLangCode = previewDataSources[documentGuid].SourceLangCode;
				string targetLangCode = previewDataSources[documentGuid].TargetLangCode;

				HashSet<GlobalPreviewPartId> checkedPreviewPartIds = new HashSet<GlobalPreviewPartId>();
				Dictionary<Guid, Dictionary<GlobalPreviewPartId, PreviewPartDescriptor>> matchingPreviewToolIdsWithPreviewPartDescriptors =
					new Dictionary<Guid, Dictionary<GlobalPreviewPartId, PreviewPartDescriptor>>();
				for (int i = startIndex; i < startIndex + length; i++)
				{
					TranslationRowForPreview row = previewDataSources[documentGuid].GetRowForPreview(i);
					bool rowHasWebPreviewBaseUrlProperty = previewDataSources[documentGuid]
						.HasDocumentLevelPreviewProperty(row.SrcDocumentGuid, "WebPreviewBaseUrl");

					for (int j = 0; j < row.StructuralLabels.Length; j++)
					{
						if (row.ExternalPreviewIdentifiers[j] != null)
						{
							GlobalPreviewPartId previewPartId = new GlobalPreviewPartId(row.ExternalPreviewIdentifiers[j], targetLangCode);
							// A part spanning several changed rows is described once; HashSet.Add
							// returns false for the repeats.
							if (!checkedPreviewPartIds.Add(previewPartId))
							{
								continue;
							}

							// getPreviewPart reads the part's segment parts through
							// previewPartRelationships, so the id must have been recorded when the
							// document was opened; otherwise the dictionary indexer throws
							// KeyNotFoundException.
							PreviewPartDescriptor previewPart = getPreviewPart(documentGuid, row.StructuralLabels,
								new SourceDocument(row.SrcDocumentGuid, row.SrcDocumentName, row.SrcDocumentImportPath), previewPartId);
							Guid[] matchingPreviewToolIds = getMatchingPreviewToolIds(previewPartId.PreviewPartId, enabledPreviewToolSettings, rowHasWebPreviewBaseUrlProperty);
							foreach (Guid matchingPreviewToolId in matchingPreviewToolIds)
							{
								if (!matchingPreviewToolIdsWithPreviewPartDescriptors.ContainsKey(matchingPreviewToolId))
								{
									matchingPreviewToolIdsWithPreviewPartDescriptors[matchingPreviewToolId] = new Dictionary<GlobalPreviewPartId, PreviewPartDescriptor>();
								}

								matchingPreviewToolIdsWithPreviewPartDescriptors[matchingPreviewToolId].Add(previewPartId, previewPart);
							}
						}
					}
				}

				foreach (KeyValuePair<Guid, Dictionary<GlobalPreviewPartId, PreviewPartDescriptor>> matchingPreviewToolIdWithPreviewPartDescriptors
					in matchingPreviewToolIdsWithPreviewPartDescriptors)
				{
					addPreviewToolOperation(matchingPreviewToolIdWithPreviewPartDescriptors.Key, new UpdateContentInPreviewTool(matchingPreviewToolIdWithPreviewPartDescriptors.Key, matchingPreviewToolIdWithPreviewPartDescriptors.Value.ToDictionary(o => o.Key, o => o.Value), previewToolSettings));
				}
			}
		}

		/// <summary>
		/// Tells matching tools which row became active. Only the row at activeRowIndex is read,
		/// and that index is passed to getPreviewPart, so each descriptor carries a focused range
		/// around that row's text. The early returns are the same as in
		/// UpdateContentInPreviewTools.
		/// </summary>
		void IPreviewToolManagerForDispatcher.ChangeHighlightInPreviewTools(Guid documentGuid, int activeRowIndex)
		{
			lock (syncRoot)
			{
				if (runningProtocolWrappers.Count == 0)
				{
					return;
				}

				if (!previewDataSources.ContainsKey(documentGuid))
				{
					return;
				}

				if (connectedPreviewTools.Count == 0 && autoStartupContexts.Count == 0)
				{
					// There are no preview tools connected, launched automatically and not connected yet.
					return;
				}

				Dictionary<Guid, RegisteredPreviewToolSettings> enabledPreviewToolSettings = getEnabledPreviewToolSettings();
				string sourceLangCode = previewDataSources[documentGuid].SourceLangCode;
				string targetLangCode = previewDataSources[documentGuid].TargetLangCode;

				Dictionary<Guid, List<PreviewPartDescriptor>> matchingPreviewToolIdsWithPreviewPartDescriptors
					= new Dictionary<Guid, List<PreviewPartDescriptor>>();

				TranslationRowForPreview row = previewDataSources[documentGuid].GetRowForPreview(activeRowIndex);
				bool rowHasWebPreviewBaseUrlProperty = previewDataSources[documentGuid]
					.HasDocumentLevelPreviewProperty(row.SrcDocumentGuid, "WebPreviewBaseUrl");

				for (int j = 0; j < row.StructuralLabels.Length; j++)
				{
					if (row.ExternalPreviewIdentifiers[j] != null)
					{
						GlobalPreviewPartId previewPartId = new GlobalPreviewPartId(row.ExternalPreviewIdentifiers[j], targetLangCode);
						PreviewPartDescriptor previewPart = getPreviewPart(documentGuid, row.StructuralLabels,
							new SourceDocument(row.SrcDocumentGuid, row.SrcDocumentName, row.SrcDocumentImportPath), previewPartId, activeRowIndex);
						Guid[] matchingPreviewToolIds = getMatchingPreviewToolIds(previewPartId.PreviewPartId,
							enabledPreviewToolSettings, rowHasWebPreviewBaseUrlProperty);
						// There is no de-duplication here: a tool matching several parts of the
						// row receives all their descriptors in one ChangeHighlightInPreviewTool
						// operation.
						foreach (Guid matchingPreviewToolId in matchingPreviewToolIds)
						{
							if (!matchingPreviewToolIdsWithPreviewPartDescriptors.ContainsKey(matchingPreviewToolId))
							{
								matchingPreviewToolIdsWithPreviewPartDescriptors[matchingPreviewToolId] = new List<PreviewPartDescriptor>();
							}

							matchingPreviewToolIdsWithPreviewPartDescriptors[matchingPreviewToolId].Add(previewPart);
						}
					}
				}

				foreach (KeyValuePair<Guid, List<PreviewPartDescriptor>> matchingPreviewToolIdWithPreviewPartDescriptors
					 in matchingPreviewToolIdsWithPreviewPartDescriptors)
				{
					addPreviewToolOperation(matchingPreviewToolIdWithPreviewPartDescriptors.Key, new ChangeHighlightInPreviewTool(
						matchingPreviewToolIdWithPreviewPartDescriptors.Key, matchingPreviewToolIdWithPreviewPartDescriptors.Value.ToArray(), previewToolSettings));
				}
			}
		}

		/// <summary>
		/// Drops everything tied to the closing document, in this order: the relationships it owns,
		/// its tool links, the auto-started tools returned for it, and finally its data source. The
		/// data source is removed last because the loops above read its rows and target language.
		/// </summary>
		void IPreviewToolManagerForDispatcher.OnDocumentClosed(Guid documentGuid)
		{
			lock (syncRoot)
			{
				if (runningProtocolWrappers.Count == 0)
				{
					return;
				}

				if (!previewDataSources.ContainsKey(documentGuid))
				{
					return;
				}

				// Removing document-level and segment-level preview part relationships.
				for (int i = 0; i < previewDataSources[documentGuid].AllRowCount; i++)
				{
					TranslationRowForPreview row = previewDataSources[documentGuid].GetRowForPreview(i);
					foreach (GlobalPreviewPartId globalPreviewPartId in row.ExternalPreviewIdentifiers.Where(id => id != null)
						.Select(id => new GlobalPreviewPartId(id, previewDataSources[documentGuid].TargetLangCode)))
					{
						PreviewPartRelationships relationships;
						// Only relationships owned by this document are removed; an id first
						// claimed by another document stays.
						if (previewPartRelationships.TryGetValue(globalPreviewPartId, out relationships) && relationships.DocumentGuid == documentGuid)
						{
							previewPartRelationships.Remove(globalPreviewPartId);
						}
					}
				}

				// Removing document-level connections.
				List<Guid> closedAutoStartupPreviewToolIds;
				previewToolDocumentRelations.RemoveDocumentRelationships(documentGuid, out closedAutoStartupPreviewToolIds);
				// Only ids that still have an auto-startup context are cleaned, with forceStop
				// true; the cleanup re-enters syncRoot, which the re-entrant lock allows.
				foreach (Guid previewToolId in closedAutoStartupPreviewToolIds)
				{
					if (autoStartupContexts.ContainsKey(previewToolId))
					{
						cleanUpPreviewToolAndAutoStartupContexts(previewToolId, forceStop: true);
					}
				}

				// Removing preview data source.
				previewDataSources.Remove(documentGuid);
			}
		}

		/// <summary>
		/// Callers Register and Connect already hold syncRoot. For an auto-started tool, the
		/// existing queue goes to the new context, so operations queued before the tool connected
		/// are delivered. Otherwise the context starts with an empty queue. The auto-startup
		/// context itself stays in its dictionary, so the launched tool is still tracked.
		/// </summary>
		private void connectPreviewTool(Guid previewToolId, bool newRegistration, string previewPartIdRegex, ProtocolWrapperTypes protocolWrapperType)
		{
			PreviewToolOperationQueue<PreviewToolOperationBase, IProtocolWrapperForOperationExecuter> operationQueue;
			PreviewToolAutoStartupContext autoStartupContext;
			if (autoStartupContexts.TryGetValue(previewToolId, out autoStartupContext))
			{
				// The preview tool has been started automatically, reusing queue with operations.
				operationQueue = autoStartupContext.OperationQueue;
			}
			else
			{
				operationQueue = new PreviewToolOperationQueue<PreviewToolOperationBase, IProtocolWrapperForOperationExecuter>();
			}

			PreviewToolContext previewToolContext =
				new PreviewToolContext(previewToolId, protocolWrappers[protocolWrapperType], operationQueue);
			// Lets a dropped connection remove the tool through
			// cleanUpPreviewToolAndAutoStartupContexts with forceStop false.
			previewToolContext.PreviewToolBecameUnavailable += onPreviewToolBecameUnavailable;
			// Add throws for an id already connected; both callers check first and throw
			// PreviewToolAlreadyConnectedException instead. The context is stored and its executer
			// started before ConnectionEstablished is queued as the first new operation.
			connectedPreviewTools.Add(previewToolId, previewToolContext);
			previewToolContext.StartOperationExecuter();
			previewToolContext.AddOperation(new ConnectionEstablished(previewToolId, newRegistration));
		}

		/// <summary>
		/// Unlike onAutoStartedPreviewToolClosed, this path disposes any auto-startup context with
		/// forceStop false.
		/// </summary>
		private void onPreviewToolBecameUnavailable(object sender, EventArgs e)
		{
			cleanUpPreviewToolAndAutoStartupContexts((sender as PreviewToolContext).PreviewToolId, false);
		}

		/// <summary>
		/// Collects settings for tools that are connected or launched, skipping ids missing from
		/// settings or disabled. Union removes an id present in both dictionaries, and the
		/// ContainsKey check guards against a second entry. Example: tool A connected and enabled,
		/// tool B launched but disabled, gives a dictionary holding only A.
		/// </summary>
		private Dictionary<Guid, RegisteredPreviewToolSettings> getEnabledPreviewToolSettings()
		{
			Dictionary<Guid, RegisteredPreviewToolSettings> previewToolSettings = new Dictionary<Guid, RegisteredPreviewToolSettings>();
			foreach (Guid previewToolId in connectedPreviewTools.Values.Select(t => t.PreviewToolId)
				.Union(autoStartupContexts.Values.Select(t => t.PreviewToolId)))
			{
				RegisteredPreviewToolSettings previewToolSetting;
				if (this.previewToolSettings.TryGetPreviewToolSettings(previewToolId, out previewToolSetting) && previewToolSetting.Enabled && !previewToolSettings.ContainsKey(previewToolId))
				{
					previewToolSettings[previewToolId] = previewToolSetting;
				}
			}
			return previewToolSettings;
		}

		/// <summary>
		/// A tool matches when its PreviewPartIdRegex matches somewhere in the id and either the
		/// tool does not require a web preview base URL or the row has one. IsMatch is not anchored
		/// unless the pattern is, so the pattern "chapter" matches "intro-chapter-2". Callers that
		/// pass true for the last argument switch the URL condition off. A new Regex is built for
		/// each tool on each call.
		/// </summary>
		private Guid[] getMatchingPreviewToolIds(string previewPartId, Dictionary<Guid, RegisteredPreviewToolSettings> previewToolSettings, bool rowHasWebPreviewBaseUrlProperty)
		{
			List<Guid> matchingPreviewToolIds = new List<Guid>();
			foreach (KeyValuePair<Guid, RegisteredPreviewToolSettings> previewToolSetting in previewToolSettings)
			{
				if (new Regex(previewToolSetting.Value.PreviewPartIdRegex).IsMatch(previewPartId) &&
					(!previewToolSetting.Value.RequiresWebPreviewBaseUrl || rowHasWebPreviewBaseUrlProperty))
				{
					matchingPreviewToolIds.Add(previewToolSetting.Key);
				}
			}

			return matchingPreviewToolIds.ToArray();
		}

		/// <summary>
		/// Builds the descriptor for one preview part. The required preview properties come from
		/// the given structural labels. Source and target content are rendered by
		/// getReplacementForRows from the segment parts of all labels recorded for the part.
		/// previewPartRelationships must hold previewPartId, or its indexer throws. When
		/// activeRowIndex is given, that row becomes the focused range in both contents.
		/// </summary>
		private PreviewPartDescriptor getPreviewPart(Guid documentGuid, int[] structualLabels, SourceDocument sourceDocument, GlobalPreviewPartId previewPartId, int? activeRowIndex = null)
		{
			PreviewProperty[] requiredProperties = previewDataSources[documentGuid].GetPreviewProperties(sourceDocument.DocumentGuid, structualLabels);
			Tuple<Dictionary<int, List<SegmentPartForPreview>>, Dictionary<int, List<SegmentPartForPreview>>> segmentPartsByRows =
				previewDataSources[documentGuid].GetSegmentPartsForStructuralLabels(sourceDocument.DocumentGuid, previewPartRelationships[previewPartId].SegPartIds);
			int? activeRowIndexToPass = null;
			if (activeRowIndex.HasValue)
			{
				activeRowIndexToPass = activeRowIndex.Value;
			}

			PreviewContentDescriptor sourceContent = getReplacementForRows(segmentPartsByRows.Item1, activeRowIndexToPass);
			PreviewContentDescriptor targetContent = getReplacementForRows(segmentPartsByRows.Item2, activeRowIndexToPass);
			return new PreviewPartDescriptor(previewPartId.PreviewPartId, requiredProperties, sourceDocument, previewDataSources[documentGuid].SourceLangCode,
				previewDataSources[documentGuid].TargetLangCode, sourceContent, targetContent);
		}

		// segmentPartsByRows: K -> row index, V -> segment parts for that row index.
		// activeRowIndex must be a key in segmentPartsByRows, if it has a value.
		private PreviewContentDescriptor getReplacementForRows(Dictionary<int, List<SegmentPartForPreview>> segmentPartsByRows, int? activeRowIndex)
		{
			// Concatenates all segment parts into one plain string and records formatting as start
			// and end positions in it. Formatting state carries across parts and rows, so a bold
			// run crossing a row boundary stays one range. Example: plain "a", bold "B", plain "c"
			// give "aBc", with Bold started at 1 and ended at 2. Inline tags add no text and leave
			// the state unchanged. If activeRowIndex is null or absent from the dictionary, the
			// focused range stays (0, 0).
			InterpretedPreviewFormattingContainer interpretedPreviewFormattingContainer = new InterpretedPreviewFormattingContainer();
			FocusedRange focusedRange = null;

			string previewIdentifierOfRows = null;

			// Current formatting states.
			bool isBold = false;
			bool isItalic = false;
			bool isUnderline = false;
			bool isSuperscript = false;
			bool isSubscript = false;

			StringBuilder contentBuilder = new StringBuilder();
			int focusedRowStartIndex = 0;
			int focusedRowLength = 0;
			InterpretedPreviewFormattings interpretedPreviewFormatting = InterpretedPreviewFormattings.None;
			foreach (KeyValuePair<int, List<SegmentPartForPreview>> segmentPartByRow in segmentPartsByRows)
			{
				// The start is taken before the row's leading whitespace is appended, so the
				// focused range includes the whitespace of its parts.
				if (activeRowIndex.HasValue && activeRowIndex.Value == segmentPartByRow.Key)
				{
					// This may be the start index of the focused row.
					focusedRowStartIndex = contentBuilder.Length;
				}

				for (int k = 0; k < segmentPartByRow.Value.Count; k++)
				{
					SegmentPartForPreview segmentPart = segmentPartByRow.Value[k];

					// Adding starting whitespaces here.
					contentBuilder.Append(segmentPart.StartingWhitespaces);

					// ExportWorkerImplementation.RevertTagging runs first, then
					// revertSomeSpecialTags turns mq:ch tags into text and drops structural tags;
					// the loop below skips any inline tags that remain.
					Segment revertedTaggedSegment = ExportWorkerImplementation.RevertTagging(segmentPart.SegmentPart);
					Segment segment = revertSomeSpecialTags(revertedTaggedSegment);
					for (int i = 0; i < segment.FinalText.Length; i++)
					{
						FormattedChar formattedChar = segment.FinalText[i];
						if (!formattedChar.IsInlineTag)
						{
							// Begin: determining whether formatting starts here.
							interpretedPreviewFormatting = InterpretedPreviewFormattings.None;
							// A flag opens only on a character that has it while the state says
							// closed. The end checks below cannot close it on the same character,
							// because they look for the flag being absent.
							if (!isBold && formattedChar.IsFmtBold)
							{
								interpretedPreviewFormatting |= InterpretedPreviewFormattings.Bold;
								isBold = true;
							}
							if (!isItalic && formattedChar.IsFmtItalic)
							{
								interpretedPreviewFormatting |= InterpretedPreviewFormattings.Italic;
								isItalic = true;
							}
							if (!isUnderline && formattedChar.IsFmtUnderline)
							{
								interpretedPreviewFormatting |= InterpretedPreviewFormattings.Underline;
								isUnderline = true;
							}
							if (!isSuperscript && formattedChar.IsFmtSuper)
							{
								interpretedPreviewFormatting |= InterpretedPreviewFormattings.Superscript;
								isSuperscript = true;
							}
							if (!isSubscript && formattedChar.IsFmtSub)
							{
								interpretedPreviewFormatting |= InterpretedPreviewFormattings.Subscript;
								isSubscript = true;
							}
							if (interpretedPreviewFormatting != InterpretedPreviewFormattings.None)
							{
								// Positions are taken before the character is appended, so a start
								// marks the index of the first formatted character and an end
								// marks the index of the first unformatted one.
								interpretedPreviewFormattingContainer.StartFormatting(contentBuilder.Length, interpretedPreviewFormatting);
							}
							// End: determining whether formatting starts here.

							// Begin: determining whether formatting ends here.
							interpretedPreviewFormatting = InterpretedPreviewFormattings.None;
							if (isBold && !formattedChar.IsFmtBold)
							{
								interpretedPreviewFormatting |= InterpretedPreviewFormattings.Bold;
								isBold = false;
							}
							if (isItalic && !formattedChar.IsFmtItalic)
							{
								interpretedPreviewFormatting |= InterpretedPreviewFormattings.Italic;
								isItalic = false;
							}
							if (isUnderline && !formattedChar.IsFmtUnderline)
							{
								interpretedPreviewFormatting |= InterpretedPreviewFormattings.Underline;
								isUnderline = false;
							}
							if (isSuperscript && !formattedChar.IsFmtSuper)
							{
								interpretedPreviewFormatting |= InterpretedPreviewFormattings.Superscript;
								isSuperscript = false;
							}
							if (isSubscript && !formattedChar.IsFmtSub)
							{
								interpretedPreviewFormatting |= InterpretedPreviewFormattings.Subscript;
								isSubscript = false;
							}
							if (interpretedPreviewFormatting != InterpretedPreviewFormattings.None)
							{
								interpretedPreviewFormattingContainer.EndFormatting(contentBuilder.Length, interpretedPreviewFormatting);
							}
							// End: determining whether formatting ends here.

							contentBuilder.Append(formattedChar.CharValue);
						}
					}

					// Adding ending whitespaces here.
					contentBuilder.Append(segmentPart.EndingWhitespaces);

					// All segment parts passed to one call, across every row, must share one
					// PreviewIdentifier: the first part sets it, and any later mismatch throws.
					if (previewIdentifierOfRows == null)
					{
						previewIdentifierOfRows = segmentPart.PreviewIdentifier;
					}
					else if (previewIdentifierOfRows != segmentPart.PreviewIdentifier)
					{
						throw new Exception("Segment parts with the same structural label must have the same preview identifier.");
					}
				}

				// The length is measured after the row's trailing whitespace; for example, a
				// content length of 10 before the row and 25 after it gives FocusedRange(10, 15).
				if (activeRowIndex.HasValue && activeRowIndex.Value == segmentPartByRow.Key)
				{
					// This may be the length of the focused row.
					focusedRowLength = contentBuilder.Length - focusedRowStartIndex;
				}
			}

			// Terminating formattings that are still open at this point.
			interpretedPreviewFormatting = InterpretedPreviewFormattings.None;
			if (isBold)
			{
				interpretedPreviewFormatting |= InterpretedPreviewFormattings.Bold;
			}
			if (isItalic)
			{
				interpretedPreviewFormatting |= InterpretedPreviewFormattings.Italic;
			}
			if (isUnderline)
			{
				interpretedPreviewFormatting |= InterpretedPreviewFormattings.Underline;
			}
			if (isSuperscript)
			{
				interpretedPreviewFormatting |= InterpretedPreviewFormattings.Superscript;
			}
			if (isSubscript)
			{
				interpretedPreviewFormatting |= InterpretedPreviewFormattings.Subscript;
			}
			// Closes the flags still open at the final length, so every start recorded in the
			// container has a matching end.
			if (interpretedPreviewFormatting != InterpretedPreviewFormattings.None)
			{
				interpretedPreviewFormattingContainer.EndFormatting(contentBuilder.Length, interpretedPreviewFormatting);
			}

			focusedRange = new FocusedRange(focusedRowStartIndex, focusedRowLength);
			return new PreviewContentDescriptor(contentBuilder.ToString(), focusedRange, interpretedPreviewFormattingContainer);
		}

		/// <summary>
		/// Removes everything from each '&lt;' to the next '&gt;', so "&lt;b&gt;Hi&lt;/b&gt; there"
		/// becomes "Hi there". A '&lt;' with no later '&gt;' is kept, and null stays null.
		/// </summary>
		private string getContentWithoutFormattingTags(string content)
		{
			if (content != null)
			{
				return Regex.Replace(content, @"<[^>]*>", string.Empty);
			}

			return null;
		}

		/// <summary>
		/// Returns the segment itself when it has no mq:ch inline tag and no structural tags.
		/// Otherwise it copies the segment character by character with its change-tracking info.
		/// Each mq:ch tag is replaced by its val attribute text, carrying the tag's formatting
		/// flags. Other inline tags and ordinary characters are kept, structural-tag markers are
		/// dropped, and any other marker throws.
		/// </summary>
		private static Segment revertSomeSpecialTags(Segment segment)
		{
			bool hasNoChRentaZoTag = true;
			foreach (InlineTag inlineTag in segment.ITags)
			{
				if (inlineTag.Name == "mq:ch")
				{
					hasNoChRentaZoTag = false;
				}
			}
			if (hasNoChRentaZoTag && segment.NumberOfStructuralTags == 0)
			{
				return segment;
			}

			var segmentBuilder = new SegmentBuilder();
			for (CharIndex i = CharIndex.Zero; i.Value < segment.Length; ++i)
			{
				FormattedChar fchar = segment.Text[i];
				SegmentBuilder.ChangeTrackInfo changeTrackInfo = segment.GetChangeTrackInfoAtPosition(i);
				if (fchar.IsInlineTag)
				{
					InlineTag tag = segment.GetInlineTagAtPos(i);
					if (tag.Name == "mq:ch")
					{
						segmentBuilder.AppendString(tag.GetAttr("val").ValueString, fchar.IsFmtBold, fchar.IsFmtItalic, fchar.IsFmtUnderline, fchar.IsFmtSuper, fchar.IsFmtSub, changeTrackInfo);
					}
					else
					{
						segmentBuilder.AppendInlineTag(tag, fchar.Flags, changeTrackInfo);
					}
				}
				else if (!fchar.IsMarker)
				{
					segmentBuilder.AppendChar(fchar.CharValue, fchar.Flags, changeTrackInfo);
				}
				else if (!fchar.IsStructuralTag)
				{
					throw new ApplicationException("Unexpected type.");
				}
			}
			return segmentBuilder.ToSegment();
		}

		/// <summary>
		/// Runs on the GUI context and then under the lock. For each requested id and target
		/// language with a recorded relationship, a descriptor is added when the requesting tool's
		/// regex matches the id; RequiresWebPreviewBaseUrl is not checked here. An empty language
		/// list means every distinct target language of the open documents, so documents in de and
		/// fr give both. The update is queued even when no descriptor was found.
		/// </summary>
		void IPreviewToolManagerForOperationExecuter.EnqueueContentUpdateRequest(Guid previewToolId, Dictionary<string, string[]> previewPartIdsWithTargetLangs)
		{
			guiContext.SyncInvoke(new Action(() =>
			{
				lock (syncRoot)
				{
					RegisteredPreviewToolSettings previewToolSetting;
					if (previewToolSettings.TryGetPreviewToolSettings(previewToolId, out previewToolSetting) && previewToolSetting.Enabled)
					{
						Dictionary<GlobalPreviewPartId, PreviewPartDescriptor> previewPartDescriptors = new Dictionary<GlobalPreviewPartId, PreviewPartDescriptor>();

						foreach (KeyValuePair<string, string[]> previewPartIdWithTargetLang in previewPartIdsWithTargetLangs)
						{
							string[] targetLangsToBeUsed = previewPartIdWithTargetLang.Value;
							if (targetLangsToBeUsed.Length == 0)
							{
								// All loaded target languages should be used.
								targetLangsToBeUsed = previewDataSources.Select(s => s.Value.TargetLangCode).Distinct().ToArray();
							}

							foreach (string targetLangToBeUsed in targetLangsToBeUsed)
							{
								GlobalPreviewPartId globalPreviewPartId = new GlobalPreviewPartId(previewPartIdWithTargetLang.Key, targetLangToBeUsed);
								PreviewPartRelationships relationships;
								if (previewPartRelationships.TryGetValue(globalPreviewPartId, out relationships))
								{
									PreviewPartDescriptor previewPart = getPreviewPart(relationships.DocumentGuid, relationships.SegPartIds, relationships.SourceDocument, globalPreviewPartId);
									if (getMatchingPreviewToolIds(globalPreviewPartId.PreviewPartId, new Dictionary<Guid, RegisteredPreviewToolSettings> { { previewToolId, previewToolSetting } }, rowHasWebPreviewBaseUrlProperty: true).Any())
									{
										previewPartDescriptors.Add(globalPreviewPartId, previewPart);
									}
								}
							}
						}

						addPreviewToolOperation(previewToolId,
							new UpdateContentInPreviewTool(previewToolId, previewPartDescriptors, previewToolSettings));
					}
				}
			}));
		}

		/// <summary>
		/// Moves the editor's active row to match a highlight reported by a tool, then informs the
		/// other matching tools. It does nothing unless the tool is registered, enabled and accepts
		/// focus change events. The part must resolve to exactly one relationship: by id and target
		/// language when the language is given, otherwise by trying every loaded target language
		/// and giving up on zero or several matches.
		/// </summary>
		void IPreviewToolManagerForOperationExecuter.ChangeHighlightInRentaZo(Guid previewToolId, PreviewToolChangeHighlightRequest changeHighlightRequest)
		{
			guiContext.SyncInvoke(new Action(() =>
			{
				lock (syncRoot)
				{
					RegisteredPreviewToolSettings previewToolSetting;
					if (!previewToolSettings.TryGetPreviewToolSettings(previewToolId, out previewToolSetting) ||
						!previewToolSetting.Enabled || !previewToolSetting.AcceptFocusChangeEvents)
					{
						return;
					}

					PreviewPartRelationships previewPartRelationship = null;
					if (!string.IsNullOrEmpty(changeHighlightRequest.TargetLangCode))
					{
						// Preview part ID and target language code are specified.
						if (!previewPartRelationships.TryGetValue(
							new GlobalPreviewPartId(changeHighlightRequest.PreviewPartId, changeHighlightRequest.TargetLangCode),
							out previewPartRelationship))
						{
							// There is no match.
							return;
						}
					}
					else
					{
						// Only preview part ID is specified.
						// Iterating over all loaded target languages to find a match.
						foreach (string targetLangCode in previewDataSources.Select(s => s.Value.TargetLangCode).Distinct())
						{
							PreviewPartRelationships ppr;
							if (previewPartRelationships.TryGetValue(new GlobalPreviewPartId(changeHighlightRequest.PreviewPartId, targetLangCode), out ppr))
							{
								if (previewPartRelationship != null)
								{
									// There are multiple matches with only preview part ID specified, therefore nothing to do here.
									return;
								}

								previewPartRelationship = ppr;
							}
						}

						if (previewPartRelationship == null)
						{
							return;
						}
					}

					// A given source language must equal the owning document's: "en" for an "en"
					// document passes, while "de" ends the request.
					if (!string.IsNullOrEmpty(changeHighlightRequest.SourceLangCode) && changeHighlightRequest.SourceLangCode != previewDataSources[previewPartRelationship.DocumentGuid].SourceLangCode)
					{
						// Source language codes must match when specified.
						return;
					}

					// Trying to find active row index.
					int? activeRowIndex = null;
					if (changeHighlightRequest.SourceContent == null && changeHighlightRequest.TargetContent == null)
					{
						// If no source or target content is specified, taking the first row to be active.
						activeRowIndex = previewDataSources[previewPartRelationship.DocumentGuid].GetSegmentIndexesForStructuralLabel(previewPartRelationship.SourceDocument.DocumentGuid, previewPartRelationship.SegPartIds).First();
					}
					else
					{
						// Trying to find active row index by looking for a row equal to the specified source or target content.
						Tuple<Dictionary<int, List<SegmentPartForPreview>>, Dictionary<int, List<SegmentPartForPreview>>> segmentPartDescriptors =
							previewDataSources[previewPartRelationship.DocumentGuid].GetSegmentPartsForStructuralLabels(previewPartRelationship.SourceDocument.DocumentGuid,
								previewPartRelationship.SegPartIds);
						Dictionary<int, List<SegmentPartForPreview>> sourceSegmentParts = segmentPartDescriptors.Item1;
						Dictionary<int, List<SegmentPartForPreview>> targetSegmentParts = segmentPartDescriptors.Item2;

						// Target content is tried first, and source content only if no row was
						// found. With a focused range, the selected substring is stripped of tags
						// and compared, trimmed, with each row rendered alone at minimal
						// complexity; the first equal row wins. Without a range, the whole text is
						// compared with all rows rendered together, and a match picks the first
						// row key.
						if (changeHighlightRequest.TargetContent != null)
						{
							if (changeHighlightRequest.TargetFocusedRange != null)
							{
								// StartIndex and Length must lie within TargetContent, or
								// String.Substring throws ArgumentOutOfRangeException.
								string trTargetContent = getContentWithoutFormattingTags(changeHighlightRequest.TargetContent.Substring(changeHighlightRequest.TargetFocusedRange.StartIndex, changeHighlightRequest.TargetFocusedRange.Length));
								foreach (KeyValuePair<int, List<SegmentPartForPreview>> targetSegmentPart in targetSegmentParts)
								{
									PreviewContent content = getReplacementForRows(new Dictionary<int, List<SegmentPartForPreview>>(){
										{ targetSegmentPart.Key, targetSegmentPart.Value }
									}, activeRowIndex: null).GetContent(ContentComplexityLevel.Minimal);
									if (content.Content.Trim() == trTargetContent.Trim())
									{
										activeRowIndex = targetSegmentPart.Key;
										break;
									}
								}
							}
							else
							{
								PreviewContent tr = getReplacementForRows(targetSegmentParts, activeRowIndex: null).GetContent(ContentComplexityLevel.Minimal);
								if (tr.Content.Trim() == getContentWithoutFormattingTags(changeHighlightRequest.TargetContent).Trim())
								{
									activeRowIndex = targetSegmentParts.First().Key;
								}
							}
						}

						if (!activeRowIndex.HasValue && changeHighlightRequest.SourceContent != null)
						{
							if (changeHighlightRequest.SourceFocusedRange != null)
							{
								string trSourceContent = getContentWithoutFormattingTags(changeHighlightRequest.SourceContent.Substring(changeHighlightRequest.SourceFocusedRange.StartIndex, changeHighlightRequest.SourceFocusedRange.Length));
								foreach (KeyValuePair<int, List<SegmentPartForPreview>> sourceSegmentPart in sourceSegmentParts)
								{
									PreviewContent content = getReplacementForRows(new Dictionary<int, List<SegmentPartForPreview>>(){
										{ sourceSegmentPart.Key, sourceSegmentPart.Value }
									}, activeRowIndex: null).GetContent(ContentComplexityLevel.Minimal);
									if (content.Content.Trim() == trSourceContent.Trim())
									{
										activeRowIndex = sourceSegmentPart.Key;
										break;
									}
								}
							}
							else
							{
								PreviewContent src = getReplacementForRows(sourceSegmentParts, activeRowIndex: null).GetContent(ContentComplexityLevel.Minimal);
								if (src.Content.Trim() == getContentWithoutFormattingTags(changeHighlightRequest.SourceContent).Trim())
								{
									activeRowIndex = sourceSegmentParts.First().Key;
								}
							}
						}
					}

					// Changing the active row.
					if (activeRowIndex.HasValue && guiContext.SetPreviewRowActive(previewPartRelationship.DocumentGuid,
						activeRowIndex.Value))
					{
						// Informing the other preview tools about the highlight change.
						Dictionary<Guid, RegisteredPreviewToolSettings> enabledPreviewToolSettings = getEnabledPreviewToolSettings();
						// Other tools are informed only when the editor accepted the row change.
						// The requester is left out so it is not told about its own highlight, and
						// the URL requirement is switched off by passing true.
						Guid[] matchingPreviewToolIds = getMatchingPreviewToolIds(
							changeHighlightRequest.PreviewPartId,
							enabledPreviewToolSettings.Where(t => t.Key != previewToolId).ToDictionary(t => t.Key, t => t.Value),
							rowHasWebPreviewBaseUrlProperty: true);
						if (matchingPreviewToolIds.Any())
						{
							// There is at least one connected preview tool that need to be informed about this occasion.
							PreviewPartDescriptor focusedPreviewPart = getPreviewPart(previewPartRelationship.DocumentGuid,
								previewPartRelationship.SegPartIds, previewPartRelationship.SourceDocument,
								new GlobalPreviewPartId(changeHighlightRequest.PreviewPartId, previewDataSources[previewPartRelationship.DocumentGuid].TargetLangCode), activeRowIndex);

							// One descriptor, focused on the new active row and keyed with the
							// owning document's target language, is shared by all the tools
							// informed.
							foreach (Guid matchingPreviewToolId in matchingPreviewToolIds)
							{
								addPreviewToolOperation(matchingPreviewToolId,
									new ChangeHighlightInPreviewTool(matchingPreviewToolId, new[] { focusedPreviewPart }, previewToolSettings));
							}
						}
					}
				}
			}));
		}

		/// <summary>
		/// Sends the requesting tool the distinct preview part ids of all open documents that its
		/// regex matches, sorted with the default string comparer. An id present in several target
		/// languages is listed once. Like the other executer callbacks, it runs on the GUI context
		/// under the lock.
		/// </summary>
		void IPreviewToolManagerForOperationExecuter.EnqueuePreviewPartIdUpdateRequest(Guid previewToolId)
		{
			guiContext.SyncInvoke(new Action(() =>
			{
				lock (syncRoot)
				{
					RegisteredPreviewToolSettings previewToolSetting;
					if (previewToolSettings.TryGetPreviewToolSettings(previewToolId, out previewToolSetting) && previewToolSetting.Enabled)
					{
						List<string> previewPartIds = new List<string>();
						Regex previewPartIdRegex = new Regex(previewToolSetting.PreviewPartIdRegex);
						foreach (string previewPartId in previewPartRelationships.Keys.Select(i => i.PreviewPartId).Distinct().OrderBy(i => i))
						{
							if (previewPartIdRegex.IsMatch(previewPartId))
							{
								previewPartIds.Add(previewPartId);
							}
						}

						addPreviewToolOperation(previewToolId, new UpdatePreviewPartIdsInPreviewTool(previewToolId, previewPartIds.ToArray()));
					}
				}
			}));
		}

		/// <summary>
		/// A connected context takes precedence; otherwise the operation waits in the auto-startup
		/// queue, which connectPreviewTool hands over on connection. For a tool in neither
		/// dictionary, the operation is dropped.
		/// </summary>
		private void addPreviewToolOperation(Guid previewToolId, PreviewToolOperationBase previewToolOperation)
		{
			if (connectedPreviewTools.ContainsKey(previewToolId))
			{
				connectedPreviewTools[previewToolId].AddOperation(previewToolOperation);
			}
			else if (autoStartupContexts.ContainsKey(previewToolId))
			{
				autoStartupContexts[previewToolId].OperationQueue.Enqueue(previewToolOperation);
			}
		}

		/// <summary>
		/// Counts a tool twice when it is both connected and auto-started; the only caller compares
		/// the sum with zero.
		/// </summary>
		private int numberOfConnectedAndAutoStatrPreviewTools()
		{
			return connectedPreviewTools.Count + autoStartupContexts.Count;
		}

		/// <summary>
		/// The launched tool has closed, so its contexts are removed with forceStop true.
		/// </summary>
		private void onAutoStartedPreviewToolClosed(object sender, EventArgs e)
		{
			cleanUpPreviewToolAndAutoStartupContexts((sender as PreviewToolAutoStartupContext).PreviewToolId, forceStop: true);
		}

		/// <summary>
		/// Detaches each handler before disposing its context, so the disposed context no longer
		/// calls back into the manager, then removes the entry. Both steps are conditional, so an
		/// unknown id or a second call for the same id changes nothing.
		/// </summary>
		private void cleanUpPreviewToolAndAutoStartupContexts(Guid previewToolId, bool forceStop)
		{
			lock (syncRoot)
			{
				PreviewToolContext previewToolContext;
				if (connectedPreviewTools.TryGetValue(previewToolId, out previewToolContext))
				{
					previewToolContext.PreviewToolBecameUnavailable -= onPreviewToolBecameUnavailable;
					previewToolContext.Dispose();
					connectedPreviewTools.Remove(previewToolId);
				}

				PreviewToolAutoStartupContext autoStartupContext;
				if (autoStartupContexts.TryGetValue(previewToolId, out autoStartupContext))
				{
					autoStartupContext.PreviewToolClosed -= onAutoStartedPreviewToolClosed;
					autoStartupContext.Dispose(forceStop);
					autoStartupContexts.Remove(previewToolId);
				}
			}
		}

		/// <summary>
		/// Resolved from the container on every access; GetService returns null when no logger is
		/// registered, which is why callers use the null-conditional operator.
		/// </summary>
		public static IRentazoTelemetryLogger TelemetryLogger => MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

		#region IPreviewToolManagerForWrappers

		/// <summary>
		/// Handles a tool's registration request and returns false at once when preview tools are
		/// disabled globally. The rest runs on the GUI context because it may show dialogs.
		/// connectionAllowed is written inside that delegate and read after SyncInvoke returns, so
		/// the result depends on the delegate having run by then.
		/// </summary>
		bool IPreviewToolManagerForWrappers.Register(PreviewToolRegistrationRequest registrationRequest, ProtocolWrapperTypes protocolWrapperType)
		{
			if (!previewToolSettings.PreviewToolsEnabled)
			{
				return false;
			}

			bool connectionAllowed = false;
			guiContext.SyncInvoke(new Action(() =>
			{
				lock (syncRoot)
				{
					if (connectedPreviewTools.ContainsKey(registrationRequest.PreviewToolId))
					{
						throw new PreviewToolAlreadyConnectedException();
					}

					RegisteredPreviewToolSettings previewToolSetting;
					if (previewToolSettings.TryGetPreviewToolSettings(registrationRequest.PreviewToolId, out previewToolSetting))
					{
						// A known tool is accepted without a dialog when its stored startup
						// command equals the requested one by ordinal comparison, with null
						// counting as empty. For example, both null, or both "tool.exe --preview",
						// pass.
						bool confirmed = string.Equals(previewToolSetting.AutoStartupCommand ?? string.Empty,
							registrationRequest.AutoStartupCommand ?? string.Empty, StringComparison.Ordinal);
						bool autoStartup = previewToolSetting.AutoStartup;
						bool acceptFocusChangeEvents = previewToolSetting.AcceptFocusChangeEvents;
						if (!confirmed)
						{
							// The startup command differs from the stored one, so the user has to confirm the registration again.
							using (RegistrationRequestReceivedForm registrationRequestReceivedForm = new RegistrationRequestReceivedForm(registrationRequest))
							{
								IParentForm mainForm = guiContext.GetApplicationMainForm();
								mainForm.Activate();
								if (registrationRequestReceivedForm.ShowDialog(mainForm) == DialogResult.OK)
								{
									confirmed = true;
									autoStartup = registrationRequestReceivedForm.AutoStartup;
									acceptFocusChangeEvents = registrationRequestReceivedForm.AcceptFocusChangeEvents;
								}
							}
						}

						if (confirmed)
						{
							// Stores the tool's new details from the request but keeps its stored
							// Enabled value. The connection is allowed only if the tool was
							// enabled, so a disabled tool's registration updates its settings
							// without connecting it.
							previewToolSettings.UpdatePreviewToolSettings(new RegisteredPreviewToolSettings(registrationRequest.PreviewToolId,
								registrationRequest.PreviewToolName, registrationRequest.PreviewToolDescription, registrationRequest.AutoStartupCommand,
								registrationRequest.PreviewPartIdRegex, registrationRequest.RequiresWebPreviewBaseUrl,
								registrationRequest.ContentComplexity, registrationRequest.RequiredProperties,
								previewToolSetting.Enabled, autoStartup, acceptFocusChangeEvents));
							connectionAllowed = previewToolSetting.Enabled;
						}
					}
					else
					{
						using (RegistrationRequestReceivedForm registrationRequestReceivedForm = new RegistrationRequestReceivedForm(registrationRequest))
						{
							IParentForm mainForm = guiContext.GetApplicationMainForm();
							mainForm.Activate();
							if (registrationRequestReceivedForm.ShowDialog(mainForm) == DialogResult.OK)
							{
								// The warning appears only when no tool is registered yet, before
								// the first registration is saved below.
								if (!previewToolSettings.GetPreviewTools().Any())
								{
									string NoOtherApplicationRTFsShownBalloonText = RentaZoResourceManager.Instance.GetString("PreviewToolManager.FirstPreviewRegistration.Warning.Message");
									string NoOtherApplicationRTFsShownBalloonTitle = RentaZoResourceManager.Instance.GetString("PreviewToolManager.FirstPreviewRegistration.Warning.Title");
									MessageBox.Show(NoOtherApplicationRTFsShownBalloonText, NoOtherApplicationRTFsShownBalloonTitle, MessageBoxButtons.OK,
										MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
								}

								// A newly approved tool is stored as enabled, with the auto-start
								// and focus-change choices made in the dialog.
								previewToolSetting = new RegisteredPreviewToolSettings(registrationRequest.PreviewToolId,
									registrationRequest.PreviewToolName, registrationRequest.PreviewToolDescription, registrationRequest.AutoStartupCommand,
									registrationRequest.PreviewPartIdRegex, registrationRequest.RequiresWebPreviewBaseUrl,
									registrationRequest.ContentComplexity, registrationRequest.RequiredProperties,
									true, registrationRequestReceivedForm.AutoStartup, registrationRequestReceivedForm.AcceptFocusChangeEvents);
								this.previewToolSettings.RegisterPreviewTool(previewToolSetting);

								// Unlike the document-open event, this event sends the tool id
								// hashed.
								TelemetryLogger?.TrackEvent(new PreviewToolAddToolEvent()
								{
									PreviewToolId = HashHelper.ComputeHash(registrationRequest.PreviewToolId, false),
									PreviewToolName = registrationRequest.PreviewToolName
								});

								connectionAllowed = true;
							}
						}
					}

					if (connectionAllowed)
					{
						connectPreviewTool(registrationRequest.PreviewToolId, newRegistration: true, previewPartIdRegex: previewToolSetting.PreviewPartIdRegex, protocolWrapperType: protocolWrapperType);
					}
				}
			}));

			return connectionAllowed;
		}

		/// <summary>
		/// Reconnects an already registered, enabled tool without a dialog. Settings are read
		/// before the lock is taken. The connected check and the connection happen under the lock,
		/// so of two concurrent Connect calls for one id, the second throws instead of adding a
		/// duplicate.
		/// </summary>
		bool IPreviewToolManagerForWrappers.Connect(Guid previewToolId, ProtocolWrapperTypes protocolWrapperType)
		{
			if (!previewToolSettings.PreviewToolsEnabled)
			{
				return false;
			}

			RegisteredPreviewToolSettings previewToolSetting;
			if (previewToolSettings.TryGetPreviewToolSettings(previewToolId, out previewToolSetting) && previewToolSetting.Enabled)
			{
				lock (syncRoot)
				{
					if (connectedPreviewTools.ContainsKey(previewToolId))
					{
						throw new PreviewToolAlreadyConnectedException();
					}

					connectPreviewTool(previewToolId, newRegistration: false, previewPartIdRegex: previewToolSetting.PreviewPartIdRegex, protocolWrapperType: protocolWrapperType);
					return true;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// This and the three request methods below check that preview tools are enabled and that
		/// the tool is registered and enabled, throwing PreviewToolNotRegisteredOrDisabledException
		/// otherwise, and then only queue an operation on the shared executer.
		/// </summary>
		void IPreviewToolManagerForWrappers.ChangeRuntimeSettings(Guid previewToolId, PreviewToolChangeRuntimeSettingsRequest changeRuntimeSettingsRequest)
		{
			RegisteredPreviewToolSettings previewToolSetting;
			if (!previewToolSettings.PreviewToolsEnabled || !previewToolSettings.TryGetPreviewToolSettings(previewToolId, out previewToolSetting) || !previewToolSetting.Enabled)
			{
				throw new PreviewToolNotRegisteredOrDisabledException();
			}

			operationExecuter.AddOperation(new ChangeRuntimeSettings(previewToolId, changeRuntimeSettingsRequest, previewToolSettings));
		}

		void IPreviewToolManagerForWrappers.RequestContentUpdate(Guid previewToolId, string[] previewPartIds, string[] targetLangCodes)
		{
			RegisteredPreviewToolSettings previewToolSetting;
			if (!previewToolSettings.PreviewToolsEnabled || !previewToolSettings.TryGetPreviewToolSettings(previewToolId, out previewToolSetting) || !previewToolSetting.Enabled)
			{
				throw new PreviewToolNotRegisteredOrDisabledException();
			}

			// A null language list becomes an empty array, which EnqueueContentUpdateRequest
			// expands to every loaded target language.
			operationExecuter.AddOperation(new RequestContentUpdateFromRentaZo(previewToolId, previewPartIds, targetLangCodes ?? new string[0]));
		}

		void IPreviewToolManagerForWrappers.ChangeHighlightInRentaZo(Guid previewToolId, PreviewToolChangeHighlightRequest changeHighlightRequest)
		{
			RegisteredPreviewToolSettings previewToolSetting;
			if (!previewToolSettings.PreviewToolsEnabled || !previewToolSettings.TryGetPreviewToolSettings(previewToolId, out previewToolSetting) || !previewToolSetting.Enabled)
			{
				throw new PreviewToolNotRegisteredOrDisabledException();
			}

			operationExecuter.AddOperation(new ChangeHighlightInRentaZo(previewToolId, changeHighlightRequest));
		}

		void IPreviewToolManagerForWrappers.RequestPreviewPartIdUpdate(Guid previewToolId)
		{
			RegisteredPreviewToolSettings previewToolSetting;
			if (!previewToolSettings.PreviewToolsEnabled || !previewToolSettings.TryGetPreviewToolSettings(previewToolId, out previewToolSetting) || !previewToolSetting.Enabled)
			{
				throw new PreviewToolNotRegisteredOrDisabledException();
			}

			operationExecuter.AddOperation(new RequestPreviewPartIdUpdateFromRentaZo(previewToolId));
		}

		/// <summary>
		/// Uses the same cleanup as an unavailable connection, so a tool's own disconnect does not
		/// force an auto-started tool to stop.
		/// </summary>
		void IPreviewToolManagerForWrappers.Disconnect(Guid previewToolId)
		{
			cleanUpPreviewToolAndAutoStartupContexts(previewToolId, forceStop: false);
		}

		#endregion
	}
}
