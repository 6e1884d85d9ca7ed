using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>The forums every server has, by their fixed Guids (values chosen here: no part of the first commit holds them).</summary>
    public static class BuiltInForumGuids
    {
        public static readonly Guid Projects = new Guid("00000000-0000-0000-0000-000000000001");
        public static readonly Guid Termbases = new Guid("00000000-0000-0000-0000-000000000002");
    }
}
