/*
 * Holds the per-image data of an image document: lock state, instructions and transcript segments,
 * the source file hash, the localized image file name, status, local-change flags and two server
 * timestamps. Changes are tracked in two dirty flags, one for image properties and one for the
 * localized image, and Dirty is their union. Setters only ever raise a flag, so it stays set until
 * ResetDirty clears both. CompactSave writes a flag header and then the fields in a fixed order,
 * and the ByteBuffer constructor reads them back in that same order with both dirty flags cleared.
 */
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using System;
using System.Collections.ObjectModel;

namespace RentaZo.CoreStructures;

/// <summary>
/// A subset of imported data belongs to image documents.
/// </summary>
public class ImageDocumentInfo : IDocumentImageInfoStorage, ICompactSerializable {
    #region Instance data	

    private bool locked;
    private Segment instructions;
    private Segment transcript;
    /// <summary>
    /// The public constructor rejects a null or empty hash; callers only see it through the
    /// read-only wrapper returned by SourceFileHash.
    /// </summary>
    private byte[] sourceFileHash;
    private string localizedImageFileName;
    private ImageDocumentStatus status;
    private bool localCopyChangedImageProperties;
    private bool localCopyChangedLocalizedImageFile;
    private TimeStamp imagePropertiesServerTimestamp;
    private TimeStamp localizedImageFileServerTimestamp;

    #endregion

    /// <summary>
    /// Indicates that the ImageProperties entity sent for update.
    /// </summary>
    public bool DirtyImageProperties { get; private set; }

    /// <summary>
    /// Indicates that the LocalizedImage entity sent for update.
    /// </summary>
    public bool DirtyLocalizedImage { get; private set; }

    /// <summary>
    /// Clears both flags together, which is the only way Dirty goes back to false.
    /// </summary>
    public void ResetDirty() {
        DirtyLocalizedImage = DirtyImageProperties = false;
    }

