/*
 * Muse exception that always carries code 999.
 */
using System;

namespace RentaZo.Muse
{
	[Serializable]
	public class MuseExclusionException : MuseException
    {
        public MuseExclusionException(string message) : base(message, 999) { }
    }
}
