/*
 * Holds four independent on/off settings, each exposed through a plain get and set property and
 * false after construction. The class is marked Serializable, so instances can be copied or stored
 * as a whole through .NET serialization.
 */
using System;

namespace RentaZo.Project.ServerProject.PublishProject
{
  [Serializable]
  public class DesktopDocCheckoutOptions
  {
    bool createOfflineTMTBCopies;
    bool canSplitJoin;
    bool includeSkeleton;
    bool includePreview;

    public DesktopDocCheckoutOptions() {}

    public bool CreateOfflineTMTBCopies
    {
      get
      {
        return createOfflineTMTBCopies;
      }
      set
      {
        createOfflineTMTBCopies = value;
      }
    }

    public bool CanSplitJoin
    {
      get
      {
        return canSplitJoin;
      }
      set
      {
        canSplitJoin = value;
      }
    }

    public bool IncludeSkeleton
    {
      get
      {
        return includeSkeleton;
      }
      set
      {
        includeSkeleton = value;
      }
    }

    public bool IncludePreview
    {
      get
      {
        return includePreview;
      }
      set
      {
        includePreview = value;
      }
    }
  }
}
