/*
 * Static lookup tables pairing convenience project-template resources with default template
 * resources by GUID, plus display names and descriptions, and a check whether a resource file was
 * modified after it was created. The two mapping dictionaries are inverses of each other over the
 * same three pairs, so editing one pair means editing both, and the GUID sets must stay consistent
 * with the dictionary keys.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.Common.ResFx
{
    public static class ProjectTemplateConvenienceResourceHelper
    {
        public static readonly HashSet<Guid> ConvenienceResourceGuids = new HashSet<Guid> {
          new Guid("b83c31cc-e153-40d3-850d-0b989f6dd277"), //ContentConnector,
          new Guid("667a353d-f9c6-4a67-8c04-21c5a8f571ac"), //TMLangPairTBLangPair,
          new Guid("f4c27558-81f8-4ede-97c0-1ddf6c6563ff")  //TMForClientAndTemplate
        };

        /// <summary>
        /// Same three GUIDs as the values of ConvenienceDefaultResourceGuidMapping and the keys of
        /// DefaultConvenienceResourceGuidMapping.
        /// </summary>
        public static readonly HashSet<Guid> DefaultResourceGuids = new HashSet<Guid> {
          new Guid("16000000-0000-0000-0000-00000d3e9b19"),
          new Guid("16000000-0000-0000-0000-00001b46f17c"),
          new Guid("16000000-0000-0000-0000-00000973948b"),
        };

        public static Dictionary<Guid, string> ConvenienceResourceNames = new Dictionary<Guid, string>
        {
            [new Guid("b83c31cc-e153-40d3-850d-0b989f6dd277")] /*ContentConnector,*/ = "Content connector",
            [new Guid("667a353d-f9c6-4a67-8c04-21c5a8f571ac")] /*TMLangPairTBLangPair,*/ = "One TM and one TB per language pair",
            [new Guid("f4c27558-81f8-4ede-97c0-1ddf6c6563ff")]  /*TMForClientAndTemplate*/ = "One TM per client template"
        };

        /// <summary>
        /// Covers only two of the three default GUIDs; the indexer throws KeyNotFoundException for
        /// a GUID without an entry, while TryGetValue returns false.
        /// </summary>
        public static Dictionary<Guid, string> DefaultResourceDescriptions = new Dictionary<Guid, string>
        {
            [new Guid("16000000-0000-0000-0000-00001b46f17c")] = "Use this template if you are collecting all translations and terminology for a language pair in one place.",
            [new Guid("16000000-0000-0000-0000-00000973948b")] = "This template will import your documents, preselect your TMs and term bases, and run analysis and pre-translation."
        };

        public static Dictionary<Guid, Guid> ConvenienceDefaultResourceGuidMapping = new Dictionary<Guid, Guid>
        {
            [new Guid("b83c31cc-e153-40d3-850d-0b989f6dd277")] /*ContentConnector,*/= new Guid("16000000-0000-0000-0000-00000d3e9b19"),
            [new Guid("667a353d-f9c6-4a67-8c04-21c5a8f571ac")] /*TMLangPairTBLangPair,*/ = new Guid("16000000-0000-0000-0000-00001b46f17c"),
            [new Guid("f4c27558-81f8-4ede-97c0-1ddf6c6563ff")] /*TMForClientAndTemplate*/ = new Guid("16000000-0000-0000-0000-00000973948b")
        };

        public static Dictionary<Guid, Guid> DefaultConvenienceResourceGuidMapping = new Dictionary<Guid, Guid>
        {
            [new Guid("16000000-0000-0000-0000-00000d3e9b19")]  = new Guid("b83c31cc-e153-40d3-850d-0b989f6dd277") /*ContentConnector,*/,
            [new Guid("16000000-0000-0000-0000-00001b46f17c")] = new Guid("667a353d-f9c6-4a67-8c04-21c5a8f571ac") /*TMLangPairTBLangPair,*/ ,
            [new Guid("16000000-0000-0000-0000-00000973948b")] = new Guid("f4c27558-81f8-4ede-97c0-1ddf6c6563ff") /*TMForClientAndTemplate*/
        };

        /// <summary>
        /// Treats a file as changed when its creation and last-write times differ by more than 5
        /// seconds in either direction; for example a write 3 seconds after creation counts as
        /// unchanged, 6 seconds as changed.
        /// </summary>
        public static bool ResourceHasChanged(FileInfo resourceFileInfo) {
            return Math.Abs(resourceFileInfo.CreationTimeUtc.Subtract(resourceFileInfo.LastWriteTimeUtc).TotalSeconds) > 5;
        }
    }
}
