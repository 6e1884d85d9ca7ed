/*
 * Builds the list of image items for the image localization tab from the project's translation
 * infos. It keeps only entries flagged as images and groups them by language-independent group id,
 * making one ImageItem per group. OriginalImages holds every item, and Images is a filtered list
 * that leaves out locked items while HideLockedRows is true. OnOpenDocument stores the project and
 * must run before Refresh, which rebuilds both lists from it and then asks the registered control,
 * if any, to redraw its grid.
 */
using System.Linq;
using System.Text;
using RentaZo.ApplicationFramework;
using RentaZo.CoreStructures;
using System.ComponentModel;
using RentaZo.Common;

namespace RentaZo.Project.ImageLocalization
{
    public class ImageLocalizationDocument : Document
    {
        #region Fields
        /// <summary>
        /// Project passed to OnOpenDocument; both the initial build and Refresh read its
        /// TranslationInfos, so it must be set first.
        /// </summary>
        ProjectDocument projectDoc;

        /// <summary>
        /// Control told to redraw by Refresh; stays null until SetImageLocalizationControl is
        /// called, and Refresh then skips the redraw.
        /// </summary>
        ImageLocalizationControl imageLocaControl;

        #endregion

        #region Properties
        /// <summary>
        /// Filtered view of OriginalImages; it is replaced by a new list, not edited in place, so
        /// code holding an earlier reference keeps the old contents.
        /// </summary>
        internal BindingList<ImageItem> Images { get; private set; }

        internal BindingList<ImageItem> OriginalImages { get; private set; }

        public ProjectDocument ProjectDocument
        {
            get
            {
                return projectDoc;
            }
        }

        private bool hideLockedRows;

        public bool HideLockedRows
        {
            get
            {
                return hideLockedRows;
            }

            set
            {
                // Setting the current value returns early and keeps the existing list.
                if (value == hideLockedRows)
                {
                    return;
                }
                hideLockedRows = value;

                // An item is kept when hiding is off or when it is not locked; for example three
                // items with one locked give two items while hiding is on and three while it is
                // off.
                Images = new BindingList<ImageItem>(OriginalImages.Where(oi =>
                    !HideLockedRows || !oi.Locked).ToList());
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Only items in the filtered Images list have Save called, so locked items hidden by
        /// HideLockedRows are not saved here; the result is always true.
        /// </summary>
        public override bool OnSaveDocument(string filePath)
        {
            foreach (ImageItem img in Images)
            {
                img.Save();
            }

            return true;
        }

        public override void OnOpenDocument(object projectDocument)
        {
            Name = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.TabName");

            projectDoc = (ProjectDocument)projectDocument;
            OriginalImages = new BindingList<ImageItem>();
            // Example: five image entries spread over two group ids yield two ImageItems; each
            // accessor is built on the first entry's DocumentInfo in its group and the item also
            // gets the DocumentInfos of all entries in the group.
            projectDoc.TranslationInfos.Where(ti => ti.IsImage).GroupBy(ti => ti.DocumentInfo.StaticInfo.LangIndependentGroupId).Select(
                tig => new ImageItem(new ImageTranscriptAccessor(projectDoc, tig.First().DocumentInfo), tig.Select(i => i.DocumentInfo))).ToList().ForEach(img => OriginalImages.Add(img));

            Images = new BindingList<ImageItem>(OriginalImages.Where(oi =>
                !HideLockedRows || !oi.Locked).ToList());

            ((IAppModel)RentaZo.Application.ClientApplication.Instance).WindowManager.OnShowDocument(this, true);
        }

        public override bool OnNewDocument(string name)
        {
            return true;
        }

        public override void OnCleanup(string workingDirectory)
        {
        }

		#endregion

		public void Refresh()
		{
			OriginalImages = new BindingList<ImageItem>();
            // Same construction as in OnOpenDocument; a fresh OriginalImages list replaces the old
            // one before the filtered list is rebuilt from it.
            projectDoc.TranslationInfos.Where(ti => ti.IsImage).GroupBy(ti => ti.DocumentInfo.StaticInfo.LangIndependentGroupId).Select(
                tig => new ImageItem(new ImageTranscriptAccessor(projectDoc, tig.First().DocumentInfo), tig.Select(i => i.DocumentInfo))).ToList().ForEach(img => OriginalImages.Add(img));
            
            Images = new BindingList<ImageItem>(OriginalImages.Where(oi =>
                !HideLockedRows || !oi.Locked).ToList());

            // The grid is redrawn only after Images has been replaced, so it reads the new list.
            if (imageLocaControl != null)
                imageLocaControl.RefreshTranscribingGrid();
		}

        internal void SetImageLocalizationControl(ImageLocalizationControl imageLocaControl) {
            this.imageLocaControl = imageLocaControl;
        }

    }
}
