/*
 * Supplies UI texts through one shared instance, asking the host environment first and falling
 * back to built-in English defaults. SetEnvironment must run before any lookup, because
 * GetResourceString dereferences the stored environment.
 */
using System.Collections.Generic;
using RentaZo.MTInterfaces;

namespace RentaZo.AmazonMT
{
  class LocalizationHelper
  {
    private LocalizationHelper () { }

    /// <summary>
    /// The instance is created once by the static field initializer; the private constructor blocks
    /// others.
    /// </summary>
    public static LocalizationHelper Instance { get { return instance; } }

    /// <summary>
    /// Replaces the environment for every caller of the shared instance, since there is only one
    /// instance.
    /// </summary>
    public void SetEnvironment (IEnvironment environment)
    {
      this.environment = environment;
    }

    public string GetResourceString ( string key )
    {
      // Texts are looked up in the environment under the fixed "AmazonMT" group.
      var s = environment.GetResourceString( "AmazonMT", key );
      // An empty result or the key echoed back with its prefix counts as missing. For example, key
      // "OkButton" returning "MTPlugin.AmazonMT.OkButton" yields "&OK". A key absent from the
      // defaults then throws KeyNotFoundException from the dictionary indexer.
      if ( string.IsNullOrEmpty( s ) || ( s == "MTPlugin.AmazonMT." + key ) )
        s = defaultTexts[ key ];

      return s;
    }

    /// <summary>
    /// Fallback texts keyed by the same names callers pass to GetResourceString; a new UI string
    /// needs an entry here to be safe when the environment lacks it.
    /// </summary>
    private Dictionary<string, string> defaultTexts = new Dictionary<string, string>
    {
      { "OptionsFormCaption", "Amazon Translate plugin settings" },
      { "OkButton", "&OK" },
      { "CancelButton", "&Cancel" },
      { "HelpButton", "&Help" },
      { "AmazonDetails", "Login details"},
      { "AccessKeyLabel", "&Access key" },
      { "LoginFailedWarning", "Could not log in. Check your keys." },
      { "Connecting", "Attempting login" },
      { "SecretKeyLabel", "&Secret access key" },
      { "RegionLabel", "&Region" },
      { "Terminology", "Terminology" },
      { "ImportButton", "&Import" },
      { "DeleteButton", "&Delete" },
      { "ConfirmCancelCaption", "Unsaved changes" },
      { "ConfirmCancelMessage", "There are unsaved changes in the settings. Do you wish to discard them?" },
      { "CSVFileNameFilter", "CSV files" },
      { "TranslationError", "Translation error." },
      { "BadCSVFormat.Message.Line1", "rentaZo could not import this CSV file. Make sure that the file’s name contains only letters from the English alphabet, numbers and hyphens; and that the file’s content is correctly formatted:" },
      { "BadCSVFormat.Message.Line2", "• source text goes into the first column,\r\n • target translations go into the next columns,\r\n • 2-character language codes (e.g. “en”, “fr”, “de”) go into the first row of each column, \r\n  • there are no empty cells in the source and target columns above the last filled cell." },
      { "BadCSVFormat.Message.Line3", "Also make sure that the file is smaller than 10MB, and contains maximum 10 target languages." },
      { "BadCSVFormat.Message.Line4", "If you are using an encryption key, make sure that its ARN is correct and its permissions are set correctly." },
      { "BadCSVFormat.Title", "Terminology import failed" },
      { "EncryptionKeyLabel", "&Encryption key (ARN)" },
      { "EncryptionHelpTooltip", "To encrypt terminology files with your own \"customer managed\" encryption key,\r\nenter the key's Amazon Resource Name (ARN).\r\nFrom now on, rentaZo will use this key to encrypt terminology files you upload." },
      { "FormattingAndFormality", "Formatting and formality" },
      { "FormattingAndTagsCheckBox", "Send &formatting and tags" },
      { "InsertRequiredTagsCheckBox", "Insert required &tags at the end of the translation" },
      { "RequestFormatLabel", "Request format:" },
      { "HTMLRadioButton", "&HTML" },
      { "XMLRadioButton", "&XML" },
      { "FormalityLabel", "Formality parameter:" },
      { "DefaultFormalityRadioButton", "Default" },
      { "FormalFormalityRadioButton", "Formal" },
      { "InformalFormalityRadioButton", "Informal" }
    };

    /// <summary>
    /// Null until SetEnvironment is called.
    /// </summary>
    private IEnvironment environment;

    private static LocalizationHelper instance = new LocalizationHelper();
  }
}
