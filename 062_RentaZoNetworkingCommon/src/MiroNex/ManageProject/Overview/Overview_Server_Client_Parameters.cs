/*
 * Defines the serializable contracts for a managed project's overview: parameters to archive or
 * export a project, and the data returned for display. OverviewClientData combines a
 * ProjectProgress, four document and deadline counts, and a list of users. Here User refers to the
 * class declared in this namespace, not the people-data User. All fields are readonly and set once
 * in the constructors.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Overview
   {
   [DataContract]
   public class ArchiveManagedProjectParams
      {
      [DataMember]
      public readonly Guid ProjectId;
      [DataMember]
      public readonly string ArchiveName;

      public ArchiveManagedProjectParams (Guid projectId, string archiveName)
         {
         ProjectId = projectId;
         ArchiveName = archiveName;
         }
      }

   [DataContract]
   public class ExportManagedProjectParams
      {
      [DataMember]
      public readonly Guid ProjectId;
      /// <summary>
      /// The client date travels as an unparsed string. Its format is whatever the caller sends,
      /// because nothing here validates it.
      /// </summary>
      [DataMember]
      public readonly string ClientDateString;

      public ExportManagedProjectParams (Guid projectId, string clientDateString)
         {
         ProjectId = projectId;
         ClientDateString = clientDateString;
         }
      }

   /// <summary>
   /// The four counts are independent integers. Nothing here checks that they add up to a total or
   /// that they are non-negative.
   /// </summary>
   [DataContract]
   public class OverviewClientData
      {
      [DataMember]
      public readonly ProjectProgress Progress;
      [DataMember]
      public readonly int DocumentNotStartedCount;
      [DataMember]
      public readonly int DocumentInProgressCount;
      [DataMember] 
      public readonly int DocumentFinishedCount;
      [DataMember]
      public readonly int DeadlineMissedCount;
      [DataMember]
      public readonly User[] Users;

      public OverviewClientData (ProjectProgress progress, int documentNotStartedCount, int documentInProgressCount,
         int documentFinishedCount, int deadlineMissedCount, User[] users)
         {
         Progress = progress;
         DocumentNotStartedCount = documentNotStartedCount;
         DocumentInProgressCount = documentInProgressCount;
         DocumentFinishedCount = documentFinishedCount;
         DeadlineMissedCount = deadlineMissedCount;
         Users = users;
         }
      }


   /// <summary>
   /// All is stored next to the per-stage counts, but no rule here keeps each count at or below
   /// All. A ratio such as TranslatorConfirmed / All must therefore guard against All being zero.
   /// </summary>
   [DataContract]
   public class ProjectProgress
      {
      [DataMember]
      public readonly int All;
      [DataMember]
      public readonly int TranslatorConfirmed;
      [DataMember]
      public readonly int Reviewer1Confirmed;
      [DataMember]
      public readonly int Reviewer2Confirmed;
      [DataMember]
      public readonly int Locked;

      public ProjectProgress (int all, int translatorConfirmed, int reviewer1Confirmed, int reviewer2Confirmed, int locked)
         {
         All = all;
         TranslatorConfirmed = translatorConfirmed;
         Reviewer1Confirmed = reviewer1Confirmed;
         Reviewer2Confirmed = reviewer2Confirmed;
         Locked = locked;
         }
      }
   
   /// <summary>
   /// Pairs a user's identity with that user's progress and a DeadlineMissed flag. One such entry
   /// fills the Users array of OverviewClientData.
   /// </summary>
   [DataContract]
   public class User
      {
      [DataMember]
      public readonly Guid Id;
      [DataMember]
      public readonly string Username;
      [DataMember]
      public readonly string FullName;
      [DataMember]
      public readonly UserProgressInfo ProgressInfo;
      [DataMember]
      public readonly Boolean DeadlineMissed;

      public User (Guid id, string username, string fullName, UserProgressInfo progressInfo, Boolean deadlineMissed)
         {
         Id = id;
         Username = username;
         FullName = fullName;
         ProgressInfo = progressInfo;
         DeadlineMissed = deadlineMissed;
         }
      }
   }
