/*
 * Feeds a grid from the image localization document by reading its Images list on every call, so a
 * list the document replaces is seen on the next access. Row numbers map straight to original
 * numbers, every row reports as updated, and the update-flag and ready calls do nothing.
 * UpdateView and ForceUpdateView raise DataUpdated with false and true. ForceSaveDataAsync saves
 * one row and raises ItemSaved only when that save reports success; ForceSaveData saves every
 * image in Images.
 */
using System;
using RentaZo.Controls;
using RentaZo.Project;
using System.Threading.Tasks;

namespace RentaZo.Project.ImageLocalization
{
  class ImageTranscribingGridDataBinder : IGridDataBinder<ImageItem>
  {
    public delegate void ItemSavedHandler();

    private ImageLocalizationDocument doc;

    public event ItemSavedHandler ItemSaved;

    public ImageTranscribingGridDataBinder(ImageLocalizationDocument document)
    {
      this.doc = document;
    }

    public event IGridDataBinderDataUpdatedHandler DataUpdated;

    #region IGridDataBinder Members

    public int RowCount
    {
      get { return this.doc.Images.Count; }
    }

    public int MaxRowNumber
    {
      // Equal to the count, which is one past the last valid index.
      get { return this.doc.Images.Count; }
    }

    public ImageItem this[int row]
    {
      get
      {
        return this.doc.Images[row];
      }
      set
      {
        this.doc.Images[row] = value;
      }
    }

    public int GetOriginalRowNumber(int row)
    {
      return row;
    }

    public bool IsRowUpdated(int row)
    {
      return true;
    }

    public void ClearUpdateFlag(int row)
    {
    }

    public void DataUpdateReadyOnView()
    {
    }

    public void UpdateView()
    {
        if (DataUpdated != null)
            DataUpdated(false);
    }

    public void ForceUpdateView()
    {
      if (DataUpdated != null)
        DataUpdated(true);
    }

    #endregion


    internal async Task ForceSaveDataAsync(int row)
    {
      ImageItem img = this.doc.Images[row];

      // ItemSaved is raised only when SaveAsync returns true; a false result raises nothing.
      if (await img.SaveAsync())
      {
        if (ItemSaved != null)
        {
          ItemSaved();
        }
      }
    }

    internal void ForceSaveData()
    {
      foreach (ImageItem img in this.doc.Images)
      {
        img.Save();
      }
    }
  }
}
