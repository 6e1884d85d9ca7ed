/*
 * A serializable holder for TM import options, limited to the storage behavior.
 */
using System;

namespace RentaZo.TranslationMemory.Common
{
	[Serializable]
	public class TMImportSettings
	{
        public TMStorageBehavior TMStorageBehavior;

        #region Initialization


        public TMImportSettings()
		{
		}

		#endregion
	}
}
