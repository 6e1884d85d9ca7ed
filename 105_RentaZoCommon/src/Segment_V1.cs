/*
 * Converts the serialized V1 segment format into the current Segment types.
 * SegmentCollection_V1.Convert maps each element through Segment_V1.Convert, which copies the
 * text, tags, formatting and comment and recurses into the original segment.
 * SegmentPart_V1.Convert maps each tag, carrying End over as pos.
 */
using System;

namespace RentaZo.Common
{
   [Serializable]
   public class SegmentCollection_V1 : System.Collections.CollectionBase
   {
      public SegmentCollection Convert()
      {
         SegmentCollection result = new SegmentCollection();
         // The foreach casts each element to Segment_V1, so an item of any other type throws
         // InvalidCastException.
         foreach (Segment_V1 seg in this)
         {
            result.Add(seg.Convert());
         }
         return result;
      }
   }

   [Serializable]
   public class Segment_V1
   {
      string text = "";
      SegmentPart_V1[] segmentParts = null;
      bool enterForcedEnd = false;
      CharFormat[] charFormats = new CharFormat[0];
      public string Comment = "";
      public Segment_V1 original = null;
      public System.Collections.ArrayList SplitPosList = null;

      public Segment Convert()
      {
         Segment result = new Segment();
         result.resetText(this.text);

         // A null segmentParts array adds no tags.
         if (this.segmentParts != null)
         {
            foreach (SegmentPart_V1 part_V1 in this.segmentParts)
            {
               result.AddTag(part_V1.Convert());
            }
         }

         result.CharFormats = this.charFormats;
         result.EnterForcedEnd = this.enterForcedEnd;

         // Recursion converts the whole chain of originals, and a null original ends it.
         result.original = (original == null) ? null : original.Convert();

         result.Comment = this.Comment;
         result.SplitPosList = this.SplitPosList;
         result.RemoveAllNoSplitJoinReasons();

         return result;
      }
   }

   [Serializable]
   public struct SegmentPart_V1
   {
      public string PartID;
      public int End;
      public bool HasFollowingObject;

      public SegmentPart Convert()
      {
         SegmentPart result = new SegmentPart();
         result.PartID = this.PartID;
         result.pos = this.End;
         result.HasFollowingObject = this.HasFollowingObject;
         return result;
      }
   }
}
