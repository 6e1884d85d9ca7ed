/*
 * Defines two node kinds for an element tree that carry more data than the XLIFF2Element base
 * takes. A segment keeps an identifier and a resegmenting flag. A unit keeps an identifier,
 * resegmenting and translate flags, and two dictionaries that callers fill after construction
 * through its add methods.
 */
using System;
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.XLIFF2
{
    [Serializable()]
    public class XLIFF2Segment : XLIFF2Element
    {
        internal bool canResegment { get; set; }
        internal string id { get; set; }

        public XLIFF2Segment(string name, XLIFF2Element parent, SectionTag.Types type, bool canResegment, string id) : base(name, parent, type)
        {
            this.canResegment = canResegment;
            this.id = id;
        }
    }

    [Serializable()]
    public class XLIFF2Unit : XLIFF2Element
    {
        public string unitId { get; set; }
        /// <summary>
        /// Created empty in the constructor and get-only, so it is never null and can't be
        /// replaced; addUnitData and addUnitNote fill the two dictionaries.
        /// </summary>
        public Dictionary<string, string> unitData { get; }
        public Dictionary<string, Dictionary<string, string>> unitNotes { get; }
        internal bool canResegment { get; set; }
        internal bool translate { get; set; }

        public XLIFF2Unit(string name, XLIFF2Element parent, SectionTag.Types type, string unitId, bool canResegment,
            bool translate) : base(name, parent, type)
        {
            this.unitId = unitId;
            this.canResegment = canResegment;
            this.translate = translate;
            unitData = new Dictionary<string, string>();
            unitNotes = new Dictionary<string, Dictionary<string, string>>();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the key is already present, so each key can
        /// be added only once per unit; addUnitNote follows the same rule.
        /// </summary>
        public void addUnitData(string key, string value)
        {
            unitData.Add(key, value);
        }

        public void addUnitNote(string key, Dictionary<string, string> value)
        {
            unitNotes.Add(key, value);
        }
    }
}
