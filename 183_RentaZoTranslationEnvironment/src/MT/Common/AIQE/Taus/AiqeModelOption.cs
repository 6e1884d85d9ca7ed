/*
 * Immutable selectable model option; ToString returns Label, so list controls that call ToString
 * show the label.
 */
using System;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus
{
    public sealed class AiqeModelOption
    {
        public string Uid { get; }
        public string Version { get; }
        public bool IsDefault { get; }
        public string Label { get; }

        /// <summary>
        /// Uid "m1" with version "2" gives "m1@2"; a null version gives the bare uid.
        /// </summary>
        public string Value => Version != null ? Uid + "@" + Version : Uid;

        public AiqeModelOption(string uid, string version, bool isDefault, string label)
        {
            Uid = uid;
            Version = version;
            IsDefault = isDefault;
            Label = label;
        }

        public override string ToString() => Label;
    }
}
