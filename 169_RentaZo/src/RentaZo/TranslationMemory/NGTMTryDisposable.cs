/*
 * Gives a lifecycle handle for a named memory that allows disposal only while the engine reports
 * no current editors. Touch stamps LastAccessed; TryDispose reads the memory's properties on every
 * call and returns true when CurrentEditorCount is zero, and TryDisposeDirect gives the same
 * answer. These methods release nothing themselves.
 */
using System;

using RentaZo.CoreStructures;
// using RentaZo.Common.Exception; (no part holds this namespace)
using RentaZo.Common.Job;
using NGTM;
using NGTM.Model;
using NGTM.Model.Extensions;
using NGTM.Model.Commands;
using Bridarix.Utils;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.TranslationMemory.Common;


namespace RentaZo.TranslationMemory
{
	public class NGTMTryDisposable : ITryDisposable, ILifecycleManaged
	{
		private readonly NGTMEngine tmEngine;
		private readonly string tmName;
		public DateTime LastAccessed { get; private set; }

		public NGTMTryDisposable(NGTMEngine tmEngine, string tmName)
		{
			this.tmEngine = tmEngine;
			this.tmName = tmName;
			LastAccessed = DateTime.UtcNow;
		}

		public void Touch()
		{
			this.LastAccessed = DateTime.UtcNow;
		}

		public bool TryDispose()
		{
			// A fresh property read on every call, so the answer reflects the editor count at call
			// time.
			TMProperties properties = this.tmEngine.GetProperties(tmName, false);
			return properties.CurrentEditorCount == 0;
		}

		public bool TryDisposeDirect()
		{
			return this.TryDispose();
		}
	}
}