    public bool Dirty {
        get { return DirtyImageProperties || DirtyLocalizedImage; }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public ImageDocumentInfo(byte[] imageFileHash) {
        // An empty array is rejected with the same ArgumentNullException as null.
        if(imageFileHash == null || imageFileHash.Length == 0)
            throw new ArgumentNullException("imageFileHash");
        sourceFileHash = imageFileHash;
        // The segments start as Segment.Empty rather than null, which matches what the
        // deserializing constructor assigns when a segment is absent.
        instructions = Segment.Empty;
        transcript = Segment.Empty;
        DirtyImageProperties = false;
    }

    #region Auxiliary data interface

    public bool Locked {
        get {
            return locked;
        }
        set {
            // The flag is combined with |=, so it is never cleared by a setter. For example,
            // setting locked from false to true and back to false leaves DirtyImageProperties
            // true.
            DirtyImageProperties |= (locked != value);
            locked = value;
        }
    }

    public Segment Instructions {
        get {
            return instructions;
        }
        set {
            // The segments are compared with Equals, so assigning an equal segment does not mark
            // the properties dirty.
            DirtyImageProperties |= !Equals(instructions, value);
            instructions = value;
        }
    }

    public Segment Transcript {
        get {
            return transcript;
        }
        set {
            DirtyImageProperties |= !Equals(transcript, value);
            transcript = value;
        }
    }

    public ReadOnlyCollection<byte> SourceFileHash {
        get {
            // Array.AsReadOnly wraps the stored array, so callers cannot change the hash through
            // this property.
            return Array.AsReadOnly(sourceFileHash);
        }
    }

    public string LocalizedImageFileName {
        get {
            return localizedImageFileName;
        }
        set {
            DirtyLocalizedImage |= (localizedImageFileName != value);
            localizedImageFileName = value;
        }
    }

    public ImageDocumentStatus Status {
        get {
            return status;
        }
        set {
            DirtyImageProperties |= (status != value);
            status = value;
        }
    }

    #endregion

    #region IDocumentImageInfoStorage implementation

    /// <summary>
    /// This flag belongs to the image-properties group, while the localized-file flag below raises
    /// DirtyLocalizedImage instead.
    /// </summary>
    bool IDocumentImageInfoStorage.LocalCopyChangedImageProperties {
        get {
            return localCopyChangedImageProperties;
        }
        set {
            DirtyImageProperties |= (localCopyChangedImageProperties != value);
            localCopyChangedImageProperties = value;
        }
    }

    bool IDocumentImageInfoStorage.LocalCopyChangedLocalizedImageFile {
        get {
            return localCopyChangedLocalizedImageFile;
        }
        set {
            DirtyLocalizedImage |= (localCopyChangedLocalizedImageFile != value);
            localCopyChangedLocalizedImageFile = value;
        }
    }

    /// <summary>
    /// This is true when either local-change flag is set.
    /// </summary>
    bool IDocumentImageInfoStorage.LocalCopyChangedAny {
        get {
            return localCopyChangedImageProperties || localCopyChangedLocalizedImageFile;
        }
    }

    TimeStamp IDocumentImageInfoStorage.ImagePropertiesServerTimestamp {
        get {
            return imagePropertiesServerTimestamp;
        }
        set {
            DirtyImageProperties |= (imagePropertiesServerTimestamp != value);
            imagePropertiesServerTimestamp = value;
        }
    }

    TimeStamp IDocumentImageInfoStorage.LocalizedImageFileServerTimestamp {
        get {
            return localizedImageFileServerTimestamp;
        }
        set {
            DirtyLocalizedImage |= (localizedImageFileServerTimestamp != value);
            localizedImageFileServerTimestamp = value;
        }
    }
    #endregion


    #region Clone

    public ImageDocumentInfo Clone() {
        // The clone is built around the same hash array reference. The local-change flags and
        // server timestamps are not copied and keep their defaults.
        ImageDocumentInfo cloned = new ImageDocumentInfo(sourceFileHash);
        cloned.Instructions = Instructions;
        cloned.Transcript = Transcript;
        cloned.Locked = Locked;
        cloned.LocalizedImageFileName = LocalizedImageFileName;
        cloned.Status = Status;
        // Both flags are forced on after the setters run, so the copy counts as changed even when
        // every copied value equalled the constructor defaults.
        cloned.DirtyImageProperties = cloned.DirtyLocalizedImage = true;
        return cloned;
    }
    #endregion

    #region Serialization, IDirtyPersistable implementation

    public void CompactSave(ByteBuffer buf) {
        CompactSerializationHelper f = new CompactSerializationHelper(buf, false, false);
        if(Locked)
            f.SetFlag(1);
        // A segment is written only when its FinalView is non-empty. On load a missing segment
        // becomes Segment.Empty, so an empty segment comes back as Segment.Empty.
        if (Instructions != null && Instructions.FinalView.Length > 0)
            f.SetFlag(2);
        if (Transcript != null && Transcript.FinalView.Length > 0)
            f.SetFlag(3);
        if(!string.IsNullOrEmpty(LocalizedImageFileName))
            f.SetFlag(4);
        if(localCopyChangedImageProperties)
            f.SetFlag(5);
        if(localCopyChangedLocalizedImageFile)
            f.SetFlag(6);
        // Flags 7 and 8 record whether each timestamp is present, which lets the reader restore
        // null for an absent one.
        if(imagePropertiesServerTimestamp != null)
            f.SetFlag(7);
        if(localizedImageFileServerTimestamp != null)
            f.SetFlag(8);
        f.SaveFlags();

        //-- sourceFileHash --
        buf.WriteCompactNumber(sourceFileHash.Length);
        buf.Write(sourceFileHash);
        if (Instructions != null && Instructions.FinalView.Length > 0)
            Instructions.CompactSave(buf);
        if(Transcript != null && Transcript.FinalView.Length > 0)
            Transcript.CompactSave(buf);
        if(!string.IsNullOrEmpty(LocalizedImageFileName))
            buf.WriteString(LocalizedImageFileName);
        // Status is stored as a single byte, so its values must fit in 0 to 255.
        buf.WriteByte((byte)Status);

        if(imagePropertiesServerTimestamp != null)
            imagePropertiesServerTimestamp.CompactSave(buf);
        if(localizedImageFileServerTimestamp != null)
            localizedImageFileServerTimestamp.CompactSave(buf);
    }

    public ImageDocumentInfo(ByteBuffer buf) {
        CompactSerializationHelper f = new CompactSerializationHelper(buf);
        // Every flag is available once the header is read, but the field reads below must follow
        // exactly the write order of CompactSave.
        locked = f.IsFlagSet(1);
        localCopyChangedImageProperties = f.IsFlagSet(5);
        localCopyChangedLocalizedImageFile = f.IsFlagSet(6);
        int hash_len = buf.ReadCompactNumber();
        sourceFileHash = buf.ReadBytes(hash_len);
        if (f.IsFlagSet(2))
            instructions = new Segment(buf);
        else
            instructions = Segment.Empty;
        if (f.IsFlagSet(3))
            transcript = new Segment(buf);
        else
            transcript = Segment.Empty;
        if(f.IsFlagSet(4))
            localizedImageFileName = buf.ReadString();
        else
            localizedImageFileName = null;
        status = (ImageDocumentStatus)buf.ReadByte();

        if(f.IsFlagSet(7))
            imagePropertiesServerTimestamp = new TimeStamp(buf);
        else
            imagePropertiesServerTimestamp = null;
        if(f.IsFlagSet(8))
            localizedImageFileServerTimestamp = new TimeStamp(buf);
        else
            localizedImageFileServerTimestamp = null;

        // If the header reports a skip region, reading moves to its end, past any bytes this
        // constructor does not parse.
        if(f.GetSkipBytes())
            f.SkipToEndOfSkipRegion();

        // The fields above are assigned directly rather than through the setters, and both flags
        // end cleared, so a freshly loaded instance is not dirty.
        DirtyImageProperties = DirtyLocalizedImage = false;
    }
    #endregion
}
