using System;
using System.IO;

using Bridarix.Utils;
using Bridarix.Utils.Serialization;

using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Resources;

using RentaZo.Common.ResFx.Heavy;


namespace RentaZo.TranslationMemory.Common
{	
	public class TMCreateInfo : HrCreateInfo
	{
		private const int StoreFullPathFlag = 6;

		private readonly TMGlobalInfo tmGlobalInfo;

		public LangCodePair LangCodePair  {get; init;}  
		public bool UseContext  {get; init;} = true;
		public bool IceSpice  {get; init;}
		public bool AllowReverseLookup  {get; init;} = true;
		public bool AllowMultipleTranslations  {get; private set;}
		public bool StoreDocumentName  {get; init;} = true;
		public bool StoreFullPath  {get; init;}
		public TMEngineType TMEngineType { get; set; }

		public TMCreateInfo(string directory, string name, string description, string authorInfo,
			string clientId, string projectId, string defaultDomain, string defaultSubject, 
			bool isReadOnly, LangCodePair langCodePair,
			bool useContext, bool iceSpice, bool allowReverseLookup, bool allowMultipleTranslations, bool storeDocumentName, bool storeFullPath, 
			TMEngineType tmEngineType = TMEngineType.OldTMEngine): base(directory, name, description, 
			authorInfo, clientId, projectId, defaultDomain, defaultSubject, isReadOnly)
		{
			if (langCodePair == null)
				throw new ArgumentNullException("langCodePair");
			LangCodePair = langCodePair;

			UseContext = useContext || iceSpice;
			IceSpice = iceSpice;
			AllowReverseLookup = allowReverseLookup;
			AllowMultipleTranslations = allowMultipleTranslations;
			StoreDocumentName = storeDocumentName;
			StoreFullPath = storeFullPath;
			TMEngineType = tmEngineType;
		}
		/// <summary>
		/// The older form (227's TMService): an optimisation preference in place of the full-path choice. The built engines keep
		/// no optimisation preference; it is carried here only, and the full path is not stored.
		/// </summary>
		public TMCreateInfo(string directory, string name, string description, string authorInfo,
			string clientId, string projectId, string defaultDomain, string defaultSubject,
			bool isReadOnly, LangCodePair langCodePair,
			bool useContext, bool iceSpice, bool allowReverseLookup, bool allowMultipleTranslations, bool storeDocumentName,
			TMOptimizationPreference optimizationPreference)
			: this(directory, name, description, authorInfo, clientId, projectId, defaultDomain, defaultSubject, isReadOnly, langCodePair,
				useContext, iceSpice, allowReverseLookup, allowMultipleTranslations, storeDocumentName, false)
		{
			OptimizationPreference = optimizationPreference;
		}

		/// <summary>
		/// The optimisation preference the older form was given (the built engines apply none).
		/// </summary>
		public TMOptimizationPreference OptimizationPreference { get; init; }

		public TMCreateInfo(TMGlobalInfo info) : base(info.Directory, info.Name, info.Description, 
			info.AuthorInfo, info.ClientID, info.ProjectID, info.DefaultDomain, info.DefaultSubject, info.ReadOnly)
		{
			tmGlobalInfo = info;

			LangCodePair = info.LangCodePair;
			UseContext = info.UseContext;
			IceSpice = info.UseContext && info.IceSpice;
			AllowReverseLookup = info.AllowReverseLookup;
			AllowMultipleTranslations = info.AllowMultipleTranslations;
			StoreDocumentName = info.StoreDocumentName;
			StoreFullPath = info.StoreFullPath;
      TMEngineType = info.TMEngineType;
    }

    public void UpgradeToNgtm()
    {
      // it is CRUCIAL that this function sets both of the local and shared info copies equal
      // because we cannot rely on _always_ comparing both of them when checking if an ngtm creations is wanted
      TMEngineType = TMEngineType.NGTMEngine;

      Log.WriteWarning("Creation of TM " + Name +
                         ". The creation of old/classic TMs is not allowed. Creating NGTM/TM+ instead.");
      
      if(tmGlobalInfo != null)
        tmGlobalInfo.UpgradeToNgtm();

      EnsureNgtmCompatibleSettings();
    }

    public void EnsureNgtmCompatibleSettings()
    {
      if (UseContext && AllowMultipleTranslations)
      {
        AllowMultipleTranslations = false;
        if(tmGlobalInfo != null)
          tmGlobalInfo.AllowMultipleTranslations = false;
      }
        
      Log.WriteWarning("TM " + Name + ": NGTM/TM+ does not support 'Context' and 'Multiple translations' simultaneously. Disabling 'Multiple translations'.");
    }


    protected override void CompactSaveMembers(ByteBuffer buf)
		{
			var csh = new CompactSerializationHelper(buf, true, false);

			csh.SetFlag_Bool(UseContext, 1);
			csh.SetFlag_Bool(AllowReverseLookup, 2);
			csh.SetFlag_Bool(AllowMultipleTranslations, 3);
			csh.SetFlag_Bool(StoreDocumentName, 4);
			csh.SetFlag_Bool(IceSpice, 5);
			csh.SetFlag_Bool(StoreFullPath, StoreFullPathFlag);					
			
			csh.SaveFlags();

			buf.WriteString(LangCodePair.SourceLangCode);
			buf.WriteString(LangCodePair.TargetLangCode);

			buf.WriteByte(0);// our dummy value, to provide the ability to perhaps set storage in the future

			csh.StartSkipBytesRegion();
			buf.WriteCompactNumber((int)TMEngineType);
			csh.EndSkipBytesRegion();
		}

		public TMCreateInfo(ByteBuffer buf) : base(buf)
		{
			var csh = new CompactSerializationHelper(buf);

			UseContext = csh.IsFlagSet(1);
			AllowReverseLookup = csh.IsFlagSet(2);
			AllowMultipleTranslations = csh.IsFlagSet(3);
			StoreDocumentName = csh.IsFlagSet(4);
			IceSpice= csh.IsFlagSet(5);
			StoreFullPath = csh.IsFlagSet(StoreFullPathFlag);

			LangCodePair = new LangCodePair(buf.ReadString(), buf.ReadString());

			buf.ReadByte(); // our dummy value, to provide the ability to perhaps set storage in the future
			TMEngineType = TMEngineType.OldTMEngine; // default value (TYPE_OLDTMENGINE)
			if (csh.GetSkipBytes())
			{
				TMEngineType = (TMEngineType) buf.ReadCompactNumber();
				csh.SkipToEndOfSkipRegion();
			}
		}
	}
}
