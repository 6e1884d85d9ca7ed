/*
 * Copies the translation options between the persisted user settings and an XTranslateParams
 * object. Enum fields are stored as integers, so Load casts them back and Save casts them to int,
 * which makes the two methods inverses only while the enums' underlying values stay the same.
 */
namespace RentaZo.Project {
   using System.Windows;
   using System.Windows.Forms;
   using RentaZo.Common;
   using RentaZo.Controls.Application.UserSettings;
   
   public static class XTranslateOptionsHelper {
      public static XTranslateParams LoadUserPreferences() {
         XTranslateParams xTranslateParams = new XTranslateParams();
         // The int is cast without a range check, so a stored value with no matching member still
         // produces that raw enum value.
         xTranslateParams.XTranslateScenario = (XTranslateScenario)UserApplicationData.Instance.XTranslateScenario;
         xTranslateParams.WorkWithContextIds = UserApplicationData.Instance.WorkWithContextIds;
         xTranslateParams.InsertEmptyTanslations = UserApplicationData.Instance.InsertEmptyXTanslations;
         xTranslateParams.AutoLock = UserApplicationData.Instance.AutoLockInsertedXTanslations;
         xTranslateParams.ExpectedStateAfterXtranslate = (ExpectedFinalTranslationState)UserApplicationData.Instance.PreferedStatusAfterXTranslation;
         // The source filter is kept in the PreferedStatusForXTranslation setting, and
         // SaveUserPreferences writes it back to that same setting.
         xTranslateParams.SelectedSourceType = (XTranslateSourceFilter)UserApplicationData.Instance.PreferedStatusForXTranslation;
         return xTranslateParams;
      }
      
      public static void SaveUserPreferences(XTranslateParams param) {
         UserApplicationData.Instance.XTranslateScenario = (int)param.XTranslateScenario;
         UserApplicationData.Instance.WorkWithContextIds = param.WorkWithContextIds;
         UserApplicationData.Instance.InsertEmptyXTanslations = param.InsertEmptyTanslations;
         UserApplicationData.Instance.AutoLockInsertedXTanslations = param.AutoLock;
         UserApplicationData.Instance.PreferedStatusAfterXTranslation = (int)param.ExpectedStateAfterXtranslate;
         UserApplicationData.Instance.PreferedStatusForXTranslation = (int)param.SelectedSourceType;
      }
   }
}
