using System;
using System.Globalization;
using System.Resources;
using System.Reflection;

namespace RentaZo.Languages
{
	
	public class LangResMgr
	{
		protected static readonly object classSyncObject = new object();
		
		protected static volatile LangResMgr instance;
		
		public static LangResMgr Instance
		{
			get
			{
				return instance;
			}
		}
		
		protected static void setInstance(LangResMgr inst)
		{
			// The singleton can be set only once; a second non-designer construction throws from
			// here.
			lock(classSyncObject)
			{
				if (instance != null)
				{
					throw new Exception("LangResMgr Instance is already set.");
				}

				instance=inst;
			}
		}

		/// <param name="isDesigning">Set this to true to get an object that does not fully work functionally
		/// but is enough for Visual Studio designers.</param>
		public LangResMgr(bool isDesigning)
		{
			// In designer mode languageResManager stays null and Instance is never set, so the
			// lookups below fail and fall back to the code itself.
			if (isDesigning)
			{
				return;
			}
			
			registerResourceAssemblies();

			setInstance(this);
		}
		
		private ResourceManager languageResManager;
		
		private void registerResourceAssemblies()
		{
			languageResManager=new ResourceManager("RentaZo.Languages.Resources.Languages", Assembly.GetExecutingAssembly());
		}

		public string GetLanguageString(string val)
		{
			string res=null;
			try
			{
				res=languageResManager.GetString(val);
			}
			catch{}
			// Lookup falls through three stages: the key as given, then with underscores turned to
			// hyphens, then the key itself, so a display name is never null.
			if (res == null)
			{
				// Let's attempt to replace underscore in language code with hyphen.
				string valNoUnderscore=val.Replace("_","-");
				try
				{
					res=languageResManager.GetString(valNoUnderscore);
				}
				catch{}
			}
			if (res == null)
			{
				res=val;
			}
			return res;
		}
		
		public string GetLanguageString(string shortName, CultureInfo ci)
		{
			string res=null;
			try
			{
				res=languageResManager.GetString(shortName, ci);
			}
			catch		// caught only to workaround a Visual Studio designer issue.
			{
				// Nothing to do.
				// Since the resource manager will not work in the designer,
				// we work around this issue by returning the short names.
			}
			if (res == null)
			{
				// Let's attempt to replace underscore in language code with hyphen.
				string shortNameNoUnderscore=shortName.Replace("_","-");
				try
				{
					res=languageResManager.GetString(shortNameNoUnderscore, ci);
				}
				catch		// caught only to workaround a Visual Studio designer issue.
				{
					// Nothing to do.
					// Since the resource manager will not work in the designer,
					// we work around this issue by returning the short names.
				}
			}
			if (res == null)
			{
				res=shortName;				
			}
			return res;
		}
		
		public string GetLanguageString(string shortName, string localeCode)
		{
			// GetCultureInfo throws for an unknown locale code; that is not caught here.
			CultureInfo ci=CultureInfo.GetCultureInfo(localeCode);
			return GetLanguageString(shortName, ci);
		}
	}
} 
