using System;
using System.IO;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Controls.Job;
using RentaZo.Security.Server;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// (In no part; written from its caller and the two image layouts the code holds.) Moves the images of a local
	/// termbase folder into the termbase itself. TBResourceControl runs it when a termbase folder is registered,
	/// after the conversion of an older termbase and before registering it.
	/// <para>
	/// Older termbases keep each image (entry image and image meta values) in its own file, ResourcesV2/&lt;id&gt;.mtr in
	/// the termbase folder (TBSatelliteManager). The termbase of this version keeps them in its own store (the sessions
	/// store an image that has no ID yet and give it one), and the conversion of an older termbase keeps the entries'
	/// image IDs without their bytes. Each image that an entry names but the termbase does not hold is read from the old
	/// file and stored again with the entry. The old files are left in place.
	/// </para>
	/// </summary>
	public class MigrateTBImagesJob : JobBaseWithExecutionContext<IGuiContextOwnerForm>
	{
		private readonly TBGlobalInfo tbinfo;

		public MigrateTBImagesJob(TBGlobalInfo tbinfo)
		{
			this.tbinfo = tbinfo;
		}

		public override void DoJob()
		{
			string directory = tbinfo.Directory;
			if (string.IsNullOrEmpty(directory))
				return;

			TBSatelliteManager oldImages = new TBSatelliteManager(directory);
			// Without the old image folder there is nothing to move.
			if (!Directory.Exists(Path.GetDirectoryName(oldImages.GetResourcePath(Guid.Empty))))
				return;

			ITermBase termbase = TermBaseFactoryProvider.Factory.Open(directory);
			try
			{
				// A read-only termbase takes no writes (its sessions refuse them); its images stay in the old files.
				if (termbase.Info.ReadOnly)
				{
					Bridarix.Utils.Log.WriteWarning("Read-only termbase, its images are not moved from " + directory);
					return;
				}

				IViewSession viewSession = termbase.GetViewSession(Session.CurrentUserNameOrWSAPI, true, LifecycleManagedResourceTag.None, true);
				IModifSession modifSession = termbase.GetModifSession();
				try
				{
					int itemCount = viewSession.ItemCount;
					JobInfo.MaxGlobalProgress = JobInfo.MaxProgress = itemCount;
					for (int i = 0; i < itemCount; ++i)
					{
						TBEntry entry = viewSession.GetItem(i).Entry;
						// The entry keeps its modifier: the modification session writes it as that user.
						if (entry != null && moveImages(entry, viewSession, oldImages))
							modifSession.UpdateEntry(entry, true);

						JobInfo.CurrentProgress++;
						JobInfo.CurrentGlobalProgress++;
						if (JobInfo.IsCancelled)
							break;
					}
				}
				finally
				{
					modifSession.TryDispose();
					viewSession.TryDispose();
				}
			}
			finally
			{
				termbase.TryDispose();
			}
		}

		/// <summary>
		/// Replaces each image reference of the entry (the entry image, and image values of the entry's, languages' and
		/// terms' metas) that the termbase does not hold with the image read from the old layout. True if any changed.
		/// </summary>
		private static bool moveImages(TBEntry entry, IViewSession viewSession, TBSatelliteManager oldImages)
		{
			bool changed = false;
			entry.Image = moveImage(entry.Image, viewSession, oldImages, ref changed);
			moveImagesInMetas(entry.CustomMetas, viewSession, oldImages, ref changed);
			if (entry.Languages != null)
			{
				foreach (TBItem item in entry.Languages)
				{
					moveImagesInMetas(item?.CustomMetas, viewSession, oldImages, ref changed);
					if (item?.Terms == null)
						continue;
					foreach (TBTerm term in item.Terms)
						moveImagesInMetas(term?.CustomMetas, viewSession, oldImages, ref changed);
				}
			}
			return changed;
		}

		private static void moveImagesInMetas(TBMetaData metas, IViewSession viewSession, TBSatelliteManager oldImages, ref bool changed)
		{
			if (metas?.MetaInfos == null)
				return;
			foreach (TBMetaInfo info in metas.MetaInfos)
			{
				if (info?.Value is TBImageValue value)
					value.Value = moveImage(value.Value, viewSession, oldImages, ref changed);
			}
		}

		/// <summary>
		/// A reference the termbase already holds, or whose old file is missing (TBSatelliteManager logs it), stays as
		/// it is. Otherwise a new proxy without ID holds the image, so that storing the entry stores the image.
		/// </summary>
		private static TBSatelliteProxy<TBImage> moveImage(TBSatelliteProxy<TBImage> proxy, IViewSession viewSession, TBSatelliteManager oldImages, ref bool changed)
		{
			if (proxy == null || proxy.ID == Guid.Empty || proxy.IsLoaded)
				return proxy;
			if (viewSession.GetSatelliteResource(proxy.ID) != null)
				return proxy;
			TBImage image = oldImages.LoadResource(proxy.ID) as TBImage;
			if (image == null)
				return proxy;
			changed = true;
			return new TBSatelliteProxy<TBImage>(image);
		}
	}
}
