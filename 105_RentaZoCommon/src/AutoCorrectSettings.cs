/*
 * Holds the auto-correct options kept in an XML config file: whether smart quotes are on, which
 * named lists exist and whether each is in use, and which list was last chosen for each language
 * code. DeserializeXML loads that file, or on first run writes and returns defaults, and
 * SerializeXML writes the current state back to the same path.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using Bridarix.Utils;

namespace RentaZo.Common
{
   [Serializable]
   public class AutoCorrectListDescriptor
   {
      public string Name;
      public bool IsInUse;

      /// <summary>
      /// Lang is derived from Name, so it is left out of the XML. Splitting at '#' gives "X#de" →
      /// "de" and "X" → null, and with several '#' only the second piece is returned.
      /// </summary>
      [XmlIgnore]
      public string Lang
      {
         get
         {
            string[] parts = Name.Split(new char[] { '#' });
            if (parts.Length == 1)
               return null;
            return parts[1];
         }
      }

      /// <summary>
      /// The parameterless constructor lets the XML serializer create instances.
      /// </summary>
      public AutoCorrectListDescriptor()
      {
      }

      public AutoCorrectListDescriptor(string name, bool isInUse)
      {
         Name = name;
         IsInUse = isInUse;
      }
   }

   [Serializable]
   public class AutoCorrecLastSelection
   {
      public string LangCode;
      public string ListName;
      
      public AutoCorrecLastSelection()
      {
      }
   }

   [Serializable]
   public class AutoCorrectSettings
   {
      bool smartQuotesEnabled = true;
      List<AutoCorrecLastSelection> lastSelections = new List<AutoCorrecLastSelection>();
      List<AutoCorrectListDescriptor> autoCorrectLists = new List<AutoCorrectListDescriptor>() ;

      public bool SmartQuotesEnabled
      {
         get { return smartQuotesEnabled; }
         set { smartQuotesEnabled = value; }
      }

      public List<AutoCorrectListDescriptor> AutoCorrectLists
      {
         get { return autoCorrectLists; }
         set { autoCorrectLists = value; }
      }

      public List<AutoCorrecLastSelection> LastSelections
      {
         get { return lastSelections; }
         set { lastSelections = value; }
      }

      /// <summary>
      /// This is a linear search in which the first entry with a matching code wins; null means no
      /// list was recorded for that language.
      /// </summary>
      public string GetLastSelection(string langCode)
      {
         foreach (AutoCorrecLastSelection s in lastSelections)
            if (s.LangCode == langCode)
               return s.ListName;
         return null;
      }

      /// <summary>
      /// It updates the first matching entry in place or else appends one, so calls made through
      /// here keep one entry per language code.
      /// </summary>
      public void SetLastSelection(string langCode, string listName)
      {
         foreach (AutoCorrecLastSelection s in lastSelections)
            if (s.LangCode == langCode)
            {
               s.ListName = listName;
               return;
            }
         AutoCorrecLastSelection l = new AutoCorrecLastSelection();
         l.LangCode = langCode;
         l.ListName = listName;
         lastSelections.Add(l);
      }

      public static AutoCorrectSettings DeserializeXML()
      {
         FileInfo fi = new FileInfo(AutoCorrectControler.ConfigFilename);

         // On first run, a default with only the "RentaZo" list enabled is written to disk, so
         // later calls read the file instead.
         if (!fi.Exists)
         {
            AutoCorrectSettings newOptions = new AutoCorrectSettings();
            newOptions.AutoCorrectLists.Add( new AutoCorrectListDescriptor("RentaZo", true) );
            newOptions.SerializeXML();
            return newOptions;
         }

         // Because the cast uses as, a result of another type comes back as null rather than
         // throwing.
         AutoCorrectSettings options = SerializationHelper.DeserializeXML(typeof(AutoCorrectSettings), AutoCorrectControler.ConfigFilename) as AutoCorrectSettings;

         return options;
      }

      public void SerializeXML()
      {
         SerializationHelper.SerializeXML(this, AutoCorrectControler.ConfigFilename);
      }
   }
}
