using System;

namespace RentaZo.Common.LanguageTerminal
{
   public class PricingStrategyRanking
   {
      public static int CalculatePoints<T>(T value, T referenceValue, int pointForMatch, int pointForAny)
      {
         var result = compareValues(value, referenceValue);
         if (result == ComparisonResult.SameAsInProject)
         {
            return pointForMatch;
         }

         if (result == ComparisonResult.Any)
         {
            return pointForAny;
         }

         return 0;
      }

      private enum ComparisonResult
      {
         // In push rule: the value of property in the price list matches its counterpart in the project.
         // In pull rule: the value of property in the project matches its counterpart in the price list.
         SameAsInProject,
         // The price list contains "Any" for the given property.
         Any,
         // The value of property in the project differs from its counterpart in the price list. This would be an invalid situation which would
         // exclude the price list entirely.
         DifferentFromProject
      }

      private static ComparisonResult compareValues<T>(T value, T referenceValue)
      {
         if (value is null)
         {
            return ComparisonResult.Any;
         }

         if (value.Equals(referenceValue))
         {
            return ComparisonResult.SameAsInProject;
         }

         return ComparisonResult.DifferentFromProject;
      }
   }
}
