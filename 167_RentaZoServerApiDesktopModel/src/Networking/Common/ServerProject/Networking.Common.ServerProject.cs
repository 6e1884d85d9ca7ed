/*
 * Defines protobuf-net message records for server-project operations: dividing a document into
 * ranges, fetching information for a document and role, requesting diagnostic download info with a
 * challenge packet and signatures, reading document config and details, and reading a file's bytes
 * or size, plus the response to the byte read. Every record follows one shape: readonly backing
 * fields set by a positional constructor, init-only properties carrying the ProtoMember tags, a
 * parameterless constructor that chains in default values, and hand-written value equality,
 * hashing, ToString, copy construction and Deconstruct. The serializer matches fields by tag
 * number alone, so tags must stay as they are for peers to keep reading these messages.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject;

using RentaZo.Networking.Common.ServerProject;
using ProtoBuf;
using System;
using System.Collections.Generic;

/// <summary>
/// Carries a project guid, a document guid and an array of DocumentRangeInfo under tags 1 to 3. The
/// record is not sealed, so derived records can extend it, and the EqualityContract check keeps a
/// derived instance unequal to a plain one.
/// </summary>
[ProtoContract()]
public record DivideDocument_REQUEST
{
    /// <summary>
    /// These readonly fields are the only state. The init accessors below write straight into them,
    /// so they can be set only while an instance is being built.
    /// </summary>
    readonly System.Guid _serverProjectGuid;
    readonly System.Guid _documentGuid;
    readonly RentaZo.Networking.Common.ServerProject.DocumentRangeInfo[] _documentRanges;

    /// <summary>
    /// Argument order matches the Deconstruct out-parameters and the ToString output. The array is
    /// stored as given, not copied, so later writes to the caller's array show through this record.
    /// </summary>
    public DivideDocument_REQUEST(System.Guid serverProjectGuid, System.Guid documentGuid, RentaZo.Networking.Common.ServerProject.DocumentRangeInfo[] documentRanges)
    {
        this._serverProjectGuid = serverProjectGuid;
        this._documentGuid = documentGuid;
        this._documentRanges = documentRanges;
    }

    /// <summary>
    /// Returns the exact type this declaration belongs to. Equals compares it before any field, so
    /// an instance of a derived record never equals a base instance, even when every shared field
    /// matches.
    /// </summary>
    protected virtual Type EqualityContract
    {
        get { return typeof(DivideDocument_REQUEST); }
    }

    /// <summary>Server guid of the project</summary>
    [ProtoMember(1)]
    public System.Guid serverProjectGuid { get =>_serverProjectGuid; init => _serverProjectGuid = value; }

    /// <summary>Guid of the document</summary>
    [ProtoMember(2)]
    public System.Guid documentGuid { get =>_documentGuid; init => _documentGuid = value; }

    /// <summary>
    /// documentRanges is tag 3, and its DefaultValue is a null array, which is also what the
    /// parameterless constructor assigns.
    /// </summary>
    [ProtoMember(3)]
    [System.ComponentModel.DefaultValue(default(RentaZo.Networking.Common.ServerProject.DocumentRangeInfo[]))]
    public RentaZo.Networking.Common.ServerProject.DocumentRangeInfo[] documentRanges { get =>_documentRanges; init => _documentRanges = value; }

    /// <summary>
    /// Chains to the positional constructor with Guid.Empty for both guids and a null range array.
    /// This gives the serializer and plain new() callers an all-default instance to fill through
    /// the init properties.
    /// </summary>
    public DivideDocument_REQUEST() : this(default(System.Guid), default(System.Guid), default(RentaZo.Networking.Common.ServerProject.DocumentRangeInfo[]))
    {
    }

    /// <summary>
    /// Produces text of the form "DivideDocument_REQUEST { serverProjectGuid = …, documentGuid = …,
    /// documentRanges = … }". The space before the closing brace is added only because PrintMembers
    /// returns true.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("DivideDocument_REQUEST");
        sb.Append(" { ");
        if (PrintMembers(sb)) {
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }

    /// <summary>
    /// EnsureSufficientExecutionStack throws InsufficientExecutionStackException instead of
    /// overflowing the stack when nested ToString calls run deep. The array goes through
    /// StringBuilder.Append(object), which writes the array's type name rather than its elements,
    /// and writes nothing when it is null.
    /// </summary>
    protected virtual bool PrintMembers(System.Text.StringBuilder builder)
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("serverProjectGuid = ");
        builder.Append(this.serverProjectGuid.ToString());
        builder.Append(", documentGuid = ");
        builder.Append(this.documentGuid.ToString());
        builder.Append(", documentRanges = ");
        builder.Append(this.documentRanges);
        return true;
    }

    /// <summary>
    /// Starts from the hash of EqualityContract and, for each field in declaration order,
    /// multiplies the running value by -1521134295 and adds that field's hash. In the default
    /// unchecked context the int wraps; a start of 2 gives 2 × -1521134295 = -3042268590, which
    /// wraps to 1252698706 before the next hash is added. The array is hashed by reference,
    /// consistent with Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return (((((System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + System.Collections.Generic.EqualityComparer<System.Guid>.Default.GetHashCode(this._serverProjectGuid)) * -1521134295) + System.Collections.Generic.EqualityComparer<System.Guid>.Default.GetHashCode(this._documentGuid)) * -1521134295) + System.Collections.Generic.EqualityComparer<RentaZo.Networking.Common.ServerProject.DocumentRangeInfo[]>.Default.GetHashCode(this._documentRanges);
    }

    /// <summary>
    /// Returns true at once for the same reference and false for null. Otherwise it requires equal
    /// EqualityContract values, then compares fields in order and stops at the first mismatch.
    /// Guids compare by value, but the default comparer for DocumentRangeInfo[] compares
    /// references, so two requests built from separate arrays with identical ranges are not equal.
    /// </summary>
    public virtual bool Equals(DivideDocument_REQUEST other)
    {
        return (ReferenceEquals(this, other) || (((((other != null) && EqualityContract == other.EqualityContract) && System.Collections.Generic.EqualityComparer<System.Guid>.Default.Equals(this._serverProjectGuid, other._serverProjectGuid)) && System.Collections.Generic.EqualityComparer<System.Guid>.Default.Equals(this._documentGuid, other._documentGuid)) && System.Collections.Generic.EqualityComparer<RentaZo.Networking.Common.ServerProject.DocumentRangeInfo[]>.Default.Equals(this._documentRanges, other._documentRanges)));
    }

    /// <summary>
    /// Copy constructor behind with-expressions. It copies each field as is, so the copy and the
    /// original share one range array instance.
    /// </summary>
    protected DivideDocument_REQUEST(DivideDocument_REQUEST original)
    {
        this._serverProjectGuid = original._serverProjectGuid;
        this._documentGuid = original._documentGuid;
        this._documentRanges = original._documentRanges;
    }

    /// <summary>
    /// Enables var (projectId, docId, ranges) = request; by reading the public properties, which
    /// return the backing fields unchanged.
    /// </summary>
    public void Deconstruct(out System.Guid serverProjectGuid, out System.Guid documentGuid, out RentaZo.Networking.Common.ServerProject.DocumentRangeInfo[] documentRanges)
    {
        serverProjectGuid = this.serverProjectGuid;
        documentGuid = this.documentGuid;
        documentRanges = this.documentRanges;
    }
}
/// <summary>Request for Crowdsourcing details.</summary>
[ProtoContract()]
public record GetChaotsourcingInformations_REQUEST
{
    /// <summary>
    /// Two guids and a 16-bit role id, so roleId is limited to 0 through 65535. The default of 0 is
    /// also the DefaultValue declared on the property.
    /// </summary>
    readonly System.Guid _serverProjectGuid;
    readonly System.Guid _documentGuid;
    readonly ushort _roleId;

    /// <summary>
    /// Every argument is a value type, so the new record holds its own copies and nothing the
    /// caller changes later affects it.
    /// </summary>
    public GetChaotsourcingInformations_REQUEST(System.Guid serverProjectGuid, System.Guid documentGuid, ushort roleId)
    {
        this._serverProjectGuid = serverProjectGuid;
        this._documentGuid = documentGuid;
        this._roleId = roleId;
    }

    /// <summary>
    /// Same exact-type check as the other records: a subclass instance with matching guids and role
    /// still compares unequal to this type.
    /// </summary>
    protected virtual Type EqualityContract
    {
        get { return typeof(GetChaotsourcingInformations_REQUEST); }
    }

    [ProtoMember(1)]
    public System.Guid serverProjectGuid { get =>_serverProjectGuid; init => _serverProjectGuid = value; }

    [ProtoMember(2)]
    public System.Guid documentGuid { get =>_documentGuid; init => _documentGuid = value; }

    /// <summary>
    /// Because the DefaultValue is 0, protobuf-net leaves roleId off the wire when it is 0. A
    /// reader that finds no tag 3 keeps the 0 set by the parameterless constructor, so 0
    /// round-trips unchanged.
    /// </summary>
    [ProtoMember(3)]
    [System.ComponentModel.DefaultValue(default(ushort))]
    public ushort roleId { get =>_roleId; init => _roleId = value; }

    /// <summary>
    /// All-default instance: both guids are Guid.Empty and roleId is 0.
    /// </summary>
    public GetChaotsourcingInformations_REQUEST() : this(default(System.Guid), default(System.Guid), default(ushort))
    {
    }

    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("GetChaotsourcingInformations_REQUEST");
        sb.Append(" { ");
        if (PrintMembers(sb)) {
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }

    /// <summary>
    /// roleId is printed in decimal through ushort.ToString, for example "roleId = 7".
    /// </summary>
    protected virtual bool PrintMembers(System.Text.StringBuilder builder)
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("serverProjectGuid = ");
        builder.Append(this.serverProjectGuid.ToString());
        builder.Append(", documentGuid = ");
        builder.Append(this.documentGuid.ToString());
        builder.Append(", roleId = ");
        builder.Append(this.roleId.ToString());
        return true;
    }

    public override int GetHashCode()
    {
        // Every field is a value type, so the hash depends only on the field values and the exact
        // type. Two requests with the same guids and role hash alike.
        return (((((System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + System.Collections.Generic.EqualityComparer<System.Guid>.Default.GetHashCode(this._serverProjectGuid)) * -1521134295) + System.Collections.Generic.EqualityComparer<System.Guid>.Default.GetHashCode(this._documentGuid)) * -1521134295) + System.Collections.Generic.EqualityComparer<ushort>.Default.GetHashCode(this._roleId);
    }

    /// <summary>
    /// Every field compares by value here, so two independently built requests with the same guids
    /// and role are equal.
    /// </summary>
    public virtual bool Equals(GetChaotsourcingInformations_REQUEST other)
    {
        return (ReferenceEquals(this, other) || (((((other != null) && EqualityContract == other.EqualityContract) && System.Collections.Generic.EqualityComparer<System.Guid>.Default.Equals(this._serverProjectGuid, other._serverProjectGuid)) && System.Collections.Generic.EqualityComparer<System.Guid>.Default.Equals(this._documentGuid, other._documentGuid)) && System.Collections.Generic.EqualityComparer<ushort>.Default.Equals(this._roleId, other._roleId)));
    }

    /// <summary>
    /// Every field is a value type, so the copy is fully independent of the original.
    /// </summary>
    protected GetChaotsourcingInformations_REQUEST(GetChaotsourcingInformations_REQUEST original)
    {
        this._serverProjectGuid = original._serverProjectGuid;
        this._documentGuid = original._documentGuid;
        this._roleId = original._roleId;
    }

    /// <summary>
    /// Out order is project guid, document guid, role id, the same as the positional constructor.
    /// </summary>
    public void Deconstruct(out System.Guid serverProjectGuid, out System.Guid documentGuid, out ushort roleId)
    {
        serverProjectGuid = this.serverProjectGuid;
        documentGuid = this.documentGuid;
        roleId = this.roleId;
    }
}
/// <summary>Retrieves diagnostic download infos</summary>
[ProtoContract()]
public record GetDiagnosticDownloadInfo_REQUEST
{
    /// <summary>
    /// Holds a ChallangePacket and two signature byte arrays. None are copied on construction, so a
    /// caller that reuses its buffers after building the request changes what this record holds.
    /// </summary>
    readonly RentaZo.Networking.Common.ServerProject.ChallangePacket _chPacket;
    readonly byte[] _challangeDataSignature;
    readonly byte[] _timeStampSignature;

    /// <summary>
    /// Order is packet, packet-data signature, timestamp signature. Deconstruct returns the values
    /// in the same order.
    /// </summary>
    public GetDiagnosticDownloadInfo_REQUEST(RentaZo.Networking.Common.ServerProject.ChallangePacket chPacket, byte[] challangeDataSignature, byte[] timeStampSignature)
    {
        this._chPacket = chPacket;
        this._challangeDataSignature = challangeDataSignature;
        this._timeStampSignature = timeStampSignature;
    }

    protected virtual Type EqualityContract
    {
        get { return typeof(GetDiagnosticDownloadInfo_REQUEST); }
    }

    /// <summary>Challange packet</summary>
    [ProtoMember(1)]
    [System.ComponentModel.DefaultValue(default(RentaZo.Networking.Common.ServerProject.ChallangePacket))]
    public RentaZo.Networking.Common.ServerProject.ChallangePacket chPacket { get =>_chPacket; init => _chPacket = value; }

    /// <summary>Signature of the chPacket data</summary>
    [ProtoMember(2)]
    public byte[] challangeDataSignature { get =>_challangeDataSignature; init => _challangeDataSignature = value; }

    /// <summary>Signature of the timestamp</summary>
    [ProtoMember(3)]
    public byte[] timeStampSignature { get =>_timeStampSignature; init => _timeStampSignature = value; }

    /// <summary>
    /// All-default instance: the packet and both signature arrays are null.
    /// </summary>
    public GetDiagnosticDownloadInfo_REQUEST() : this(default(RentaZo.Networking.Common.ServerProject.ChallangePacket), default(byte[]), default(byte[]))
    {
    }

    /// <summary>
    /// Output begins "GetDiagnosticDownloadInfo_REQUEST { " and ends " }", with PrintMembers
    /// filling the middle.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("GetDiagnosticDownloadInfo_REQUEST");
        sb.Append(" { ");
        if (PrintMembers(sb)) {
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }

    /// <summary>
    /// Both signatures print as the array type name, never their bytes. chPacket prints through its
    /// own ToString when it is not null, which is the nesting that the execution-stack check guards
    /// against.
    /// </summary>
    protected virtual bool PrintMembers(System.Text.StringBuilder builder)
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("chPacket = ");
        builder.Append(this.chPacket);
        builder.Append(", challangeDataSignature = ");
        builder.Append(this.challangeDataSignature);
        builder.Append(", timeStampSignature = ");
        builder.Append(this.timeStampSignature);
        return true;
    }

    public override int GetHashCode()
    {
        // The packet is hashed with whatever equality ChallangePacket defines. Both byte arrays
        // are hashed by reference, so equal signatures in different arrays usually give different
        // hashes.
        return (((((System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + System.Collections.Generic.EqualityComparer<RentaZo.Networking.Common.ServerProject.ChallangePacket>.Default.GetHashCode(this._chPacket)) * -1521134295) + System.Collections.Generic.EqualityComparer<byte[]>.Default.GetHashCode(this._challangeDataSignature)) * -1521134295) + System.Collections.Generic.EqualityComparer<byte[]>.Default.GetHashCode(this._timeStampSignature);
    }

    public virtual bool Equals(GetDiagnosticDownloadInfo_REQUEST other)
    {
        // Signatures compare by array reference: two requests holding byte-for-byte identical
        // signatures in separate arrays are not equal. A null array equals only another null.
        return (ReferenceEquals(this, other) || (((((other != null) && EqualityContract == other.EqualityContract) && System.Collections.Generic.EqualityComparer<RentaZo.Networking.Common.ServerProject.ChallangePacket>.Default.Equals(this._chPacket, other._chPacket)) && System.Collections.Generic.EqualityComparer<byte[]>.Default.Equals(this._challangeDataSignature, other._challangeDataSignature)) && System.Collections.Generic.EqualityComparer<byte[]>.Default.Equals(this._timeStampSignature, other._timeStampSignature)));
    }

    /// <summary>
    /// Copies references only: the copy shares the packet object and both signature arrays with the
    /// original.
    /// </summary>
    protected GetDiagnosticDownloadInfo_REQUEST(GetDiagnosticDownloadInfo_REQUEST original)
    {
        this._chPacket = original._chPacket;
        this._challangeDataSignature = original._challangeDataSignature;
        this._timeStampSignature = original._timeStampSignature;
    }

    /// <summary>
    /// Hands back the same packet and array instances the record holds, not copies.
    /// </summary>
    public void Deconstruct(out RentaZo.Networking.Common.ServerProject.ChallangePacket chPacket, out byte[] challangeDataSignature, out byte[] timeStampSignature)
    {
        chPacket = this.chPacket;
        challangeDataSignature = this.challangeDataSignature;
        timeStampSignature = this.timeStampSignature;
    }
}
/// <summary>Request for Settings xml of given documents</summary>
[ProtoContract()]
public record GetDocumentConfig_REQUEST
{
    /// <summary>
    /// A project guid plus an array of document guids. An empty array and a null array are distinct
    /// values for Equals, because arrays compare by reference.
    /// </summary>
    readonly System.Guid _projectGuid;
    readonly System.Guid[] _documentGuids;

    /// <summary>
    /// The document guid array is kept by reference, so the caller must not reuse it for another
    /// request while this one is still in use.
    /// </summary>
    public GetDocumentConfig_REQUEST(System.Guid projectGuid, System.Guid[] documentGuids)
    {
        this._projectGuid = projectGuid;
        this._documentGuids = documentGuids;
    }

    protected virtual Type EqualityContract
    {
        get { return typeof(GetDocumentConfig_REQUEST); }
    }

    /// <summary>Project Guid</summary>
    [ProtoMember(1)]
    public System.Guid projectGuid { get =>_projectGuid; init => _projectGuid = value; }

    /// <summary>Document Guids</summary>
    [ProtoMember(2)]
    [System.ComponentModel.DefaultValue(default(System.Guid[]))]
    public System.Guid[] documentGuids { get =>_documentGuids; init => _documentGuids = value; }

    /// <summary>
    /// All-default instance: Guid.Empty for the project and a null document array.
    /// </summary>
    public GetDocumentConfig_REQUEST() : this(default(System.Guid), default(System.Guid[]))
    {
    }

    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("GetDocumentConfig_REQUEST");
        sb.Append(" { ");
        if (PrintMembers(sb)) {
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }

    /// <summary>
    /// documentGuids prints as the array type name, so the text never lists which documents were
    /// requested.
    /// </summary>
    protected virtual bool PrintMembers(System.Text.StringBuilder builder)
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("projectGuid = ");
        builder.Append(this.projectGuid.ToString());
        builder.Append(", documentGuids = ");
        builder.Append(this.documentGuids);
        return true;
    }

    public override int GetHashCode()
    {
        // Two-step version of the shared combine: the type hash times -1521134295 plus the project
        // guid hash, times -1521134295 again, plus the array's reference hash.
        return ((((System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + System.Collections.Generic.EqualityComparer<System.Guid>.Default.GetHashCode(this._projectGuid)) * -1521134295) + System.Collections.Generic.EqualityComparer<System.Guid[]>.Default.GetHashCode(this._documentGuids));
    }

    public virtual bool Equals(GetDocumentConfig_REQUEST other)
    {
        // The project guid compares by value and the array by reference. Only the same array
        // instance, or null on both sides, satisfies the second test.
        return (ReferenceEquals(this, other) || (((((other != null) && EqualityContract == other.EqualityContract) && System.Collections.Generic.EqualityComparer<System.Guid>.Default.Equals(this._projectGuid, other._projectGuid)) && System.Collections.Generic.EqualityComparer<System.Guid[]>.Default.Equals(this._documentGuids, other._documentGuids))));
    }

    /// <summary>
    /// The copy shares the document guid array with the original.
    /// </summary>
    protected GetDocumentConfig_REQUEST(GetDocumentConfig_REQUEST original)
    {
        this._projectGuid = original._projectGuid;
        this._documentGuids = original._documentGuids;
    }

    /// <summary>
    /// Returns the stored array instance itself, so writes through it affect this record.
    /// </summary>
    public void Deconstruct(out System.Guid projectGuid, out System.Guid[] documentGuids)
    {
        projectGuid = this.projectGuid;
        documentGuids = this.documentGuids;
    }
}
/// <summary>Request for invariant document information</summary>
[ProtoContract()]
public record GetDocumentDetails_REQUEST
{
    /// <summary>
    /// Two guids and no reference types, so equality, hashing and copying all work purely on
    /// values.
    /// </summary>
    readonly System.Guid _projectGuid;
    readonly System.Guid _documentGuid;

    /// <summary>
    /// Stores both guids as given. Nothing here rejects Guid.Empty.
    /// </summary>
    public GetDocumentDetails_REQUEST(System.Guid projectGuid, System.Guid documentGuid)
    {
        this._projectGuid = projectGuid;
        this._documentGuid = documentGuid;
    }

    protected virtual Type EqualityContract
    {
        get { return typeof(GetDocumentDetails_REQUEST); }
    }

    /// <summary>Project Guid</summary>
    [ProtoMember(1)]
    public System.Guid projectGuid { get =>_projectGuid; init => _projectGuid = value; }

    /// <summary>Document Guid</summary>
    [ProtoMember(2)]
    public System.Guid documentGuid { get =>_documentGuid; init => _documentGuid = value; }

    /// <summary>
    /// All-default instance: both guids are Guid.Empty.
    /// </summary>
    public GetDocumentDetails_REQUEST() : this(default(System.Guid), default(System.Guid))
    {
    }

    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("GetDocumentDetails_REQUEST");
        sb.Append(" { ");
        if (PrintMembers(sb)) {
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }

    /// <summary>
    /// Guid.ToString uses the hyphenated "D" format, so a default instance prints both values as
    /// 00000000-0000-0000-0000-000000000000.
    /// </summary>
    protected virtual bool PrintMembers(System.Text.StringBuilder builder)
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("projectGuid = ");
        builder.Append(this.projectGuid.ToString());
        builder.Append(", documentGuid = ");
        builder.Append(this.documentGuid.ToString());
        return true;
    }

    public override int GetHashCode()
    {
        // Combines the type hash with the two guid hashes in declaration order, multiplying by
        // -1521134295 before each addition.
        return ((((System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + System.Collections.Generic.EqualityComparer<System.Guid>.Default.GetHashCode(this._projectGuid)) * -1521134295) + System.Collections.Generic.EqualityComparer<System.Guid>.Default.GetHashCode(this._documentGuid));
    }

    public virtual bool Equals(GetDocumentDetails_REQUEST other)
    {
        // Both guids compare by value, so any two requests naming the same project and document
        // are equal.
        return (ReferenceEquals(this, other) || (((((other != null) && EqualityContract == other.EqualityContract) && System.Collections.Generic.EqualityComparer<System.Guid>.Default.Equals(this._projectGuid, other._projectGuid)) && System.Collections.Generic.EqualityComparer<System.Guid>.Default.Equals(this._documentGuid, other._documentGuid))));
    }

    /// <summary>
    /// Guids are value types, so the copy is fully independent.
    /// </summary>
    protected GetDocumentDetails_REQUEST(GetDocumentDetails_REQUEST original)
    {
        this._projectGuid = original._projectGuid;
        this._documentGuid = original._documentGuid;
    }

    /// <summary>
    /// Out order is project guid, then document guid.
    /// </summary>
    public void Deconstruct(out System.Guid projectGuid, out System.Guid documentGuid)
    {
        projectGuid = this.projectGuid;
        documentGuid = this.documentGuid;
    }
}
/// <summary>Request for reading file bytes from a project</summary>
[ProtoContract()]
public record GetFileBytes_REQUEST
{
    /// <summary>
    /// A project guid, a file name, a 64-bit offset and a 32-bit count. The long offset can address
    /// positions past 2 GB, while the int count caps one request at int.MaxValue bytes. count
    /// travels as tag 5 and tag 4 is unused by this type; the tag number, not the declaration
    /// order, is what a peer matches.
    /// </summary>
    readonly System.Guid _serverProjectGuid;
    readonly string _fileName;
    readonly long _offset;
    readonly int _count;

    /// <summary>
    /// Order is guid, name, offset, count, the same order Deconstruct returns. No range check is
    /// made on offset or count.
    /// </summary>
    public GetFileBytes_REQUEST(System.Guid serverProjectGuid, string fileName, long offset, int count)
    {
        this._serverProjectGuid = serverProjectGuid;
        this._fileName = fileName;
        this._offset = offset;
        this._count = count;
    }

    protected virtual Type EqualityContract
    {
        get { return typeof(GetFileBytes_REQUEST); }
    }

    /// <summary>Server guid of the project</summary>
    [ProtoMember(1)]
    public System.Guid serverProjectGuid { get =>_serverProjectGuid; init => _serverProjectGuid = value; }

    /// <summary>The path of the file.</summary>
    [ProtoMember(2)]
    [System.ComponentModel.DefaultValue("")]
    public string fileName { get =>_fileName; init => _fileName = value; }

    /// <summary>Offset in the file.</summary>
    [ProtoMember(3)]
    [System.ComponentModel.DefaultValue(default(long))]
    public long offset { get =>_offset; init => _offset = value; }

    /// <summary>Max bytes to retrieve.</summary>
    [ProtoMember(5)]
    [System.ComponentModel.DefaultValue(default(int))]
    public int count { get =>_count; init => _count = value; }

    /// <summary>
    /// All-default instance: Guid.Empty, a null fileName, and offset and count of 0. Because of
    /// their DefaultValue, a 0 offset or count is left off the wire.
    /// </summary>
    public GetFileBytes_REQUEST() : this(default(System.Guid), default(string), default(long), default(int))
    {
    }

    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("GetFileBytes_REQUEST");
        sb.Append(" { ");
        if (PrintMembers(sb)) {
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }

    /// <summary>
    /// fileName is appended as a plain string, and a null name adds nothing, giving "fileName = ,
    /// offset = 0". offset and count print in decimal.
    /// </summary>
    protected virtual bool PrintMembers(System.Text.StringBuilder builder)
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("serverProjectGuid = ");
        builder.Append(this.serverProjectGuid.ToString());
        builder.Append(", fileName = ");
        builder.Append(this.fileName);
        builder.Append(", offset = ");
        builder.Append(this.offset.ToString());
        builder.Append(", count = ");
        builder.Append(this.count.ToString());
        return true;
    }

    public override int GetHashCode()
    {
        // Four-field combine. The string is hashed by EqualityComparer<string>.Default, which
        // gives 0 for null and is ordinal and case-sensitive otherwise.
        return (((((((System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + System.Collections.Generic.EqualityComparer<System.Guid>.Default.GetHashCode(this._serverProjectGuid)) * -1521134295) + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this._fileName)) * -1521134295) + System.Collections.Generic.EqualityComparer<long>.Default.GetHashCode(this._offset)) * -1521134295) + System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(this._count);
    }

    public virtual bool Equals(GetFileBytes_REQUEST other)
    {
        // File names compare ordinally and case-sensitively, so "a.txt" and "A.txt" make unequal
        // requests. Offset and count compare by value.
        return (ReferenceEquals(this, other) || (((((((other != null) && EqualityContract == other.EqualityContract) && System.Collections.Generic.EqualityComparer<System.Guid>.Default.Equals(this._serverProjectGuid, other._serverProjectGuid)) && System.Collections.Generic.EqualityComparer<string>.Default.Equals(this._fileName, other._fileName)) && System.Collections.Generic.EqualityComparer<long>.Default.Equals(this._offset, other._offset)) && System.Collections.Generic.EqualityComparer<int>.Default.Equals(this._count, other._count))));
    }

    /// <summary>
    /// Strings are immutable and the other fields are values, so sharing the name reference leaves
    /// the copy fully independent.
    /// </summary>
    protected GetFileBytes_REQUEST(GetFileBytes_REQUEST original)
    {
        this._serverProjectGuid = original._serverProjectGuid;
        this._fileName = original._fileName;
        this._offset = original._offset;
        this._count = original._count;
    }

    /// <summary>
    /// Out order is guid, file name, offset, count.
    /// </summary>
    public void Deconstruct(out System.Guid serverProjectGuid, out string fileName, out long offset, out int count)
    {
        serverProjectGuid = this.serverProjectGuid;
        fileName = this.fileName;
        offset = this.offset;
        count = this.count;
    }
}
/// <summary>Response to a get file bytes request</summary>
[ProtoContract()]
public record GetFileBytes_RESPONSE
{
    /// <summary>
    /// _returnValue backs the property named RETURN. The buffer array is kept by reference.
    /// </summary>
    readonly int _returnValue;
    readonly byte[] _buffer;

    /// <summary>
    /// The constructor parameter is named RETURN to match the property, while the field it fills is
    /// _returnValue.
    /// </summary>
    public GetFileBytes_RESPONSE(int RETURN, byte[] buffer)
    {
        this._returnValue = RETURN;
        this._buffer = buffer;
    }

    protected virtual Type EqualityContract
    {
        get { return typeof(GetFileBytes_RESPONSE); }
    }

    [ProtoMember(1)]
    [System.ComponentModel.DefaultValue(default(int))]
    public int RETURN { get =>_returnValue; init => _returnValue = value; }

    /// <summary>The buffer returned.</summary>
    [ProtoMember(2)]
    [System.ComponentModel.DefaultValue(default(byte[]))]
    public byte[] buffer { get =>_buffer; init => _buffer = value; }

    /// <summary>
    /// All-default instance: RETURN of 0 and a null buffer. Both match their DefaultValue, so
    /// neither is written when unchanged.
    /// </summary>
    public GetFileBytes_RESPONSE() : this(default(int), default(byte[]))
    {
    }

    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("GetFileBytes_RESPONSE");
        sb.Append(" { ");
        if (PrintMembers(sb)) {
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }

    /// <summary>
    /// The buffer prints as the array type name, so the returned file bytes never appear in the
    /// text.
    /// </summary>
    protected virtual bool PrintMembers(System.Text.StringBuilder builder)
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("RETURN = ");
        builder.Append(this.RETURN.ToString());
        builder.Append(", buffer = ");
        builder.Append(this.buffer);
        return true;
    }

    public override int GetHashCode()
    {
        // The int contributes its value and the buffer its reference, so two responses with equal
        // bytes in separate arrays usually hash differently.
        return ((((System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(this._returnValue)) * -1521134295) + System.Collections.Generic.EqualityComparer<byte[]>.Default.GetHashCode(this._buffer));
    }

    public virtual bool Equals(GetFileBytes_RESPONSE other)
    {
        // Responses are equal only if RETURN matches and both hold the same buffer instance, or
        // both hold null.
        return (ReferenceEquals(this, other) || (((((other != null) && EqualityContract == other.EqualityContract) && System.Collections.Generic.EqualityComparer<int>.Default.Equals(this._returnValue, other._returnValue)) && System.Collections.Generic.EqualityComparer<byte[]>.Default.Equals(this._buffer, other._buffer))));
    }

    /// <summary>
    /// The copy shares the buffer array, so writing into one response's bytes changes the other.
    /// </summary>
    protected GetFileBytes_RESPONSE(GetFileBytes_RESPONSE original)
    {
        this._returnValue = original._returnValue;
        this._buffer = original._buffer;
    }

    /// <summary>
    /// Returns the stored buffer itself rather than a copy.
    /// </summary>
    public void Deconstruct(out int RETURN, out byte[] buffer)
    {
        RETURN = this.RETURN;
        buffer = this.buffer;
    }
}
/// <summary>Request for getting a file&apos;s size.</summary>
[ProtoContract()]
public record GetFileSize_REQUEST
{
    /// <summary>
    /// Uses the same first two tags and types as GetFileBytes_REQUEST: the project guid as tag 1
    /// and the file name as tag 2, with an empty-string DefaultValue.
    /// </summary>
    readonly System.Guid _serverProjectGuid;
    readonly string _fileName;

    /// <summary>
    /// Stores the guid and name as given. Neither a null nor an empty name is rejected.
    /// </summary>
    public GetFileSize_REQUEST(System.Guid serverProjectGuid, string fileName)
    {
        this._serverProjectGuid = serverProjectGuid;
        this._fileName = fileName;
    }

    protected virtual Type EqualityContract
    {
        get { return typeof(GetFileSize_REQUEST); }
    }

    /// <summary>Server guid of the project</summary>
    [ProtoMember(1)]
    public System.Guid serverProjectGuid { get =>_serverProjectGuid; init => _serverProjectGuid = value; }

    /// <summary>The path of the file.</summary>
    [ProtoMember(2)]
    [System.ComponentModel.DefaultValue("")]
    public string fileName { get =>_fileName; init => _fileName = value; }

    /// <summary>
    /// All-default instance: Guid.Empty and a null fileName.
    /// </summary>
    public GetFileSize_REQUEST() : this(default(System.Guid), default(string))
    {
    }

    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("GetFileSize_REQUEST");
        sb.Append(" { ");
        if (PrintMembers(sb)) {
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }

    /// <summary>
    /// A null fileName adds nothing after "fileName = ".
    /// </summary>
    protected virtual bool PrintMembers(System.Text.StringBuilder builder)
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("serverProjectGuid = ");
        builder.Append(this.serverProjectGuid.ToString());
        builder.Append(", fileName = ");
        builder.Append(this.fileName);
        return true;
    }

    public override int GetHashCode()
    {
        // Combines the type hash, the guid hash and the ordinal string hash, where null counts as
        // 0.
        return ((((System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + System.Collections.Generic.EqualityComparer<System.Guid>.Default.GetHashCode(this._serverProjectGuid)) * -1521134295) + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this._fileName));
    }

    public virtual bool Equals(GetFileSize_REQUEST other)
    {
        // The guid compares by value and the name ordinally. Two null names are equal, but null
        // and "" are not.
        return (ReferenceEquals(this, other) || (((((other != null) && EqualityContract == other.EqualityContract) && System.Collections.Generic.EqualityComparer<System.Guid>.Default.Equals(this._serverProjectGuid, other._serverProjectGuid)) && System.Collections.Generic.EqualityComparer<string>.Default.Equals(this._fileName, other._fileName))));
    }

    /// <summary>
    /// The copy is independent, since the guid is a value and the string is immutable.
    /// </summary>
    protected GetFileSize_REQUEST(GetFileSize_REQUEST original)
    {
        this._serverProjectGuid = original._serverProjectGuid;
        this._fileName = original._fileName;
    }

    /// <summary>
    /// Out order is guid, then file name, matching the positional constructor.
    /// </summary>
    public void Deconstruct(out System.Guid serverProjectGuid, out string fileName)
    {
        serverProjectGuid = this.serverProjectGuid;
        fileName = this.fileName;
    }
}
