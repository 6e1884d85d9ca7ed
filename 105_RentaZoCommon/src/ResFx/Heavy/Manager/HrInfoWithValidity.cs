/*
 * Wraps a resource info so the registry can mark it invalid without changing the info itself;
 * Guid, Name and Directory read straight through to the wrapped info.
 */
using System;

namespace RentaZo.Common.ResFx.Heavy.Manager
{
    public class HrInfoWithValidity<TInfoType> : IIdentifiable, ISupportName, IDirectoryBased
        where TInfoType : class, IIdentifiable, ISupportName, IDirectoryBased
    {
        #region Constructor
        public HrInfoWithValidity(TInfoType resourceInfo)
        {
            this.resourceInfo = resourceInfo;
        }
        #endregion

        #region Public properties
        public TInfoType ResourceInfo
        {
            get { return resourceInfo; }
        }

        public Guid Guid
        {
            get { return resourceInfo.Guid; }
        }

        public string Name
        {
            get { return resourceInfo.Name; }
        }

        public string Directory
        {
            get { return resourceInfo.Directory; }
        }
        #endregion

        #region Public methods
        public bool HasBeenInvalidated()
        {
            return invalidated;
        }

        /// <summary>
        /// The flag only goes from false to true and nothing resets it, so an invalidated wrapper
        /// stays invalid.
        /// </summary>
        public void Invalidate()
        {
            invalidated = true;
        }
        #endregion

        #region Non-public fields
        private readonly TInfoType resourceInfo;
        private bool invalidated = false;
        #endregion
    }
}
