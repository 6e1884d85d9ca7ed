/*
 * Plain record of one regex match inside a rule: its name, an optional group name, the bracket
 * index within the rule, the start and length of the match, and two flags. HasGroupName is true
 * only when the group name is non-empty.
 */
using System;

namespace RentaZo.TranslationEnvironment.VeldeViklation
{
	public class RegexMatchResult
	{
		public bool IsCLType;
		public bool IsNegative;
		public string Name;
		public string GroupName;
		public ushort BracketIndexInRule;
		public ushort MatchStartIndex;
		public ushort MatchLength;

		public bool HasGroupName
		{
			get
			{
				return !String.IsNullOrEmpty(GroupName);
			}
		}

		public RegexMatchResult(bool type, string name, string groupName, ushort bracketIndexInRule,
			ushort matchStartIndex, ushort matchLength, bool isNegative)
		{
			IsCLType = type;
			Name = name;
			BracketIndexInRule = bracketIndexInRule;
			MatchStartIndex = matchStartIndex;
			MatchLength = matchLength;
			GroupName = groupName;
			IsNegative = isNegative;
		}
	}
}
