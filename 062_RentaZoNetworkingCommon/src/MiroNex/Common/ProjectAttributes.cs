namespace RentaZo.Networking.Common.MiroNex.Common
{
    using System;

    /// <summary>
    /// The attributes of a project
    /// </summary>
    /// <remarks>
    /// They are distinct powers of 2 for easier bit comparison. (They're also in ascending
    /// order arbitrarily.)
    /// </remarks>
    [Flags]
    public enum ProjectAttributes : ushort
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// Autopilot project
        /// </summary>
        Autopilot = 1,

        /// <summary>
        /// Template-based project
        /// </summary>
        TemplateBased = 2,

        /// <summary>
        /// Project wrapped up
        /// </summary>
        WrappedUp = 4,

        /// <summary>
        /// Project launched
        /// </summary>
        Launched = 8,

        /// <summary>
        /// Content-connected project.
        /// </summary>
        ContentConnected = 16,

        /// <summary>
        /// Project has package creation turned on.
        /// </summary>
        PackageCreationAllowed = 32,

        /// <summary>
        /// Project is created from a package
        /// </summary>
        PackageBased = 64,

        /// <summary>
        /// Project has workflow automation turned on, either because it's autopilot project or it's a project with automation turned on.
        /// </summary>
        AutomationTurnedOn = 128,

        /// <summary>
        /// Project has any automated action defined. If false, the project is purely manual.
        /// </summary>
        AnyAutomatedAction = 256,

        /// <summary>
        /// Project is connected to an LT backend, as well.
        /// </summary>
        LTConnected = 512
    }
}
