/*
 * Lets binary-serialized legacy non-translatable data load into a local NonTranslatableData class,
 * whose Convert method then builds the current NonTranslatableData object from it. The binder
 * remaps the legacy type name, and NonTranslatableData holds the deserialized string list.
 */
using System;
using System.Runtime.Serialization;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Project.Migration
{
	public class BinderNonTranslatableData : SerializationBinder
	{
		public override Type BindToType( string assemblyName, string typeName )
		{
			if( typeName == "RentaZo.TranslationEnvironment.NonTranslation.NonTranslatableData" )
			{
				typeName = "RentaZo.Project.Migration.NonTranslatableData";
			}
            // The stream's assembly name is always replaced by the executing assembly's name, so
            // every type name, remapped or not, is resolved against this assembly.
            assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;

			return System.Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
		}
	}

	[Serializable]
	public class NonTranslatableData
	{
		#region Member variables

		/// <summary>
		/// Its elements are read as strings by Convert, so an element of any other type makes the
		/// foreach cast throw.
		/// </summary>
		private System.Collections.ArrayList nonTranslatables;

		#endregion

		#region Constructor

		public NonTranslatableData()
		{
			this.nonTranslatables = new System.Collections.ArrayList();
		}

		#endregion
		public RentaZo.TranslationEnvironment.NonTranslation.NonTranslatableData Convert()
		{
			RentaZo.TranslationEnvironment.NonTranslation.NonTranslatableData data = new RentaZo.TranslationEnvironment.NonTranslation.NonTranslatableData();
			
			// Each string becomes one item, in list order; an empty list yields an empty result.
			foreach( string s in nonTranslatables )
			{
				data.Add( new RentaZo.TranslationEnvironment.NonTranslation.NonTranslatableDataItem( s ) );
			}
			
			return data;
		}
		#region Properties

		public System.Collections.ArrayList NonTranslatables
		{
			get
			{
				return this.nonTranslatables;
			}
			set
			{
				this.nonTranslatables = value;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// The language argument is ignored; the list is simply reset to empty.
		/// </summary>
		public void CreateDefaultData(Language language)
		{
			nonTranslatables = new System.Collections.ArrayList();
		}

		#endregion
	}
}
