/*
 * Carries the settings for a new Muse. LocalMuse.Create turns them into a fresh MuseInfo with a
 * new Guid and version 1. The name is required, while the language pair is stored as given and may
 * be null.
 */
using System;
using Bridarix.Utils;
using Bridarix.Utils.Collections;
using Bridarix.Utils.Serialization;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;

namespace RentaZo.Muse
{
    /// <summary>
    /// Contains data for creating a new RentaZo Muse.
    /// </summary>
    public class MuseCreateInfo : HrCreateInfo
    {
		public readonly LangCodePair LangCodePair;

	    public MuseCreateInfo(string name, string description,
                    string authorInfo,
                    string clientId, string projectId, string defaultDomain, string defaultSubject, LangCodePair langCodePair)
            : base("", name, description, authorInfo, clientId, projectId, defaultDomain, defaultSubject, false)
        {
            // This check runs after the base constructor, and an empty name is rejected the same
            // way as a null one.
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            this.LangCodePair = langCodePair;
        }
	}
}
