/*
 * Wraps a minimum required content version and tracks with a dirty flag whether it was changed
 * since construction or the last reset.
 */
using System;
using Bridarix.Utils.Serialization;
using RentaZo.Common;

namespace RentaZo.Translation
{
	public class MinRequiredContentVersion
	{
		public static MinRequiredVersion LoadFromDatabase(ByteBuffer byteBuffer)
		{
			// A missing buffer yields NotSpecified rather than being parsed.
			if (byteBuffer == null)
			{
				return MinRequiredVersion.NotSpecified;
			}
			return new MinRequiredVersion(byteBuffer);
		}

		public MinRequiredVersion Version { get; private set; }
		public bool Dirty { get; private set; }

		public MinRequiredContentVersion(MinRequiredVersion ver)
		{
			Version = ver;
			Dirty = false;
		}

		public void IncreaseIfNeeded(MinRequiredVersion increaseTo)
		{
			if (!increaseTo.IsAnySpecified)
			{
				return;
			}

			// An unspecified or identical target leaves the version and the flag untouched; any
			// other target sets Dirty, whatever IncreaseToAtLeast returns.
			if (Version.IsTheSame(increaseTo))
			{
				return;
			}

			Version = Version.IncreaseToAtLeast(increaseTo);
			Dirty = true;
		}

		public void ResetDirty()
		{
			Dirty = false;
		}
	}
}
