/*
 * Serializable import settings holding only the storage behavior to apply.
 */
using System;

namespace RentaZo.TranslationMemory.Common
{
	[Serializable]
	public class TMImportParams
	{
		public TMStorageBehavior TMStorageBehavior;
	}
}
