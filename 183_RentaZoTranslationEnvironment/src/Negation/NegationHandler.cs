using System;
using System.Collections;

using Hashtable = System.Collections.Hashtable;

using RentaZo.Common;
using Bridarix.Utils;
using System.Xml.Serialization;
namespace RentaZo.TranslationEnvironment.Negation
{
	/// <summary>
	/// Class for sources and documents about negation expressions for query processing (in TM and Concordance)
	/// </summary>
	public class NegationHandler
	{
		private NegationData negationData;						// Data about negators/Prefixes/Suffixes
		private RentaZo.Languages.Language		negationLanguage;	// Needed for saving
		private string		filePath;							// full path for saving	
		/// <summary>
		/// empty constructor: creates empty negationData
		/// </summary>
		public NegationHandler()
		{
			negationData = new NegationData();
		}
		/// <summary>
		/// Constructor that sets negationData to  the NegationData reference
		/// </summary>
		/// <param name="negationData">Negation data</param>
		public NegationHandler( NegationData negationData )
		{
			this.negationData = negationData;
		}

		/// <summary>
		/// load and deserialize negation data
		/// </summary>
		public void LoadNegationData(RentaZo.Languages.Language language)
		{
			// The language and path are stored so that GlobalSettingsSave later writes to the same
			// file.
			this.negationLanguage = language;
			this.filePath = ConfigManager.ConfigItems["NegationData"].GetFilePath( language );
			this.negationData = (NegationData)SerializationHelper.DeserializeBinary( typeof( NegationData ), filePath );
			// When no data could be read, an empty set is created and written at once, so the next
			// load finds a file.
			if(this.negationData == null)
			{
				//No file: Create empty files
				this.negationData = new NegationData();
				this.negationData.CreateDefaultData(language);
				SerializationHelper.SerializeBinary(this.negationData, filePath);
			}
			// These assign through the wrapper properties to the same lists again, so they change
			// nothing.
			this.negationData1 = this.negationData.NegationData1;
			this.negationData2 = this.negationData.NegationData2;
			this.negationData3 = this.negationData.NegationData3;
		}
		/// <summary>
		/// Serialize negation data
		/// </summary>
		public void GlobalSettingsSave()
		{
			// Nothing is saved until LoadNegationData or the FilePath setter has set a path.
			if( this.filePath != null )
			{
				SerializationHelper.SerializeBinary( negationData, filePath );
			}
		}
		/// <summary>
		/// Checks whether word2 is a prefix/suffix of word1 resulting from negation
		/// </summary>
		/// <param name="word1">word 1</param>
		/// <param name="word2">word 2</param>
		/// <returns>true if word 1 is a negation of word 2 </returns>
		public bool IsSourcePrefixOrSuffix(string word1, string word2)
		{
			if( isSourcePrefix(word1,word2) )
				return true;

			if( isSourceSuffix(word1,word2) )
				return true;
			return false;
		}
		/// <summary>
		/// Checks whether word1 is a prefix/suffix of word2 resulting from negation
		/// </summary>
		/// <param name="word1">word 1</param>
		/// <param name="word2">word 2</param>
		/// <returns>true if word 2 is a negation of word 1 </returns>
		public bool IsDestPrefixOrSuffix(string word1, string word2)
		{
			if( isDestPrefix(word1,word2) )
				return true;

			if( isDestSuffix(word1,word2) )
				return true;
			return false;
		}
		/// <summary>
		/// Is this a negation?
		/// </summary>
		/// <param name="word">word to check</param> 
		/// <returns>true if word is a negation</returns>
		public bool isNegationExpression(string word)
		{
			// Matching ignores case. For example, "NOT" matches "not".
			for( int i = 0; i < this.negationData1.Count; i++ )
			{
				if(this.negationData1[i].ToString().ToUpper() == word.ToUpper())
					return true;
			}
			return false;
		}

		/// <summary>
		/// Prefixless check
		/// </summary>
		private bool isSourcePrefix(string word1, string word2)
		{
			// Item1 should start with Item2 without its negators
			for( int i = 0; i < this.negationData2.Count; i++ )
			{
				string negator = this.negationData2[i].ToString().ToUpper();
				if(
					word1.ToUpper().StartsWith(negator) &&
					negator.ToUpper() + word2.ToUpper() == word1.ToUpper())
					return true;
			}
			return false;
		}
		/// <summary>
		/// Prefixless check
		/// </summary>
		private bool isDestPrefix(string word1, string word2)
		{
			// Item2 should start with Item1 without its negators
			for( int i = 0; i < this.negationData2.Count; i++ )
			{
				string negator = this.negationData2[i].ToString().ToUpper();
				if(
					word2.ToUpper().StartsWith(negator) &&
					negator.ToUpper() + word1.ToUpper() == word2.ToUpper())
					return true;
			}
			return false;
		}

		/// <summary>
		/// Suffixless check
		/// </summary>
		private bool isSourceSuffix(string word1, string word2)
		{
			// Item1 shouldend with Item2 without its negators
			for( int i = 0; i < this.negationData3.Count; i++ )
			{
				string negator = this.negationData3[i].ToString().ToUpper();
				if(
					word1.ToUpper().EndsWith(negator) &&
					word2.ToUpper() + negator.ToUpper() == word1.ToUpper())
					return true;
			}
			return false;
		}
		/// <summary>
		/// Suffixless check
		/// </summary>
		private bool isDestSuffix(string word1, string word2)
		{
			// Item2 should end with Item1 without its negators
			for( int i = 0; i < this.negationData3.Count; i++ )
			{
				string negator = this.negationData3[i].ToString().ToUpper();
				if(
					word2.ToUpper().EndsWith(negator) &&
					word1.ToUpper() + negator.ToUpper() == word2.ToUpper())
					return true;
			}
			return false;
		}
		/// <summary>
		/// Wrapper properties
		/// </summary>
		public string FilePath
		{
			get
			{
				return this.filePath;
			}
			set
			{
				this.filePath = value;
			}
		}
		public NegationData NegationData
		{
			get
			{
				return this.negationData;
			}
			set
			{
				this.negationData = value;
			}
		}
		public ArrayList negationData1 
		{
			get
			{
				return this.negationData.NegationData1;
			}
			set
			{
				this.negationData.NegationData1 = value;
			}
		}
		public ArrayList negationData2 
		{
			get
			{
				return this.negationData.NegationData2;
			}
			set
			{
				this.negationData.NegationData2 = value;
			}
		}
		public ArrayList negationData3 
		{
			get
			{
				return this.negationData.NegationData3;
			}
			set
			{
				this.negationData.NegationData3 = value;
			}
		}
	}
}
