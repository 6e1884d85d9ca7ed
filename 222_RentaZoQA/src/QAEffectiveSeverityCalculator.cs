/*
 * Turns a check's default severity into the severity to report. Fixed defaults ignore the user's
 * configuration, while CanChange defaults ask it, with the default as the fallback. Any other enum
 * value throws NotImplementedException.
 */
using System;

namespace RentaZo.QA
{
	internal static class QAEffectiveSeverityCalculator
	{
		public static QASeverity GetEffectiveSeverity(QADefaultSeverity defaultSeverity, QASeverityConfiguration userSeverityConfiguration, int generatorAndCheckCode)
		{
			switch (defaultSeverity)
			{
				case QADefaultSeverity.Error_Fixed:
					return QASeverity.Error;
				case QADefaultSeverity.Warning_Fixed:
					return QASeverity.Warning;
				case QADefaultSeverity.Error_CanChange:
					return userSeverityConfiguration.GetEffectiveSeverity(generatorAndCheckCode, QASeverity.Error);
				case QADefaultSeverity.Warning_CanChange:
					return userSeverityConfiguration.GetEffectiveSeverity(generatorAndCheckCode, QASeverity.Warning);
				default:
					throw new NotImplementedException();
			}
		}
	}
}
