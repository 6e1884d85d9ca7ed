/*
 * Fixed string keys, each naming one option for disconnecting a project, so every caller shares
 * one spelling.
 */
namespace RentaZo.Project.LogicAndData.RecycleBin
{
    static class LTProjectDisconnectOptions
    {
        public const string Cancel = "cancel";
        public const string Delete = "delete";
        public const string KeepCancelled = "keepCancelled";
        public const string KeepClosed = "keepClosed";
    }
}
