/*
 * Holds one regex-match rule: a warning type, a source pattern, a target pattern or replacement, a
 * correction, a description and a tags flag. Equality and hashing treat null and empty strings as
 * the same value. A helper class maps each warning type to whether its target string is a pattern
 * and whether a correction may be offered.
 */
using RentaZo.Common.Resources;
using System;
using System.Xml.Serialization;
namespace RentaZo.QA {
  [Serializable]
  public class RegexMatchRuleOptions : IEquatable<RegexMatchRuleOptions> {

    public enum RegexMatchType {

      /// <summary>
      /// The first seven names take values 0 to 6 in order, so ForbiddenRegex is 0 and
      /// ForbiddenMatchInTarget is 6.
      /// </summary>
      ForbiddenRegex,

      MissingRegex,

      CountsOfRegexDiffer,

      MissingReplacement,

      ForbiddenReplacement,

      CountsOfReplacementDiffer,

      ForbiddenMatchInTarget,

      // The older settings page's name for the rule with a target pattern only (no source pattern).
      TargetPatternBadRule = ForbiddenMatchInTarget,

      // Names the newer RegexMatch checker uses for the same rule types.
      Forbidden_OneMatchingSourcePlainTextPattern = ForbiddenRegex,
      /// <summary>
      /// Each alias shares its value with an original name, so a switch can hold only one case per
      /// value; the helpers below list the original names, and alias values fall into the same
      /// cases.
      /// </summary>
      Required_OneMatchingSourcePlainTextPattern = MissingRegex,
      EqualNoOfOccurrences_BetweenSourceAndTargetPlainTextPatterns = CountsOfRegexDiffer,
      Required_OneMatchingTargetPlainTextPatternWithReplacement = MissingReplacement,
      Forbidden_OneMatchingTargetPlainTextPatternWithReplacement = ForbiddenReplacement,
      EqualNoOfOccurrences_BetweenSourcePlainTextPatternAndTargetPlainTextPatternWithReplacement = CountsOfReplacementDiffer,
      Forbidden_OneMatchingTargetPlainTextPattern = ForbiddenMatchInTarget
    }

    private RegexMatchType warningType;

    private string sourceRegex;

    private string targetRegexOrReplacement;

    private string correction;

    private string description;

    private bool tagsExpanded;


    public RegexMatchType WarningType {
      get { return warningType; }
      set {
        warningType = value;
      }
    }

    public string SourceRegex {
      get { return sourceRegex; }
      set { sourceRegex = value; }
    }

    public string TargetRegexOrReplacement {
      get { return targetRegexOrReplacement; }
      set { targetRegexOrReplacement = value; }
    }

    public string Correction {
      get { return correction; }
      set { correction = value; }
    }

    public string Description {
      get { return description; }
      set { description = value; }
    }

    public bool TagsExpanded {
      get { return tagsExpanded; }
      set { tagsExpanded = value; }
    }


    public bool Equals( RegexMatchRuleOptions obj ) {

      if ( obj == null )
        return false;

      else {

        // The enum value and the flag are compared directly, and the four strings go through
        // stringEqualsOrNull so that null and empty match.
        if ( this.WarningType.Equals( obj.WarningType ) && this.TagsExpanded.Equals( obj.TagsExpanded )
          && stringEqualsOrNull( this.SourceRegex, obj.SourceRegex ) && stringEqualsOrNull( this.TargetRegexOrReplacement, obj.TargetRegexOrReplacement )
          && stringEqualsOrNull( this.Correction, obj.Correction ) && stringEqualsOrNull( this.Description, obj.Description ) )
          return true;
        else
          return false;

      }

    }

    private bool stringEqualsOrNull( string s1, string s2 ) {
      // Worked cases: null and "" give true; "a" and "a" give true; null and "a" give false
      // because the first part needs s1 non-null and the second needs both empty.
      return ( s1 != null && s1.Equals( s2 ) ) || ( ( string.IsNullOrEmpty( s1 ) ) && ( string.IsNullOrEmpty( s2 ) ) );
    }


    public override bool Equals( object obj ) {
      return Equals( obj as RegexMatchRuleOptions );
    }

    public override int GetHashCode() {

      // Null or empty strings add 0, matching Equals, which treats them as equal; the flag adds 1
      // for true and 0 for false.
      return WarningType.GetHashCode() ^ ( ( !string.IsNullOrEmpty( SourceRegex ) ) ? SourceRegex.GetHashCode() : 0 ) ^ ( ( !string.IsNullOrEmpty( TargetRegexOrReplacement ) ) ? TargetRegexOrReplacement.GetHashCode() : 0 ) ^ ( ( !string.IsNullOrEmpty( Correction ) ) ? Correction.GetHashCode() : 0 ) ^ ( ( !string.IsNullOrEmpty( Description ) ) ? Description.GetHashCode() : 0 ) ^ ( ( TagsExpanded.GetHashCode() ) );

    }

  }

  public static class RegexMatchRuleOptionsHelper {

    /// <summary>
    /// Returns true for the four types whose target string is a pattern and false for the three
    /// replacement types; any value outside 0 to 6, such as (RegexMatchType)7, throws.
    /// </summary>
    public static bool IsWarningTypeTargetRegex( RegexMatchRuleOptions.RegexMatchType warningType ) {

      switch ( warningType ) {

        case RegexMatchRuleOptions.RegexMatchType.ForbiddenRegex:
          return true;

        case RegexMatchRuleOptions.RegexMatchType.MissingRegex:
          return true;

        case RegexMatchRuleOptions.RegexMatchType.CountsOfRegexDiffer:
          return true;

        case RegexMatchRuleOptions.RegexMatchType.ForbiddenMatchInTarget:
          return true;

        case RegexMatchRuleOptions.RegexMatchType.MissingReplacement:
          return false;

        case RegexMatchRuleOptions.RegexMatchType.ForbiddenReplacement:
          return false;

        case RegexMatchRuleOptions.RegexMatchType.CountsOfReplacementDiffer:
          return false;

        default:
          throw new Exception( "Invalid regex warning tpye" );

      }//switch

    }

    /// <summary>
    /// Returns true only for the three Forbidden types; the Missing and Counts types return false,
    /// and values outside the enum throw.
    /// </summary>
    public static bool IsWarningCorrectionEnabled( RegexMatchRuleOptions.RegexMatchType warningType ) {

      switch ( warningType ) {

        case RegexMatchRuleOptions.RegexMatchType.ForbiddenRegex:
          return true;

        case RegexMatchRuleOptions.RegexMatchType.ForbiddenReplacement:
          return true;

        case RegexMatchRuleOptions.RegexMatchType.ForbiddenMatchInTarget:
          return true;

        case RegexMatchRuleOptions.RegexMatchType.MissingRegex:
          return false;

        case RegexMatchRuleOptions.RegexMatchType.CountsOfRegexDiffer:
          return false;

        case RegexMatchRuleOptions.RegexMatchType.MissingReplacement:
          return false;

        case RegexMatchRuleOptions.RegexMatchType.CountsOfReplacementDiffer:
          return false;

        default:
          throw new Exception( "Invalid regex warning tpye" );

      }//switch

    }
  }
}
