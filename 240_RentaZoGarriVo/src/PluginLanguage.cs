/*
 * Pairs a language code with its display name on a two-item tuple, so equality and hashing compare
 * both strings.
 */
using System;
using RentaZo.GarriVo.GarriVoAPI;

namespace RentaZo.GarriVo
{
    public class PluginLanguage : Tuple<String, String>
    {
        public PluginLanguage(String ID, String Name) : base(ID, Name)
        {

        }

        /// <summary>
        /// ID reads Item1 and Name reads Item2, and neither can change after construction.
        /// </summary>
        public String ID
        {
            get
            {
                return this.Item1;
            }
        }

        public String Name
        {
            get
            {
                return this.Item2;
            }
        }
    }
}
