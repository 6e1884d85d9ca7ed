/*
 * Builds, once per process, the keyed collection of icons used by the controls, and offers typed
 * lookups over it. The static constructor walks through the resource subfolders and registers each
 * ImageName under its enum member name. It does so in one of two ways: it hands a folder and file
 * name to the base ImageProvider, with or without transparent-colour handling, or it loads the
 * image first and adds the finished object straight to ImageProvider.ThreadSafeImageList. The
 * public methods only turn the enum into its name and forward to the base class. Because they are
 * static members of this class, calling them runs the static constructor first.
 */
using RentaZo.ApplicationFramework.Images;
using RentaZo.Controls.Application;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;

namespace RentaZo.Controls
{
  /// <summary>
  /// Only images used in RentaZo.Controls assembly.
  /// To add a picture with this proxy class you should:
  /// 1. Add a new name to the ImageName enumerator.
  /// 2. Call one of the addToImageList(...) method in the below static constructor to add a new image into the collection.
  /// </summary>
  public class ImageProviderProxy : ImageProvider
  {
    // Do not use huge image size, because it can cause out of memory exception.
    // Use only the below defsize value, that can be assumed an icon size.
    private const int defsize = 20;
    /// <summary>
    /// The runtime runs this constructor once, before the first access to any static member of this
    /// class, so every registration below is done before GetImage or GetBitmapImage returns. If any
    /// call here throws, the exception surfaces as a TypeInitializationException. The type then
    /// stays unusable for the rest of the process, so one failing load stops every lookup made
    /// through this class.
    /// </summary>
    static ImageProviderProxy()
    {
      // Use full images.
      {
        // Holds a loaded image only between its load and its registration on the next line. It is
        // reused for several animated GIFs and carries nothing from one such pair to the next.
        System.Drawing.Image img;
        // The folder is reassigned at the start of each group. Every later call that reads
        // subFolderName uses the new value until the next reassignment, so a line moved into
        // another group silently loads from a different folder.
        string subFolderName = "ResFx";

        // This overload passes only the key, folder and file name, and the loading and
        // transparent-colour handling happen inside the base ImageProvider.addToImageList.
        addToImageList(ImageName.ResFx_StatusOk, subFolderName, @"ResFx_StatusOk.bmp");
        addToImageList(ImageName.ResFx_StatusWorking, subFolderName, @"ResFx_StatusWorking.bmp");
        addToImageList(ImageName.ResFx_StatusError, subFolderName, @"ResFx_StatusError.bmp");
        // Here GetImageFromFile loads the image first, and the finished object goes through the
        // Image overload. That path bypasses the base addToImageList, so the picture is stored as
        // loaded.
        addToImageList(ImageName.ResFx_StatusUntrained, GetImageFromFile(subFolderName, @"ResFx_StatusUntrained.png"));
        addToImageList(ImageName.ResFx_StatusDowngradeNeeded, GetImageFromFile(subFolderName, @"ResFx_StatusDowngradeNeeded.png"));
        addToImageList(ImageName.ResFx_FutureResource, GetImageFromFile(subFolderName, @"ResFx_FutureResource.png"));
        addToImageList(ImageName.ResFx_LegacyResource, GetImageFromFile(subFolderName, @"ResFx_LegacyResource.png"));
        // The overlay variants use the same name-based transparent path as the plain status icons
        // above them.
        addToImageList(ImageName.ResFx_StatusOk_OverlayError, subFolderName, @"ResFx_StatusOk_OverlayError.bmp");
        addToImageList(ImageName.ResFx_StatusOk_OverlayWarning, subFolderName, @"ResFx_StatusOk_OverlayWarning.bmp");
        addToImageList(ImageName.ResFx_StatusUpgradeNeeded, GetImageFromFile(subFolderName, @"ResFx_StatusUpgradeNeeded.png"));
        // PNG files can use the name-based overload just as BMP files do, and only the file name
        // string changes.
        addToImageList(ImageName.ResFx_LocationLocal, subFolderName, @"ResFx_LocationLocal.png");
        addToImageList(ImageName.ResFx_LocationOffline, subFolderName, @"ResFx_LocationOffline.png");
        addToImageList(ImageName.ResFx_LocationRemote, subFolderName, @"ResFx_LocationRemote.png");
        addToImageList(ImageName.ResFx_LocationRemoteQTerm, subFolderName, @"ResFx_LocationRemoteQTerm.png");
        addToImageList(ImageName.ResFx_LocationRemoteWithLocalData, subFolderName, @"ResFx_LocationRemoteWithLocalData.png");
        addToImageList(ImageName.ResFx_NGTMLocal, subFolderName, @"ResFx_NGTMLocal.png");
        addToImageList(ImageName.ResFx_NGTMOffline, subFolderName, @"ResFx_NGTMOffline.png");
        addToImageList(ImageName.ResFx_NGTMRemote, subFolderName, @"ResFx_NGTMRemote.png");
        addToImageList(ImageName.ResFx_ShareStateLocalResource, subFolderName, @"ResFx_ShareStateLocalResource.bmp");
        addToImageList(ImageName.ResFx_ShareStateSharedRemoteResource, subFolderName, @"ResFx_ShareStateSharedRemoteResource.bmp");
        addToImageList(ImageName.ResFx_ShareStateNotSharedRemoteResource, subFolderName, @"ResFx_ShareStateNotSharedRemoteResource.bmp");
        addToImageList(ImageName.ResFx_Pinned, subFolderName, @"ResFx_Pinned.bmp");
        addToImageList(ImageName.ResFx_Unpinned, subFolderName, @"ResFx_Unpinned.bmp");
        // This GIF is loaded and stored as an object rather than passed by name, which is the path
        // the Image overload is meant for when the picture is animated.
        addToImageList(ImageName.ResFx_PropListWorking, GetImageFromFile(subFolderName, @"ResFx_PropListWorking.gif"));
        addToImageList(ImageName.ResFx_PropListOk, subFolderName, @"ResFx_PropListOk.bmp");
        addToImageList(ImageName.ResFx_PropListError, subFolderName, @"ResFx_PropListError.bmp");

        // Loading into img and registering on the next line does the same thing as the inline
        // GetImageFromFile calls above. Keep each pair together, because the next pair overwrites
        // img.
        img = GetImageFromFile(subFolderName, @"ResFx_ResourceSyncing.gif");
        addToImageList(ImageName.ResFx_ResourceSyncing, img);

        // From here until the next reassignment, every name-based call and every GetImageFromFile
        // call that uses subFolderName reads from the Jobs folder.
        subFolderName = "Jobs";

        // The animated working indicator is loaded as an object so that it is stored without the
        // base class's transparent path.
        img = GetImageFromFile(subFolderName, @"Jobs_StatusWorking.gif");
        addToImageList(ImageName.Jobs_StatusWorking, img);

        // The finished and error icons are static bitmaps, so they take the name-based transparent
        // path.
        addToImageList(ImageName.Jobs_StatusFinished, subFolderName, @"Jobs_StatusFinished.bmp");
        addToImageList(ImageName.Jobs_StatusError, subFolderName, @"Jobs_StatusError.bmp");
        // GetThumbnailImage with defsize for both sides makes a new 20 by 20 image whatever the
        // file's own size, and only that copy is stored. The loaded original never reaches the
        // list. The null callback and IntPtr.Zero are the arguments System.Drawing accepts when no
        // abort callback is used.
        addToImageList(ImageName.Jobs_StatusSuspended, GetImageFromFile(subFolderName, @"Jobs_StatusSuspended.gif").GetThumbnailImage(defsize, defsize, null, System.IntPtr.Zero));
        // The extension is passed in upper case exactly as written. The same 20 by 20 thumbnail
        // step applies here.
        addToImageList(ImageName.Jobs_StatusCancelled, GetImageFromFile(subFolderName, @"Jobs_StatusCancelled.GIF").GetThumbnailImage(defsize, defsize, null, System.IntPtr.Zero));
        addToImageList(ImageName.Jobs_SummaryReadyOk, subFolderName, @"Jobs_SummaryReadyOk.bmp");
        addToImageList(ImageName.Jobs_SummaryReadyError, subFolderName, @"Jobs_SummaryReadyError.bmp");
        // The summary-while-working GIFs are stored at their loaded size, unlike the two scaled
        // Jobs GIFs above.
        addToImageList(ImageName.Jobs_SummaryWorkingOk, GetImageFromFile(subFolderName, @"Jobs_SummaryWorkingOk.gif"));
        addToImageList(ImageName.Jobs_SummaryWorkingError, GetImageFromFile(subFolderName, @"Jobs_SummaryWorkingError.gif"));

        subFolderName = "MailBox";

        // This is the only icon in this folder, and it is loaded up front and stored as an object.
        addToImageList(ImageName.MailBox_UnreadExists, GetImageFromFile(subFolderName, @"MailBox_UnreadExists.gif"));

        subFolderName = "LQA";

        // Every icon in this group is loaded first and stored as an object, so none of them goes
        // through the name-based transparent path.
        addToImageList(ImageName.LQA_Accept, GetImageFromFile(subFolderName, @"LQA_Accept.png"));
        addToImageList(ImageName.LQA_Delete, GetImageFromFile(subFolderName, @"LQA_Delete.png"));
        addToImageList(ImageName.LQA_Dispute, GetImageFromFile(subFolderName, @"LQA_Dispute.png"));
        // Keys with the QA_ prefix are also read from the LQA folder, because the lookup key comes
        // only from the ImageName member and the folder only from subFolderName.
        addToImageList(ImageName.QA_Convert, GetImageFromFile(subFolderName, @"QA_Convert.png"));
        addToImageList(ImageName.QA_IgnoreAll, GetImageFromFile(subFolderName, @"QA_IgnoreAll.png"));
        addToImageList(ImageName.QA_Regex, GetImageFromFile(subFolderName, @"QA_Regex.png"));

        subFolderName = "ErrorWarning";

        // The grid error and warning markers are loaded PNGs stored as objects.
        addToImageList(ImageName.Grid_Error, GetImageFromFile(subFolderName, @"Grid_Error.png"));
        addToImageList(ImageName.Grid_WarningDead, GetImageFromFile(subFolderName, @"Grid_WarningDead.png"));
        addToImageList(ImageName.Grid_WarningLive, GetImageFromFile(subFolderName, @"Grid_WarningLive.png"));
        // This reassignment comes straight after the Grid lines, and all Docs calls below depend
        // on it.
        subFolderName = "Docs";

        // The document status bitmaps use the name-based transparent path.
        addToImageList(ImageName.Docs_translation, subFolderName, @"Docs_translation.bmp");
        addToImageList(ImageName.Docs_confirmed, subFolderName, @"Docs_confirmed.bmp");
        addToImageList(ImageName.Docs_proofread, subFolderName, @"Docs_proofread.bmp");
        addToImageList(ImageName.Docs_notapplicable, subFolderName, @"Docs_notapplicable.bmp");
        addToImageList(ImageName.Docs_handoffneeded, subFolderName, @"Docs_handoffneeded.bmp");
        addToImageList(ImageName.Docs_handedoff, subFolderName, @"Docs_handedoff.bmp");
        addToImageList(ImageName.Docs_partiallydelivered, subFolderName, @"Docs_partiallydelivered.bmp");
        addToImageList(ImageName.Docs_delivered, subFolderName, @"Docs_delivered.bmp");

        // The workflow icons use the no-transparency path, so their pixels are kept as stored and
        // no colour is treated as transparent.
        addToImageListNoTransparent(ImageName.Docs_WF_Unknown, subFolderName, @"Docs_WF_Unknown.png");
        addToImageListNoTransparent(ImageName.Docs_WF_TRNotStarted, subFolderName, @"Docs_WF_TRNotStarted.png");
        addToImageListNoTransparent(ImageName.Docs_WF_TRInProgress, subFolderName, @"Docs_WF_TRInProgress.png");
        addToImageListNoTransparent(ImageName.Docs_WF_R1NotStarted, subFolderName, @"Docs_WF_R1NotStarted.png");
        addToImageListNoTransparent(ImageName.Docs_WF_R1InProgress, subFolderName, @"Docs_WF_R1InProgress.png");
        addToImageListNoTransparent(ImageName.Docs_WF_R2NotStarted, subFolderName, @"Docs_WF_R2NotStarted.png");
        addToImageListNoTransparent(ImageName.Docs_WF_R2InProgress, subFolderName, @"Docs_WF_R2InProgress.png");
        addToImageListNoTransparent(ImageName.Docs_WF_Completed, subFolderName, @"Docs_WF_Completed.png");

        // The key and the file name differ in case here (Docs_AS_Empty against Docs_AS_empty.bmp).
        // The key comes from the enum member, and the file name is used exactly as written.
        addToImageList(ImageName.Docs_AS_Empty, subFolderName, @"Docs_AS_empty.bmp");
        // The remaining assignment-state icons are loaded PNGs stored as objects, unlike the empty
        // bitmap just above.
        addToImageList(ImageName.Docs_AS_NotAssigned, GetImageFromFile(subFolderName, @"Docs_AS_notassigned.png"));
        addToImageList(ImageName.Docs_AS_User, GetImageFromFile(subFolderName, @"Docs_AS_user.png"));
        addToImageList(ImageName.Docs_AS_Group, GetImageFromFile(subFolderName, @"Docs_AS_group.png"));
        addToImageList(ImageName.Docs_AS_UnderBidding, GetImageFromFile(subFolderName, @"Docs_AS_underbidding.png"));
        addToImageList(ImageName.Docs_AS_BiddingExpired, GetImageFromFile(subFolderName, @"Docs_AS_biddingexpired.png"));
        addToImageList(ImageName.Docs_AS_BiddingFailed, GetImageFromFile(subFolderName, @"Docs_AS_biddingfailed.png"));
        // This PNG goes by name through the transparent path, unlike the loaded PNGs just above
        // it.
        addToImageList(ImageName.Docs_analysisreportpinned, subFolderName, @"Docs_analysisreportpinned.png");

        subFolderName = "Alignments";

        // The alignment link bitmaps use the name-based transparent path.
        addToImageList(ImageName.AlignLink_Invalid, subFolderName, @"AlignLink_Invalid.bmp");
        addToImageList(ImageName.AlignLink_SourceOnly, subFolderName, @"AlignLink_SourceOnly.bmp");
        addToImageList(ImageName.AlignLink_TargetOnly, subFolderName, @"AlignLink_TargetOnly.bmp");
        addToImageList(ImageName.AlignLink_AutomaticLink, subFolderName, @"AlignLink_AutomaticLink.bmp");
        addToImageList(ImageName.AlignLink_ManualLink, subFolderName, @"AlignLink_ManualLink.bmp");


        // The corpus index icons registered below also read from this folder, since subFolderName
        // is not changed before them.
        subFolderName = "ReferenceDocs";

        addToImageListNoTransparent(ImageName.RefDoc_TypeBilingual, subFolderName, @"RefDoc_TypeBilingual.png");
        addToImageListNoTransparent(ImageName.RefDoc_TypeMonolingual, subFolderName, @"RefDoc_TypeMonolingual.png");
        addToImageListNoTransparent(ImageName.RefDoc_TypeAlignment, subFolderName, @"RefDoc_TypeAlignment.png");
        addToImageListNoTransparent(ImageName.RefDoc_TypeBinary, subFolderName, @"RefDoc_TypeBinary.png");
        // The ReadOnly key loads the ReadOnlyTrue file and Modifiable loads ReadOnlyFalse.
        // Swapping these two file names would swap the pictures shown for read-only state.
        addToImageListNoTransparent(ImageName.RefDoc_ReadOnly, subFolderName, @"RefDoc_ReadOnlyTrue.png");
        addToImageListNoTransparent(ImageName.RefDoc_Modifiable, subFolderName, @"RefDoc_ReadOnlyFalse.png");

        // The corpus index entries mix all three paths: by name with transparency, by name without
        // it, and a loaded GIF stored as an object.
        addToImageList(ImageName.CorpusIndex_Corrupt, subFolderName, @"CorpusIndex_Corrupt.bmp");
        addToImageListNoTransparent(ImageName.CorpusIndex_Paused, subFolderName, @"CorpusIndex_Paused.png");
        addToImageListNoTransparent(ImageName.CorpusIndex_PendingUpdate, subFolderName, @"CorpusIndex_PendingUpdate.png");
        // This GIF goes through the name-based overload, while the BeingUpdated GIF two lines down
        // is loaded and stored as an object.
        addToImageList(ImageName.CorpusIndex_UpToDate, subFolderName, @"CorpusIndex_UpToDate.gif");
        img = GetImageFromFile(subFolderName, @"CorpusIndex_BeingUpdated.gif");
        addToImageList(ImageName.CorpusIndex_BeingUpdated, img);

        subFolderName = "ELM";

        // The three assignment-kind icons all use the no-transparency path.
        addToImageListNoTransparent(ImageName.ELM_ManuallyAssigned, subFolderName, @"ELM_ManuallyAssigned.png");
        addToImageListNoTransparent(ImageName.ELM_PermAssigned, subFolderName, @"ELM_PermAssigned.png");
        addToImageListNoTransparent(ImageName.ELM_DynAssigned, subFolderName, @"ELM_DynAssigned.png");

        // One folder holds every account-state icon: local, AD, SAM, the sub-vendor group, manager
        // and user variants, the package workflow modes, the locked warning and the OIDC set.
        subFolderName = "UserAndGroupMgmt";

        addToImageListNoTransparent(ImageName.AccountLocalEnabled, subFolderName, @"UserAndGroupMgmt_Local_Enabled.png");
        addToImageListNoTransparent(ImageName.AccountLocalDisabled, subFolderName, @"UserAndGroupMgmt_Local_Disabled.png");
        addToImageListNoTransparent(ImageName.AccountLocalDeleted, subFolderName, @"UserAndGroupMgmt_Local_Deleted.png");

        addToImageListNoTransparent(ImageName.AccountAdEnabled, subFolderName, @"UserAndGroupMgmt_AD_Enabled.png");
        addToImageListNoTransparent(ImageName.AccountAdDisabled, subFolderName, @"UserAndGroupMgmt_AD_Disabled.png");
        addToImageListNoTransparent(ImageName.AccountAdDeleted, subFolderName, @"UserAndGroupMgmt_AD_Deleted.png");

        addToImageListNoTransparent(ImageName.AccountSamEnabled, subFolderName, @"UserAndGroupMgmt_SAM_Enabled.png");
        addToImageListNoTransparent(ImageName.AccountSamDisabled, subFolderName, @"UserAndGroupMgmt_SAM_Disabled.png");
        addToImageListNoTransparent(ImageName.AccountSamDeleted, subFolderName, @"UserAndGroupMgmt_SAM_Deleted.png");

        addToImageListNoTransparent(ImageName.AccountSubVendorGroupEnabled, subFolderName, @"UserAndGroupMgmt_SVG_Enabled.png");
        addToImageListNoTransparent(ImageName.AccountSubVendorGroupDeleted, subFolderName, @"UserAndGroupMgmt_SVG_Deleted.png");
        addToImageListNoTransparent(ImageName.AccountSubVendorGroupDisabled, subFolderName, @"UserAndGroupMgmt_SVG_Disabled.png");

        addToImageListNoTransparent(ImageName.AccountSubVendorManagerEnabled, subFolderName, @"UserAndGroupMgmt_SVM_Enabled.png");
        addToImageListNoTransparent(ImageName.AccountSubVendorManagerDeleted, subFolderName, @"UserAndGroupMgmt_SVM_Deleted.png");
        addToImageListNoTransparent(ImageName.AccountSubVendorManagerDisabled, subFolderName, @"UserAndGroupMgmt_SVM_Disabled.png");

        addToImageListNoTransparent(ImageName.AccountSubVendorUserEnabled, subFolderName, @"UserAndGroupMgmt_SVU_Enabled.png");
        addToImageListNoTransparent(ImageName.AccountSubVendorUserDeleted, subFolderName, @"UserAndGroupMgmt_SVU_Deleted.png");
        addToImageListNoTransparent(ImageName.AccountSubVendorUserDisabled, subFolderName, @"UserAndGroupMgmt_SVU_Disabled.png");

        addToImageListNoTransparent(ImageName.AccountPackageWFOnline, subFolderName, @"UserAndGroupMgmt_PWF_online.png");
        addToImageListNoTransparent(ImageName.AccountPackageWFBoth, subFolderName, @"UserAndGroupMgmt_PWF_both.png");
        addToImageListNoTransparent(ImageName.AccountPackageWFPackagesOnly, subFolderName, @"UserAndGroupMgmt_PWF_packagesonly.png");
        addToImageListNoTransparent(ImageName.AccountWarningLocked, subFolderName, @"UserAndGroupMgmt_AccountLocked.png");
        // This is the only entry in this folder on the transparent path, and its file name does
        // not carry the UserAndGroupMgmt_ prefix used around it.
        addToImageList(ImageName.AccountNoImg, subFolderName, @"imgTransparentIcon.png");

        addToImageListNoTransparent(ImageName.AccountOidcEnabled, subFolderName, @"UserAndGroupMgmt_Oidc_Enabled.png");
        addToImageListNoTransparent(ImageName.AccountOidcDisabled, subFolderName, @"UserAndGroupMgmt_Oidc_Disabled.png");
        addToImageListNoTransparent(ImageName.AccountOidcDeleted, subFolderName, @"UserAndGroupMgmt_Oidc_Deleted.png");

        // The folder is set to the same value again, so the user-type icons below read from the
        // same place as the account icons above.
        subFolderName = "UserAndGroupMgmt";

        // The user-type file names follow a userType_ pattern, and the keys are AddUserProject_
        // members.
        addToImageListNoTransparent(ImageName.AddUserProject_DesktopUser, subFolderName, @"userType_Desktop.png");
        addToImageListNoTransparent(ImageName.AddUserProject_ServerGroup, subFolderName, @"userType_Group.png");
        addToImageListNoTransparent(ImageName.AddUserProject_ServerUser, subFolderName, @"userType_Server.png");
        addToImageListNoTransparent(ImageName.AddUserProject_ServerUser_Disabled, subFolderName, @"userType_Server_Disabled.png");
        addToImageListNoTransparent(ImageName.AddUserProject_Server2ServerConnectionUser, subFolderName, @"userType_ServerConnectionUser.png");
        addToImageListNoTransparent(ImageName.AddUserProject_Server2ServerConnectionUser_Disabled, subFolderName, @"userType_ServerConnectionUser_Disabled.png");

        subFolderName = "DocumentSync";

        // The keys share the ReviewChangeConflict_ prefix, while the files have short names that
        // only the DocumentSync folder qualifies.
        addToImageListNoTransparent(ImageName.ReviewChangeConflict_Change, subFolderName, @"change.png");
        addToImageListNoTransparent(ImageName.ReviewChangeConflict_Conflict, subFolderName, @"conflict.png");
        addToImageListNoTransparent(ImageName.ReviewChangeConflict_Rejected, subFolderName, @"rejected.png");

        // Comments - do not use transparent for speed default pink color.
        subFolderName = "Comments";

        // Two sets of eight bubbles cover every combination of comments present or not, topics
        // present or not, and marked or not.
        addToImageListNoTransparent(ImageName.Bubble_NoComments, subFolderName, "Bubble_NoComments.png");
        addToImageListNoTransparent(ImageName.Bubble_NoCommentsMarked, subFolderName, "Bubble_NoCommentsMarked.png");
        addToImageListNoTransparent(ImageName.Bubble_NoCommentsHasTopics, subFolderName, "Bubble_NoCommentsHasTopics.png");
        addToImageListNoTransparent(ImageName.Bubble_NoCommentsHasTopicsMarked, subFolderName, "Bubble_NoCommentsHasTopicsMarked.png");
        addToImageListNoTransparent(ImageName.Bubble_HasComments, subFolderName, "Bubble_HasComments.png");
        addToImageListNoTransparent(ImageName.Bubble_HasCommentsMarked, subFolderName, "Bubble_HasCommentsMarked.png");
        addToImageListNoTransparent(ImageName.Bubble_HasCommentsHasTopics, subFolderName, "Bubble_HasCommentsHasTopics.png");
        addToImageListNoTransparent(ImageName.Bubble_HasCommentsHasTopicsMarked, subFolderName, "Bubble_HasCommentsHasTopicsMarked.png");

        // The inverted_ set repeats the same eight combinations with its own files. Both sets are
        // registered at once, and the key a caller asks for is what decides which set it gets.
        addToImageListNoTransparent(ImageName.inverted_Bubble_NoComments, subFolderName, "inverted_Bubble_NoComments.png");
        addToImageListNoTransparent(ImageName.inverted_Bubble_NoCommentsMarked, subFolderName, "inverted_Bubble_NoCommentsMarked.png");
        addToImageListNoTransparent(ImageName.inverted_Bubble_NoCommentsHasTopics, subFolderName, "inverted_Bubble_NoCommentsHasTopics.png");
        addToImageListNoTransparent(ImageName.inverted_Bubble_NoCommentsHasTopicsMarked, subFolderName, "inverted_Bubble_NoCommentsHasTopicsMarked.png");
        addToImageListNoTransparent(ImageName.inverted_Bubble_HasComments, subFolderName, "inverted_Bubble_HasComments.png");
        addToImageListNoTransparent(ImageName.inverted_Bubble_HasCommentsMarked, subFolderName, "inverted_Bubble_HasCommentsMarked.png");
        addToImageListNoTransparent(ImageName.inverted_Bubble_HasCommentsHasTopics, subFolderName, "inverted_Bubble_HasCommentsHasTopics.png");
        addToImageListNoTransparent(ImageName.inverted_Bubble_HasCommentsHasTopicsMarked, subFolderName, "inverted_Bubble_HasCommentsHasTopicsMarked.png");

        // There is one icon per comment category, each on the no-transparency path like the rest
        // of this folder.
        addToImageListNoTransparent(ImageName.CommentCategory_Error, subFolderName, "CommentCategory_Error.png");
        addToImageListNoTransparent(ImageName.CommentCategory_Info, subFolderName, "CommentCategory_Info.png");
        addToImageListNoTransparent(ImageName.CommentCategory_Other, subFolderName, "CommentCategory_Other.png");
        addToImageListNoTransparent(ImageName.CommentCategory_Warning, subFolderName, "CommentCategory_Warning.png");

        // The comment action and scope icons finish the Comments folder.
        addToImageListNoTransparent(ImageName.Comment_Delete, subFolderName, "Comment_Delete.png");
        addToImageListNoTransparent(ImageName.DocumentComment, subFolderName, "DocumentComment.png");
        addToImageListNoTransparent(ImageName.RowComment, subFolderName, "RowComment.png");
        addToImageListNoTransparent(ImageName.SourceComment, subFolderName, "SourceComment.png");
        addToImageListNoTransparent(ImageName.SourceTextComment, subFolderName, "SourceTextComment.png");
        addToImageListNoTransparent(ImageName.TargetComment, subFolderName, "TargetComment.png");
        addToImageListNoTransparent(ImageName.TargetTextComment, subFolderName, "TargetTextComment.png");

        subFolderName = "WebSearch";

        // The web search action icons are PNGs on the name-based transparent path.
        addToImageList(ImageName.WebSearch_Delete, subFolderName, @"WebSearch_Delete.png");
        addToImageList(ImageName.WebSearch_Edit, subFolderName, @"WebSearch_Edit.png");
        addToImageList(ImageName.WebSearch_CheckLink, subFolderName, @"WebSearch_CheckLink.png");

        subFolderName = "ProjectTemplates";

        // The file names here are generic (MoveUp, MoveDown, Remove), and only the
        // ProjectTemplates folder ties them to these keys.
        addToImageList(ImageName.ProjectTemplates_MoveUp, subFolderName, @"MoveUp.png");
        addToImageList(ImageName.ProjectTemplates_MoveDown, subFolderName, @"MoveDown.png");
        addToImageList(ImageName.ProjectTemplates_Remove, subFolderName, @"Remove.png");

        subFolderName = "ImageLocalization";

        // Most image localization icons are PNGs, while Localized is a BMP, and all of them use
        // the name-based transparent path.
        addToImageList(ImageName.ImageLocalization_Locked, subFolderName, @"Locked.png");
        addToImageList(ImageName.ImageLocalization_Unlocked, subFolderName, @"Unlocked.png");
        addToImageList(ImageName.ImageLocalization_New, subFolderName, @"New.png");
        addToImageList(ImageName.ImageLocalization_Transcribed, subFolderName, @"Transcribed.png");
        addToImageList(ImageName.ImageLocalization_OutForLocalization, subFolderName, @"OutForLocalization.png");
        addToImageList(ImageName.ImageLocalization_Localized, subFolderName, @"Localized.bmp");
        addToImageList(ImageName.ImageLocalization_ZoomToFit, subFolderName, @"ZoomToFit.png");

        // Commands

        addToImageListNoTransparent(ImageName.ToggleOccurrenceTBResultsCheckedSmall, "Commands", @"ToggleOccurrenceTBResultsChecked_s.png");
        // The Commands folder is given as a literal instead of through subFolderName. These lines
        // therefore leave the value of subFolderName unchanged for later calls that read it.
        addToImageListNoTransparent(ImageName.ToggleOccurrenceTBResultsCheckedLarge, "Commands", @"ToggleOccurrenceTBResultsChecked_l.png");
        addToImageListNoTransparent(ImageName.ToggleOccurrenceTBResultsSmall, "Commands", @"ToggleOccurrenceTBResults_s.png");
        addToImageListNoTransparent(ImageName.ToggleOccurrenceTBResultsLarge, "Commands", @"ToggleOccurrenceTBResults_l.png");

        // ProgressIndicator

        addToImageListNoTransparent(ImageName.AsyncCircleProgress32, "ProgressIndicator", @"FancyProgressCircle32.gif");
        // The progress circle GIFs are passed by name on the no-transparency path rather than
        // loaded as objects, so they go through the base class like the other name-based entries.
        addToImageListNoTransparent(ImageName.AsyncCircleProgress64, "ProgressIndicator", @"FancyProgressCircle64.gif");

        // Start page
        addToImageListNoTransparent(ImageName.FirstAccept, "Commands", @"FirstAccept_l.png");
        // The start page command icons also come from the Commands literal folder, each through
        // the no-transparency path.
        addToImageListNoTransparent(ImageName.NewProjectFromTemplate, "Commands", @"NewProjectFromTemplate_s.png");
        addToImageListNoTransparent(ImageName.NewOnlineProjectFromTemplate, "Commands", @"CreateRemoteFromTemplate_s.png");
        addToImageListNoTransparent(ImageName.HideBeginnersLarge, "Commands", @"HideBeginners_l.png");
        addToImageListNoTransparent(ImageName.HideBeginnersSmall, "Commands", @"HideBeginners_l.png");
        addToImageListNoTransparent(ImageName.ShowBeginnersLarge, "Commands", @"ShowBeginners_s.png");
        addToImageListNoTransparent(ImageName.ShowBeginnersSmall, "Commands", @"ShowBeginners_s.png");
        // The Small and Large backup keys each load their own _s or _l file.
        addToImageListNoTransparent(ImageName.BackupSmall, "Commands", @"BackupRentaZo_s.png");
        addToImageListNoTransparent(ImageName.BackupLarge, "Commands", @"BackupRentaZo_l.png");

        // KeyboardShortcuts commands

        addToImageListNoTransparent(ImageName.AssignShortcut, "KeyboardShortcuts", @"AssignShortcut.png");
        // The keyboard shortcut icons use their own literal folder name.
        addToImageListNoTransparent(ImageName.RemoveShortcut, "KeyboardShortcuts", @"RemoveShortcut.png");
        addToImageListNoTransparent(ImageName.SaveTagShortcut, "KeyboardShortcuts", @"SaveShortcut.png");

        // Ribbon customization

        addToImageListNoTransparent(ImageName.MissingIcon, "RibbonCustomization", @"MissingIcon.png");
        // The ribbon customization icons are all on the no-transparency path.
        addToImageListNoTransparent(ImageName.PageAndGroupTreeIcon, "RibbonCustomization", @"PageAndGroupTreeIcon.png");
        // The customization trees' image for items without one (first in their list) and for the user's own groups.
        addToImageListNoTransparent(ImageName.Empty, "RibbonCustomization", @"Empty.png");
        // This icon is registered after Empty and is also read from the RibbonCustomization
        // literal folder.
        addToImageListNoTransparent(ImageName.CustomizeRibbonGroup, "RibbonCustomization", @"CustomizeRibbonGroup.png");

        // Grid Filtering

        addToImageList(ImageName.FilteringOptions, "FilteringOptions", @"FilteringOptions.png");
        // The normal and pressed states of the filtering button are two separate keys on the
        // transparent path.
        addToImageList(ImageName.FilteringOptionsPressed, "FilteringOptions", @"FilteringOptionsPressed.png");

        // The code goes back to using subFolderName for this group. Every MT icon is loaded first
        // and stored as an object.
        subFolderName = "MT";
        addToImageList(ImageName.MT_Config_Enabled, GetImageFromFile(subFolderName, @"btn-config-enabled.png"));
        addToImageList(ImageName.MT_Config_Disabled, GetImageFromFile(subFolderName, @"btn-config-disabled.png"));
        addToImageList(ImageName.MT_Config_Hover, GetImageFromFile(subFolderName, @"btn-config-hover.png"));
        addToImageList(ImageName.MT_ConfigArrow_Begin, GetImageFromFile(subFolderName, @"arrow-begin.png"));
        addToImageList(ImageName.MT_ConfigArrow_End, GetImageFromFile(subFolderName, @"arrow-end.png"));
        addToImageList(ImageName.MT_Info, GetImageFromFile(subFolderName, @"info.png"));
        addToImageList(ImageName.MT_Config_MissingCredentials, GetImageFromFile(subFolderName, @"missing-credentials.png"));
        // This is the last MT entry. The CMS Gateway group below passes its folder as a literal,
        // so subFolderName keeps the value MT.
        addToImageList(ImageName.MT_Arrow_Down, GetImageFromFile(subFolderName, @"arrow-down.png"));

        // CMS Gateway
        addToImageList(ImageName.CMSG_Minus, "CMSGateway", @"minus.png");
        // The CMS Gateway icons are PNGs passed by name on the transparent path.
        addToImageList(ImageName.CMSG_Open, "CMSGateway", @"open.png");
        addToImageList(ImageName.CMSG_Pen, "CMSGateway", @"pen.png");
        addToImageList(ImageName.CMSG_Plus, "CMSGateway", @"plus.png");
        addToImageList(ImageName.CMSG_Wand, "CMSGateway", @"harry.png");
        addToImageList(ImageName.CMSG_Copy, "CMSGateway", @"copy.png");
      }
    }

