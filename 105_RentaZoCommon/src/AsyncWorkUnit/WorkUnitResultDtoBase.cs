/*
 * Empty protobuf contract class that serves as the required base type for work-unit result DTOs.
 */
using ProtoBuf;

namespace RentaZo.Common.AsyncWorkUnit
{
    [ProtoContract]
    public class WorkUnitResultDtoBase
    {}
}
