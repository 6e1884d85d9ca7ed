/*
 * Gives static access to the TAUSHelper singleton's settings. UserName and Password read and write
 * TAUSHelper.Instance.Settings directly, so assignments take effect in memory at once, before
 * anything is saved. Save persists them through the helper's XML file.
 */
namespace RentaZo.TAUS
{
    public class TAUSBasicData
    {
        #region Properties

        public static string Password
        {
            get { return TAUSHelper.Instance.Settings.Password; }
            set { TAUSHelper.Instance.Settings.Password = value; }
        }

        public static string UserName
        {
            get { return TAUSHelper.Instance.Settings.UserName; }
            set { TAUSHelper.Instance.Settings.UserName = value; }
        }
        
        public static string ApiUrl
        {
            get { return "https://www.tausdata.org/api"; }
        }

        #endregion

        #region Public Methods

        public static void Save()
        {
            TAUSHelper.Instance.Save();
        }

        #endregion
    }
}