    /// <summary>Gets the image with the specified name</summary>
    public static Image GetImage(ImageName imn)
    {
      // The member name is used as the key, so it matches exactly what the static constructor
      // stored. For example, ImageName.Jobs_StatusError looks up "Jobs_StatusError". Calling this
      // method on this class runs the static constructor first, so the list is filled before the
      // base lookup runs.
      return ImageProvider.GetImage(imn.ToString());
    }

    // Adds this image resource to the collection of images with a transparent color.
    // @param imgName -  Key of the collection, e.g. Jobs_StatusCancelled.
    // @param subfolderName - Name of subfolder that is not required in that case.
    // @param resourceName - Name of the resource, e.g. Jobs_StatusCancelled.bmp.
    //                       Do not forget adding the full extension (bmp, gif, png, jpg).
    //                       After compilation the resource name looks like RentaZo.Controls.Resources.Jobs.Jobs_StatusCancelled.bmp
    private static void addToImageList(ImageName imgName, string subFolderName, string resourceName)
    {
      // Converts enum to string key.
      string imgNameStr = imgName.ToString();

      // Note that folder separator chars have been replaced by dots, 
      // RentaZo.Controls.Resources is prefix of any subfolder where resource is stored, we use it only for a macro.
      ImageProvider.addToImageList(imgNameStr, subFolderName, resourceName);
    }

