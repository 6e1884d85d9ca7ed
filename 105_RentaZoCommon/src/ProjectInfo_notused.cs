/*
 * An abstract serializable base that carries a RuntimeInfo of per-process state. RTI is skipped by
 * binary serialization, and each RuntimeInfo field is skipped by both binary and XML
 * serialization, so none of it survives a save and load.
 */
using System;
using Bridarix.Utils.Threading;

namespace RentaZo.Common
{
   [Serializable]
   public abstract class ProjectInfo_notused
   {
      [NonSerialized]
      public RuntimeInfo RTI;
     
      public class RuntimeInfo
      {
         [NonSerialized]
         [System.Xml.Serialization.XmlIgnore]
         public DateTime TimeOfLastAccess;

         [NonSerialized]
         [System.Xml.Serialization.XmlIgnore]
         public NamedSystemLock NamedSystemLock;
								 
         [NonSerialized]
         [System.Xml.Serialization.XmlIgnore]
         public int UseCount;

         [NonSerialized]
         [System.Xml.Serialization.XmlIgnore]
         public Exception ExceptionObject;
								 
         /// <summary>
         /// PartOfProject starts true for each new RuntimeInfo.
         /// </summary>
         [NonSerialized]
         [System.Xml.Serialization.XmlIgnore]
         public bool PartOfProject = true;
      }
   }
}
