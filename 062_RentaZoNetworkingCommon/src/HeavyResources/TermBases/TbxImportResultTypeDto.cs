/*
 * Protobuf enum of TBX import outcomes: 0 and 1 are successes, and 2 to 9 are failures such as a
 * missing file, a bad zip, DTD errors or an existing termbase. Values travel as numbers.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TermBases
{
    [ProtoContract]
    public enum TbxImportResultTypeDto
    {
        [ProtoEnum]
        Success = 0,
        [ProtoEnum]
        SuccessWithWarning = 1,
        [ProtoEnum]
        MissingTbx = 2,
        [ProtoEnum]
        MissingXcs = 3,
        [ProtoEnum]
        InvalidZip = 4,
        [ProtoEnum]
        InvalidXcsReference = 5,
        [ProtoEnum]
        TbxDtdError = 6,
        [ProtoEnum]
        XcsDtdError = 7,
        [ProtoEnum]
        TbAlreadyExists = 8,
        [ProtoEnum]
        OtherError = 9
    }
}