    // Adds this image resource to the collection of images without a transparent color (e.g. larger images)
    // @param imgName -  Key of the collection, e.g. Jobs_StatusCancelled.
    // @param subfolderName - Name of subfolder that is not required in that case.
    // @param resourceName - Name of the resource, e.g. Jobs_StatusCancelled.bmp.
    //                       Do not forget adding the full extension (bmp, gif png, jpg).
    //                       After compilation the resource name looks like RentaZo.Controls.Resources.Jobs.Jobs_StatusCancelled.bmp
    private static void addToImageListNoTransparent(ImageName imgName, string subFolderName, string resourceName)
    {
      // Converts enum to string key.
      string imgNameStr = imgName.ToString();

      // Note that folder separator chars have been replaced by dots, 
      // RentaZo.Controls.Resources is prefix of any subfolder where resource is stored, we use it only for a macro.
      ImageProvider.addToImageListNoTransparent(imgNameStr, subFolderName, resourceName);
    }

    // Adds this image resource without a transparent color, e.g. you want to added a Gif file as a property list image.
    // Prefer use this method instead of addToImageList(...) in every place where animated image is needed.
    // @param imgName -  Key of the collection, e.g. Jobs_StatusCancelled.
    // @param img - System.Drawing.Image object.
    private static void addToImageList(ImageName imgName, System.Drawing.Image img)
    {
      // Converts enum to string key.
      string imgNameStr = imgName.ToString();

      // This writes the given object straight into the shared ThreadSafeImageList under the string
      // key, without going through the base addToImageList. Whatever was done to img before the
      // call is what lookups return, such as the 20 by 20 thumbnail scaling in the Jobs group.
      ImageProvider.ThreadSafeImageList.Add(imgNameStr, img);
    }

    /// <summary>
    /// Uses the same enum-to-name conversion as GetImage, but the base class returns a WPF
    /// BitmapImage instead of a System.Drawing image.
    /// </summary>
    public static BitmapImage GetBitmapImage(ImageName imn)
    {
      // Like GetImage, accessing this static member runs the static constructor first, so the keys
      // it looks up are registered by then.
      return ImageProvider.GetBitmapImage(imn.ToString());
    }

    /// <summary>
    /// The argument is a file path rather than an ImageName key, and it is passed unchanged to the
    /// base class. No enum conversion happens here.
    /// </summary>
    public static BitmapImage LoadAndFreezeBitmapImage(string absolutePath)
    {
      return ImageProvider.LoadAndFreezeBitmapImage(absolutePath);
    }
  }
}
