/*
 * Six positional values, ImportAsEdited at 0 through ImportAsConfirmedByReviewer2 at 5;
 * DoNotImport is 2 because it sits third.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MuLiDelimited
{
    [ProtoContract]
    public enum TargetImportModeDto
    {
        [ProtoEnum] ImportAsEdited,
        [ProtoEnum] ImportAsConfirmedAndLocked,
        [ProtoEnum] DoNotImport,
        [ProtoEnum] ImportAsConfirmedByTranslator,
        [ProtoEnum] ImportAsConfirmedByReviewer1,
        [ProtoEnum] ImportAsConfirmedByReviewer2
    }
}
