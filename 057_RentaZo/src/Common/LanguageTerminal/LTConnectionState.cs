/*
 * Defines three connection states; NotRegistered is zero, the default value.
 */
using System;

namespace RentaZo.Common.LanguageTerminal
{
    [Serializable]
    public enum LTConnectionState
    {
        NotRegistered,
        Connected,
        BrokenLost
    }
}
