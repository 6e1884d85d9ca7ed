/*
 * Combinable project attribute bits stored in a ushort; TemplateBased | Launched is 0x0A, and the
 * bits above 0x200 are unused.
 */
using System;

namespace RentaZo.Networking.Common.MiroNex.Common.Enums
{
    [Flags]
    public enum ProjectAttributes : ushort
    {
        None = 0x0,
        Autopilot = 0x1,
        TemplateBased = 0x2,
        WrappedUp = 0x4,
        Launched = 0x8,
        ContentConnected = 0x10,
        PackageCreationAllowed = 0x20,
        PackageBased = 0x40,
        AutomationTurnedOn = 0x80,
        AnyAutomatedAction = 0x100,
        LTConnected = 0x200
    }
}
