/*
 * Holds one translation memory's id, name, default-settings switch and good-match threshold, and
 * writes them in compact form: a flag header carrying UseDefaultTmSettings, then Id, Name and
 * GoodMatchThreshold in that order.
 */
using Bridarix.Utils.Serialization;
using System;

namespace RentaZo.Project.Reports.AnalysisWithMT
{
    [Serializable]
    public class TmInfoForAnalysisWithMt : ICompactSerializable
    {
        private const int FLAG_UseDefaultTmSettings = 1;

        public TmInfoForAnalysisWithMt() { }

        public Guid Id { get; set; }

        public string Name { get; set; }


        public bool UseDefaultTmSettings { get; set; }

        public int GoodMatchThreshold { get; set; }

        #region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);

            helper.SetFlag_Bool(this.UseDefaultTmSettings, FLAG_UseDefaultTmSettings);

            helper.SaveFlags();

            buf.WriteGUID(this.Id);
            buf.WriteString(this.Name);

            buf.WriteInt(this.GoodMatchThreshold);
        }

        public TmInfoForAnalysisWithMt(ByteBuffer buf)
        {
            // Reads the fields in the order CompactSave writes them; any trailing skip region is
            // jumped over, so fields appended by a later writer do not break this reader.
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            this.UseDefaultTmSettings= helper.IsFlagSet(FLAG_UseDefaultTmSettings);

            this.Id = buf.ReadGUID();
            this.Name = buf.ReadString();

            this.GoodMatchThreshold = buf.ReadInt();

            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }

        #endregion
    }
}
