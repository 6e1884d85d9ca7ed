using System;
using RentaZo.Common.ResFx.Heavy;
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Simple class to store TM update info.
    /// </summary>
    public class TMUpdateInfo : HrUpdateInfo
    {
        /// <summary>
        /// Gets whether the TM should store the name of the originating document.
        /// </summary>
        /// <value><c>true</c> if [store document name]; otherwise, <c>false</c>.</value>
        public readonly bool StoreDocumentName;
        /// <summary>
        /// Gets whether the TM should preserve the complete path of the originating document. Fills in 
        /// the User1 attribute unless some metadata is specified for that attribute.
        /// </summary>
        /// <value><c>true</c> if [store full path]; otherwise, <c>false</c>.</value>
        public readonly bool StoreFullPath;
        /// <summary>
        /// The TM engine type.
        /// </summary>
        public readonly TMEngineType TMEngineType;

        /// <summary>
        /// Constructor that specifies the data to initialize the object with.
        /// </summary>
        /// <param name="name">Name of the TM.</param>
        /// <param name="description">Description of the TM.</param>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="projectId">ID of the common project.</param>
        /// <param name="defaultDomain">Default domain.</param>
        /// <param name="defaultSubject">Default subject.</param>
        /// <param name="isReadOnly">if set to <c>true</c> the updated TM is read-only.</param>
        /// <param name="storeDocumentName">if set to <c>true</c> store the document name.</param>
        /// <param name="storeFullPath">if set to <c>true</c> store the full path.</param>
        /// <param name="tmEngineType">Type of the TM engine.</param>
        public TMUpdateInfo(string name, string description, string clientId, string projectId, string defaultDomain, string defaultSubject, bool isReadOnly, bool storeDocumentName, bool storeFullPath, TMEngineType tmEngineType)
            : base(name, description, clientId, projectId, defaultDomain, defaultSubject, isReadOnly)
        {
            this.StoreDocumentName = storeDocumentName;
            this.StoreFullPath = storeFullPath;
            this.TMEngineType = tmEngineType;
        }

        /// <summary>
        /// Constructor that creates an instance from a
        /// <see cref="TMGlobalInfo"/> object.
        /// </summary>
        /// <param name="info">This information is used
        /// to initialize the object.</param>
        /// <summary>
        /// The older form (227's TMService): an optimisation preference before the document-name choice, which the built
        /// engines do not keep; the full-path choice and the engine type follow (the TM's own, as its caller reads them).
        /// </summary>
        public TMUpdateInfo(string name, string description, string clientId, string projectId, string defaultDomain, string defaultSubject, bool isReadOnly, TMOptimizationPreference optimizationPreference, bool storeDocumentName, bool storeFullPath = false, TMEngineType tmEngineType = TMEngineType.OldTMEngine)
            : this(name, description, clientId, projectId, defaultDomain, defaultSubject, isReadOnly, storeDocumentName, storeFullPath, tmEngineType)
        {
        }

        public TMUpdateInfo(TMGlobalInfo info)
            : base(
            info.Name,
            info.Description,
            info.ClientID,
            info.ProjectID,
            info.DefaultDomain,
            info.DefaultSubject,
            info.ReadOnly)
        {
            this.StoreDocumentName = info.StoreDocumentName;
            this.StoreFullPath = info.StoreFullPath;
            this.TMEngineType = info.TMEngineType;
        }

        /// <summary>
        /// Constructor that creates an instance from a
        /// <see cref="TMInfo"/> object.
        /// </summary>
        /// <param name="info">This information is used
        /// to initialize the object.</param>
        public TMUpdateInfo(TMInfo info)
            : base(
            info.Name,
            info.Description,
            info.ClientID,
            info.ProjectID,
            info.DefaultDomain,
            info.DefaultSubject,
            info.IsReadOnly)
        {
            this.StoreDocumentName = info.StoreDocumentName;
            this.StoreFullPath = info.StoreFullPath;
            this.TMEngineType = info.TMEngineType;
        }

        #region Rich data methods

        /// <summary>
        /// Compact save members.
        /// </summary>
        /// <param name="buf">The buf.</param>
        protected override void CompactSaveMembers(ByteBuffer buf)
        {
            // This helper is created with true, unlike the penalty structs, so the skip region
            // written below can be read back with GetSkipBytes.
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, true);

            if (StoreDocumentName) helper.SetFlag(StoreDocumentNameFlag);
            if (StoreFullPath) helper.SetFlag(StoreFullPathFlag);
            helper.SaveFlags();

            // Placeholder byte that the reader consumes and discards.
            buf.WriteByte(0); // structure member size

            // TMEngineType goes in a skip region, so readers that do not know about it can jump
            // past it.
            helper.StartSkipBytesRegion();
            buf.WriteByte((byte) TMEngineType);
            helper.EndSkipBytesRegion();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TMUpdateInfo"/> class from data stored in a buffer.
        /// </summary>
        /// <param name="buf">The buffer.</param>
        public TMUpdateInfo(ByteBuffer buf)
            : base(buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            StoreDocumentName = helper.IsFlagSet(StoreDocumentNameFlag);
            StoreFullPath = helper.IsFlagSet(StoreFullPathFlag);

            buf.ReadByte();

            // Data written without the skip region loads as OldTMEngine.
            this.TMEngineType = TMEngineType.OldTMEngine;

            if (helper.GetSkipBytes())
            {
                this.TMEngineType = (TMEngineType)buf.ReadByte();
                helper.SkipToEndOfSkipRegion();
            }
        }

        #endregion Rich data methods

        #region Private fields

        /// <summary>
        /// Bit flags that must remain distinct powers of two, because they share one flags value.
        /// </summary>
        private const int StoreDocumentNameFlag = 0x0001;
        private const int StoreFullPathFlag = 0x0002;

        #endregion Private fields
    }
}
