using Bridarix.Utils.Serialization;
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace RentaZo.Networking.Common.ServerProject.DocumentSync
{
    /// <summary>
    /// Tartalmazza a kliens fővonalán lévő anyaggal kapcsolatos információt, hogy mik történtek meg vele a legutóbbi szinkronizáció óta. Ez alapján végezheti el a szinkronizációt
    /// a szerver.
    /// </summary>
    public class QuickSyncClientDocumentChanges : ICompactSerializable
    {
        /// <summary>
        /// Anyag egyedi azonosítója (kulcsa)
        /// </summary>
        public Guid DocumentGuid;

        /// <summary>
        /// A szerver utolsó időbélyeg értéke az szinkronizációból, amit az anyaggal kapcsolatban lekért a kliens. Ez alapján frissített
        /// anyagot küld vissza a szerver, majd a kliens elmenti a legutóbb kapott időbélyeget és azt használhatja a következő szinkronizáció alkalmával.
        /// </summary>
        public TimeStamp LastSyncServerTimeStamp;

        /// <summary>
        /// Becsatlakozási/szétcsatlakozási művelet legutóbbi sikeres elvégzésének időbélyegét tartalmazza. Ez a becsatlakozási/szétcsatlakozási művelet
        /// lefuttatásakor tesz be a kliens, valamint objektum szétcsatlakozásakor állítja vissza (ez utóbbi miatt null lehet).
        /// A szerverhez visszaküldött dokumentum ebben az esetben a kliens memóriájából lett visszaadva és ez felül is írja az időbélyegeket.
        /// </summary>
        public TimeStamp LastSplitJoinServerTimestamp;

        /// <summary>
        /// Referenciadokumentum LQA modell legutóbbi változásának időbélyegére vonatkozik, ha a kliens úgy tudja, hogy volt LQA modell változás.
        /// </summary>
        public TimeStamp LastLQAModelChangeServerTimestamp;

        /// <summary>
        /// Archivált anyagok forrásszöveg szerkezeteinek módosíthatóságát tiltó setting megváltozását adja vissza. A kliens kitiltja, amit akkor
        /// is meghív, ha archívum kiürítése elvégződött (tehát true veszi át a false helyét).
        /// </summary>
        public bool SourceEditingDisabled;

        /// <summary>
        /// Segmentum lezárás ("állapotfriss") visszafordíthatóságát tiltó setting megváltozását adja vissza.
        /// </summary>
        public bool SegmentLockingToggleDisabled;

        /// <summary>
        /// Az anyagban bekövetkezett sorokkal kapcsolatos változásokat tárolja. A null értékkel azonban több féle dolog kifejezhető:
        /// <br /><br />1. A szerver és a kliens komplett szinkronizációja történt meg utoljára az anyagon. Ebben az esetben csak a <see cref="LastSyncServerTimeStamp"/> értékének
        /// stimmelnie kell.
        /// <br /><br />2. A szinkronizáció szétcsatlakozási művelettel történt meg, ebben az esetben a szinkronizáció szempontjából egy teljesen kliens-oldali terület
        /// definiálódott, ahol a sorok módosításai a szerveren felesleges, hiszen senki más nem fogja használni a jövőben az anyagot.
        /// <br /><br />3. A kliens nem rendelkezik jelentési jogkörrel az anyagon, ekkor terjesztések csak kellenek más munkatársak számára. A szerver ebben a konstrkcióban
        /// egyszerűen a szerveren lementeni próbálja a legutóbbi szinkronizáció-zárolás eredményét (szinkronizációs azonosító, version stamp, amit nem szabad összekeverni
        /// a szinkronizációs (időbélyegekkel)).
        /// <br /><br />
        /// Tehát most rögtön az a kérdés kezelendő, hogy melyik módon maradunk. Hogyha sincs se változás a hozzá tartozó metaadatban, akkor rögtön visszatérhetünk null értékkel,
        /// ellenkező esetben a metaadat visszaküldése a szerver dolga.
        /// <br />Ha van kezelendő részletezett sorinformáció, akkor vissza kell térni a <see cref="TranslationRowImpl"/> példányokkal, amik tartalmazzák a szinkronizációs azonosítót
        /// is.
        /// </summary>
        public List<TranslationRowImpl> Rows;

        public QuickSyncClientDocumentChanges()
        { }

        /// <summary>
        /// Order after the header is DocumentGuid, Rows, LastSyncServerTimeStamp,
        /// LastSplitJoinServerTimestamp, then a skip region with the LQA timestamp. The reader must
        /// follow this exact sequence.
        /// </summary>
        public virtual void CompactSave(ByteBuffer buf)
        {
            // The first true argument enables the skip region used below, so fields added later
            // stay readable to older deserializers.
            CompactSerializationHelper ch = 
                new CompactSerializationHelper(buf, true, false);
            // An empty Rows list is not sent, so it arrives as null and is indistinguishable from
            // null on the receiving side.
            if (Rows != null && Rows.Count > 0) ch.SetFlag(1);
            if (this.LastSyncServerTimeStamp != null) ch.SetFlag(2);
            if (this.LastSplitJoinServerTimestamp != null) ch.SetFlag(3);
            if (this.LastLQAModelChangeServerTimestamp != null) ch.SetFlag(4);
            if (this.SourceEditingDisabled) ch.SetFlag(5);
            if (this.SegmentLockingToggleDisabled) ch.SetFlag(6);
            ch.SaveFlags();
            // DocumentGuid is always written, whatever the flags say.
            buf.WriteGUID(DocumentGuid);
            if (Rows != null && Rows.Count > 0) buf.CompactSaveArray(this.Rows, false);
            if (this.LastSyncServerTimeStamp != null) this.LastSyncServerTimeStamp.CompactSave(buf);
            if (this.LastSplitJoinServerTimestamp != null) this.LastSplitJoinServerTimestamp.CompactSave(buf);
           
            // skip older deserializers now, optional flags must be skipped then
            ch.StartSkipBytesRegion();
            if (this.LastLQAModelChangeServerTimestamp != null) this.LastLQAModelChangeServerTimestamp.CompactSave(buf);
            ch.EndSkipBytesRegion();
        }

        /// <summary>
        /// Boolean settings come straight from the header flags and consume no payload bytes.
        /// </summary>
        public QuickSyncClientDocumentChanges(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf);
            SourceEditingDisabled = ch.IsFlagSet(5);
            SegmentLockingToggleDisabled = ch.IsFlagSet(6);
            DocumentGuid = buf.ReadGUID();
            // Rows stays null when flag 1 is clear; see the Rows comment for what null means here.
            if (ch.IsFlagSet(1)) Rows = 
                new List<TranslationRowImpl>(buf.CreateAndCompactLoadArray(false, (b) => new TranslationRowImpl(b)));
            // Each timestamp is read only if its flag is set and in the same order it was written,
            // because a missing value takes no bytes.
            if (ch.IsFlagSet(2)) this.LastSyncServerTimeStamp = new TimeStamp(buf);
            if (ch.IsFlagSet(3)) this.LastSplitJoinServerTimestamp = new TimeStamp(buf);
            // The LQA timestamp is read only inside the skip region; anything later appended there
            // is skipped by SkipToEndOfSkipRegion.
            if (ch.GetSkipBytes()) 
            {
                if (ch.IsFlagSet(4)) this.LastLQAModelChangeServerTimestamp = new TimeStamp(buf);
                ch.SkipToEndOfSkipRegion();
            }
        }


    }
}
