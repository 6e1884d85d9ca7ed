/*
 * Gathers insertion and deletion change-track sections into two lists that start empty and only
 * grow; HoldsChangeTrackData is true once either list has an item.
 */
using System.Collections.Generic;

namespace RentaZo.DocConverters.SDLXLIFF
{
   internal class ChangeTrackSectionCollection
   {
      public List<DocConverterFramework.Sdk.ChangeTrackSection> Insertions { get; private set; }
      public List<DocConverterFramework.Sdk.ChangeTrackSection> Deletions { get; private set; }

      public ChangeTrackSectionCollection()
      {
         Insertions = new List<DocConverterFramework.Sdk.ChangeTrackSection>();
         Deletions = new List<DocConverterFramework.Sdk.ChangeTrackSection>();
      }

      public bool HoldsChangeTrackData
      {
         get { return Insertions.Count > 0 || Deletions.Count > 0; }
      }

      /// <summary>
      /// Items are appended in the given order with duplicates kept; AddRange throws
      /// ArgumentNullException if either list is null, and if only deletions is null the insertions
      /// have already been added.
      /// </summary>
      public void AddChangeTrackSectionData(List<DocConverterFramework.Sdk.ChangeTrackSection> insertions, List<DocConverterFramework.Sdk.ChangeTrackSection> deletions)
      {
         Insertions.AddRange(insertions);
         Deletions.AddRange(deletions);
      }
   }
}
