/*
 * Implements the MT plugin environment interface by holding the UI language string given to the
 * constructor and returning it unchanged.
 */
using System;
using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.MT
{
    public class MTEnvironment : IEnvironment
    {
        private String uiLang;

        public MTEnvironment(String lang)
        {
            this.uiLang = lang;
        }

        public string UILang
        {
            get
            {
                return uiLang;
            }
        }
    }
}
