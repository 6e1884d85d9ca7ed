/*
 * Protobuf enum for an LQA outcome: 0 passed, 1 failed.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA
{
    [ProtoContract]
    public enum LqaResultDto
    {
        [ProtoEnum]
        Passed=0,
        [ProtoEnum]
        Failed=1
    }

}
