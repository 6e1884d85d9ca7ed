/*
 * Read-only value pairing a list of language strings with the current region; the constructor
 * keeps both references as given.
 */
using System.Collections.Generic;

namespace RentaZo.AGTPlugin.ApiEntities
{
    public readonly struct AuthenticationResult
    {
        public List<string> Languages { get; }
        public SettingRegion CurrentRegion { get; }

        public AuthenticationResult(List<string> languages, SettingRegion currentRegion)
        {
            Languages = languages;
            CurrentRegion = currentRegion;
        }
    }
}
