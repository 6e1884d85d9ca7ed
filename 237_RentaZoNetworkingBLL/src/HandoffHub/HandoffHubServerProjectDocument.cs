/*
 * Adapts a server project's detailed info to ICreateHandoffDocumentProvider, with no
 * DocumentControl behind it. The constructor does all the work once. It loads the stored handoff
 * info from HandoffData.bin in the project directory, or starts a new one. It converts each server
 * translation document into a project translation document record, sorts the project's resources
 * into one dictionary per resource type keyed by object id, and keeps the TM and termbase project
 * infos the project references. The getters answer from this snapshot, and only AutoSave writes
 * anything back, to the same HandoffData.bin. View members report no views and no included
 * documents.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Translation;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.BLL.TranslationMemory;
using RentaZo.Networking.BLL.Termbase;
using RentaZo.Networking.Common.ServerProject;
// The older document model's names, pointed at the current project document collections and record (as 120's ICreateHandoffDocumentProvider does).
using TranslationInfoCollection = RentaZo.Project.ProjectTranslationDocumentInfoCollection;
using ViewInfoCollection = RentaZo.Project.ProjectTranslationDocumentInfoCollection;
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;

namespace RentaZo.Networking.BLL.HandoffHub
{
	public class HandoffHubServerProjectDocument : ICreateHandoffDocumentProvider
	{
		/// <summary>
		/// Loaded from or saved to HandoffData.bin; after construction it is never null and always
		/// holds a last handoff check report.
		/// </summary>
		private HandoffInfo handoffInfo;

		/// <summary>
		/// One record per server translation document, in the order spdi lists them.
		/// </summary>
		private TranslationInfoCollection translationInfos;
		/// <summary>
		/// Each dictionary maps an object id to that object's resources of one type, in
		/// spdi.Resources order; a key exists only once it has at least one resource.
		/// </summary>
		private Dictionary<string, List<ResourceRef>> segmentationRuleResources;
		private Dictionary<string, List<ResourceRef>> veldeViklationRuleResources;
		private Dictionary<string, List<ResourceRef>> nonTranslatableRuleResources;
		private Dictionary<string, List<ResourceRef>> exportPathRuleResources;
		private Dictionary<string, List<ResourceRef>> qaConfigResources;
		private Dictionary<string, List<ResourceRef>> tmSettingsResources;

		/// <summary>
		/// Only the TM and termbase project infos that the project lists, built once in the
		/// constructor.
		/// </summary>
		private TMProjectInfoCollection tmProjectInfos;
		private TBProjectInfoCollection tbProjectInfos;

		/// <summary>
		/// The object passed to the constructor, from which every name, path and id getter reads.
		/// </summary>
		private ServerProjectDetailedInfo spdi;

		public HandoffHubServerProjectDocument(ServerProjectDetailedInfo spdi)
		{
			// Must come first: ProjectDirectory, used on the next line, reads the project name
			// from spdi.
			this.spdi = spdi;

			string handoffInfoFilePath = Path.Combine(ProjectDirectory, "HandoffData.bin");
			if(File.Exists(handoffInfoFilePath))
			{
				handoffInfo = (HandoffInfo) SerializationHelper.DeserializeBinary(typeof(HandoffInfo), handoffInfoFilePath);
			}
			else
			{
				handoffInfo = new HandoffInfo();
			}
			// A stored file without a check report, and likewise a new HandoffInfo, gets an empty
			// HandoffChecksReport, so LastHandoffCheck is never null afterwards.
			if(handoffInfo.LastHandoffCheck == null)
			{
				handoffInfo.StoreNewHandoffCheckReport(new HandoffChecksReport());
			}

			//TranslationInfo
			translationInfos = new TranslationInfoCollection();
			TranslationDocInfo tdi;
			foreach(ServerProjectTranslationDocInfo sptdi in spdi.ServerProjectTranslationDocs)
			{
				// Each nullable status becomes 0 when missing, otherwise its int value cast to
				// DocHandoffDeliveryStatus; for example, a document with no reviewer-2 status gets
				// status 0 for that role. The language pair combines the project's source language
				// with the document's own target language.
				tdi = new TranslationDocInfo(sptdi.Name, new LanguagePair(spdi.ServerProjectInfo.SourceLangCode, sptdi.TargetLangCode), sptdi.TranslatorName, (DocHandoffDeliveryStatus) (sptdi.TranslatorHoStatus == null ? 0 : (int) sptdi.TranslatorHoStatus), sptdi.Reviewer1Name, (DocHandoffDeliveryStatus) (sptdi.Reviewer1HoStatus == null ? 0 : (int) sptdi.Reviewer1HoStatus), sptdi.Reviewer2Name, (DocHandoffDeliveryStatus) (sptdi.Reviewer2HoStatus == null ? 0 : (int) sptdi.Reviewer2HoStatus));
				// DocumentGuid is not a constructor argument, so it is set separately to tie the
				// record to its server document.
				tdi.DocumentGuid = sptdi.DocumentGuid;
				translationInfos.Add(tdi);
			}

			//Resources consolidation. We filter out resources by their type.
			segmentationRuleResources = new Dictionary<string, List<ResourceRef>>();
			veldeViklationRuleResources = new Dictionary<string, List<ResourceRef>>();
			nonTranslatableRuleResources = new Dictionary<string, List<ResourceRef>>();
			exportPathRuleResources = new Dictionary<string, List<ResourceRef>>();
			qaConfigResources = new Dictionary<string, List<ResourceRef>>();
			tmSettingsResources = new Dictionary<string, List<ResourceRef>>();

			ResourceInfo ri;
			foreach(ServerProjectResourceInfo sPRef in spdi.Resources)
			{
				// Types outside the six cases are skipped without error, whereas the lookup
				// methods below throw for them. In each case, the first resource for an object id
				// creates its list and later ones are appended, so a resource listed twice for the
				// same object appears twice.
				switch(sPRef.ResourceTypeName)
				{
						case "SegRules":
							// The type name passed to GetResourceInfo is the same string as the
							// case label.
							ri = ResourceManager.Instance.GetResourceInfo("SegRules", sPRef.ResourceGuid, false);
							if(segmentationRuleResources.ContainsKey(sPRef.ObjectId))
							{
								segmentationRuleResources[sPRef.ObjectId].Add(new ResourceRef(ri));
							}
							else
							{
								segmentationRuleResources[sPRef.ObjectId] = new List<ResourceRef>(new ResourceRef[] { new ResourceRef(ri) });
							}
							break;
						case "VeldeVik":
							ri = ResourceManager.Instance.GetResourceInfo("VeldeVik", sPRef.ResourceGuid, false);
							if(veldeViklationRuleResources.ContainsKey(sPRef.ObjectId))
							{
								veldeViklationRuleResources[sPRef.ObjectId].Add(new ResourceRef(ri));
							}
							else
							{
								veldeViklationRuleResources[sPRef.ObjectId] = new List<ResourceRef>(new ResourceRef[] { new ResourceRef(ri) });
							}
							break;
						case "NonTrans":
							ri = ResourceManager.Instance.GetResourceInfo("NonTrans", sPRef.ResourceGuid, false);
							if(nonTranslatableRuleResources.ContainsKey(sPRef.ObjectId))
							{
								nonTranslatableRuleResources[sPRef.ObjectId].Add(new ResourceRef(ri));
							}
							else
							{
								nonTranslatableRuleResources[sPRef.ObjectId] = new List<ResourceRef>(new ResourceRef[] { new ResourceRef(ri) });
							}
							break;
						case "PathRules":
							ri = ResourceManager.Instance.GetResourceInfo("PathRules", sPRef.ResourceGuid, false);
							if(exportPathRuleResources.ContainsKey(sPRef.ObjectId))
							{
								exportPathRuleResources[sPRef.ObjectId].Add(new ResourceRef(ri));
							}
							else
							{
								exportPathRuleResources[sPRef.ObjectId] = new List<ResourceRef>(new ResourceRef[] { new ResourceRef(ri) });
							}
							break;
						case "QASettings":
							ri = ResourceManager.Instance.GetResourceInfo("QASettings", sPRef.ResourceGuid, false);
							if(qaConfigResources.ContainsKey(sPRef.ObjectId))
							{
								qaConfigResources[sPRef.ObjectId].Add(new ResourceRef(ri));
							}
							else
							{
								qaConfigResources[sPRef.ObjectId] = new List<ResourceRef>(new ResourceRef[] { new ResourceRef(ri) });
							}
							break;
						case "TMSettings":
							ri = ResourceManager.Instance.GetResourceInfo("TMSettings", sPRef.ResourceGuid, false);
							if(tmSettingsResources.ContainsKey(sPRef.ObjectId))
							{
								tmSettingsResources[sPRef.ObjectId].Add(new ResourceRef(ri));
							}
							else
							{
								tmSettingsResources[sPRef.ObjectId] = new List<ResourceRef>(new ResourceRef[] { new ResourceRef(ri) });
							}
							break;
				}
			}

			tmProjectInfos = new TMProjectInfoCollection();
			foreach(TMProjectInfo tmProjectInfo in ServerTranslationMemoryManager.Instance.GetProjectInfos())
			{
				// Every TM the server TM manager returns is checked against the project's list,
				// and it is kept only when its guid matches exactly one entry in spdi.TMs.
				if(spdi.TMs.Where(tmInfo => tmInfo.Guid.Equals(tmProjectInfo.Guid)).Count() == 1)
					tmProjectInfos.Add(tmProjectInfo);
			}

			tbProjectInfos = new TBProjectInfoCollection();
			foreach(TBProjectInfo tbProjectInfo in ServerTermbaseManager.Instance.GetProjectInfos())
			{
				// Same rule for termbases, against spdi.TBs.
				if(spdi.TBs.Where(tbInfo => tbInfo.Guid.Equals(tbProjectInfo.Guid)).Count() == 1)
					tbProjectInfos.Add(tbProjectInfo);
			}

		}

		#region ICreateHandoffDocumentProvider Members

		/// <summary>
		/// There is no UI document control for a server project, so callers always get null.
		/// </summary>
		public DocumentControl DocumentControl
		{
			get { return null; }
		}

		public HandoffInfo HandoffInfo
		{
			get
			{
				return handoffInfo;
			}
		}

		public TranslationInfoCollection TranslationInfos
		{
			get
			{
				return translationInfos;
			}
		}

		/// <summary>
		/// A new empty collection on every call, so anything added to it is not kept.
		/// </summary>
		public ViewInfoCollection ViewInfos
		{
			get
			{
				return new ViewInfoCollection();
			}
		}

		/// <summary>
		/// Combined from the configured project data path and the project name; the constructor and
		/// AutoSave both use HandoffData.bin in this folder.
		/// </summary>
		public string ProjectDirectory
		{
			get { return Path.Combine(ServerConfig.Instance.ProjectDataPath, spdi.ServerProjectInfo.Name); }
		}

		/// <summary>
		/// Overwrites HandoffData.bin with the current handoff info, which the next
		/// HandoffHubServerProjectDocument for the same project loads in its constructor.
		/// </summary>
		public void AutoSave()
		{
			//Store handoff data
			string handoffInfoFilePath = Path.Combine(ProjectDirectory, "HandoffData.bin");
			SerializationHelper.SerializeBinary(handoffInfo, handoffInfoFilePath);

		}

		#region Resource related

		/// <summary>
		/// Looks up only resources stored under the object id "reg"; if the project has none under
		/// that id, the result is null.
		/// </summary>
		public List<ResourceRef> GetResources(string resourceType)
		{
			return GetResources(resourceType, "reg");
		}

		/// <summary>
		/// Returns the stored list itself, so a caller's changes to it alter what later calls see.
		/// An object id with no resources returns null, and an unknown type throws
		/// ApplicationException.
		/// </summary>
		public List<ResourceRef> GetResources(string resourceType, string objectId)
		{
			switch(resourceType)
			{
					case "SegRules":
						if(segmentationRuleResources.ContainsKey(objectId))
							return segmentationRuleResources[objectId];
						else
							return null;
					case "VeldeVik":
						if(veldeViklationRuleResources.ContainsKey(objectId))
							return veldeViklationRuleResources[objectId];
						else
							return null;
					case "NonTrans":
						if(nonTranslatableRuleResources.ContainsKey(objectId))
							return nonTranslatableRuleResources[objectId];
						else
							return null;
					case "PathRules":
						if(exportPathRuleResources.ContainsKey(objectId))
							return exportPathRuleResources[objectId];
						else
							return null;
					case "QASettings":
						if(qaConfigResources.ContainsKey(objectId))
							return qaConfigResources[objectId];
						else
							return null;
					case "TMSettings":
						if(tmSettingsResources.ContainsKey(objectId))
							return tmSettingsResources[objectId];
						else
							return null;
					default:
						throw new ApplicationException("unexpected switch case");
			}
		}

		/// <summary>
		/// Returns the first resource for that object id in spdi.Resources order, or null. The
		/// Count check also covers a list emptied through GetResources, since the constructor never
		/// leaves one empty.
		/// </summary>
		public ResourceRef GetSingleResource(string resourceType, string objectId)
		{
			switch(resourceType)
			{
					case "SegRules":
						if(segmentationRuleResources.ContainsKey(objectId) && segmentationRuleResources[objectId].Count > 0)
							return segmentationRuleResources[objectId][0];
						else
							return null;
					case "VeldeVik":
						if(veldeViklationRuleResources.ContainsKey(objectId) && veldeViklationRuleResources[objectId].Count > 0)
							return veldeViklationRuleResources[objectId][0];
						else
							return null;
					case "NonTrans":
						if(nonTranslatableRuleResources.ContainsKey(objectId) && nonTranslatableRuleResources[objectId].Count > 0)
							return nonTranslatableRuleResources[objectId][0];
						else
							return null;
					case "PathRules":
						if(exportPathRuleResources.ContainsKey(objectId) && exportPathRuleResources[objectId].Count > 0)
							return exportPathRuleResources[objectId][0];
						else
							return null;
					case "QASettings":
						if(qaConfigResources.ContainsKey(objectId) && qaConfigResources[objectId].Count > 0)
							return qaConfigResources[objectId][0];
						else
							return null;
					case "TMSettings":
						if(tmSettingsResources.ContainsKey(objectId) && tmSettingsResources[objectId].Count > 0)
							return tmSettingsResources[objectId][0];
						else
							return null;
					default:
						throw new ApplicationException("unexpected switch case");
			}
		}

		/// <summary>
		/// Counts under the object id "reg", like the one-argument GetResources.
		/// </summary>
		public int GetResourceCount(string resourceType)
		{
			return GetResourceCount(resourceType, "reg");
		}

		/// <summary>
		/// Returns 0 rather than null for an object id with no resources; an unknown type still
		/// throws.
		/// </summary>
		public int GetResourceCount(string resourceType, string objectId)
		{
			switch(resourceType)
			{
					case "SegRules":
						if(segmentationRuleResources.ContainsKey(objectId))
							return segmentationRuleResources[objectId].Count;
						else
							return 0;
					case "VeldeVik":
						if(veldeViklationRuleResources.ContainsKey(objectId))
							return veldeViklationRuleResources[objectId].Count;
						else
							return 0;
					case "NonTrans":
						if(nonTranslatableRuleResources.ContainsKey(objectId))
							return nonTranslatableRuleResources[objectId].Count;
						else
							return 0;
					case "PathRules":
						if(exportPathRuleResources.ContainsKey(objectId))
							return exportPathRuleResources[objectId].Count;
						else
							return 0;
					case "QASettings":
						if(qaConfigResources.ContainsKey(objectId))
							return qaConfigResources[objectId].Count;
						else
							return 0;
					case "TMSettings":
						if(tmSettingsResources.ContainsKey(objectId))
							return tmSettingsResources[objectId].Count;
						else
							return 0;
					default:
						throw new ApplicationException("unexpected switch case");
			}
		}

		/// <summary>
		/// Unlike GetResources, the result holds a Clone of each ResourceRef, in a new
		/// ResourceListForObject per object id, in the dictionary's enumeration order. A null
		/// objectIdsToCopy takes every object id of the type; otherwise only ids it contains are
		/// taken, so an empty list gives an empty result.
		/// </summary>
		public List<ResourceListForObject> GetResourcesAsResourceListForObject(string resourceType, IList<string> objectIdsToCopy)
		{
			List<ResourceListForObject> list = new List<ResourceListForObject>();
			ResourceListForObject rlfo;
			switch(resourceType)
			{
					case "SegRules":
						foreach(KeyValuePair<string, List<ResourceRef>> kvp in segmentationRuleResources)
						{
							if(objectIdsToCopy == null || objectIdsToCopy.Contains(kvp.Key))
							{
								rlfo = new ResourceListForObject();
								rlfo.ObjectId = kvp.Key;
								foreach(ResourceRef rr in kvp.Value)
								{
									rlfo.Resources.Add(rr.Clone());
								}
								list.Add(rlfo);
							}
						}
						break;
					case "VeldeVik":
						foreach(KeyValuePair<string, List<ResourceRef>> kvp in veldeViklationRuleResources)
						{
							if(objectIdsToCopy == null || objectIdsToCopy.Contains(kvp.Key))
							{
								rlfo = new ResourceListForObject();
								rlfo.ObjectId = kvp.Key;
								foreach(ResourceRef rr in kvp.Value)
								{
									rlfo.Resources.Add(rr.Clone());
								}
								list.Add(rlfo);
							}
						}
						break;
					case "NonTrans":
						foreach(KeyValuePair<string, List<ResourceRef>> kvp in nonTranslatableRuleResources)
						{
							if(objectIdsToCopy == null || objectIdsToCopy.Contains(kvp.Key))
							{
								rlfo = new ResourceListForObject();
								rlfo.ObjectId = kvp.Key;
								foreach(ResourceRef rr in kvp.Value)
								{
									rlfo.Resources.Add(rr.Clone());
								}
								list.Add(rlfo);
							}
						}
						break;
					case "PathRules":
						foreach(KeyValuePair<string, List<ResourceRef>> kvp in exportPathRuleResources)
						{
							if(objectIdsToCopy == null || objectIdsToCopy.Contains(kvp.Key))
							{
								rlfo = new ResourceListForObject();
								rlfo.ObjectId = kvp.Key;
								foreach(ResourceRef rr in kvp.Value)
								{
									rlfo.Resources.Add(rr.Clone());
								}
								list.Add(rlfo);
							}
						}
						break;
					case "QASettings":
						foreach(KeyValuePair<string, List<ResourceRef>> kvp in qaConfigResources)
						{
							if(objectIdsToCopy == null || objectIdsToCopy.Contains(kvp.Key))
							{
								rlfo = new ResourceListForObject();
								rlfo.ObjectId = kvp.Key;
								foreach(ResourceRef rr in kvp.Value)
								{
									rlfo.Resources.Add(rr.Clone());
								}
								list.Add(rlfo);
							}
						}
						break;
					case "TMSettings":
						foreach(KeyValuePair<string, List<ResourceRef>> kvp in tmSettingsResources)
						{
							if(objectIdsToCopy == null || objectIdsToCopy.Contains(kvp.Key))
							{
								rlfo = new ResourceListForObject();
								rlfo.ObjectId = kvp.Key;
								foreach(ResourceRef rr in kvp.Value)
								{
									rlfo.Resources.Add(rr.Clone());
								}
								list.Add(rlfo);
							}
						}
						break;
					default:
						throw new ApplicationException("unexpected switch case");
			}
			return list;
		}

		#endregion

		/// <summary>
		/// Always false, matching the empty ViewInfos.
		/// </summary>
		public bool IsTranslationDocumentInlcudedInView(TranslationDocInfo tdi)
		{
			return false;
		}

		public string SourceLangCode
		{
			get { return spdi.ServerProjectInfo.SourceLangCode; }
		}

		/// <summary>
		/// The filtered collection built in the constructor; it is the same instance on every call.
		/// </summary>
		public TMProjectInfoCollection TMProjectInfos
		{
			get { return tmProjectInfos; }
		}

		public TBProjectInfoCollection TBProjectInfos
		{
			get { return tbProjectInfos; }
		}

		/// <summary>
		/// The server project's details (ServerProjectDetailedInfo) list TMs and termbases only, no corpora: a new empty
		/// collection on every call, as for ViewInfos.
		/// </summary>
		public RentaZo.ReferenceDocuments.Common.CorpusCollection RDProjectInfos
		{
			get { return new RentaZo.ReferenceDocuments.Common.CorpusCollection(); }
		}

		#endregion

		/// <summary>
		/// These values are read from spdi.ServerProjectInfo on each access, not stored separately.
		/// </summary>
		public Guid ProjectGuid { get { return spdi.ServerProjectInfo.Guid; } }
		public String Name { get { return spdi.ServerProjectInfo.Name; } }
		public String Description { get { return spdi.ServerProjectInfo.Description; } }
		public String Subject { get { return spdi.ServerProjectInfo.Subject; } }
		public String Domain { get { return spdi.ServerProjectInfo.Domain; } }
		public String ClientID { get { return spdi.ServerProjectInfo.ClientID; } }
		public String ProjectID { get { return spdi.ServerProjectInfo.ProjectID; } }
		/// <summary>
		/// The same object passed to the constructor.
		/// </summary>
		public ServerProjectDetailedInfo ServerProjectDetailedInfo
		{
			get { return spdi; }
		}

	}
}
