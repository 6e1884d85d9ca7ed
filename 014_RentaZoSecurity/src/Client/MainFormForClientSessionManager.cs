#region using

using System.Linq;
using System.Threading;
using System.Windows.Forms;

#endregion using

namespace RentaZo.Security.Client
{
	public static class MainFormForClientSessionManager
	{
		private static Form mainForm;
		private static Form splashForm;

		public static Bridarix.Utils.Delegates.SimpleDelegate GetRibbonCustomizationForm;

		/// <summary>
		/// Returns the main RentaZo Form, except when splash is open it returns the Splash Form
		/// </summary>
		public static Form Instance 
        {
            // Owner priority: an open splash form, then any open server administrator form, then
            // the stored main form.
            get
            {
                //beleszól a SplashForm ha nyitva van
                if (MainFormForClientSessionManager.splashForm != null)
                {
                    return MainFormForClientSessionManager.splashForm;
                }
                // Copies the open forms so the loop does not walk the live collection.
                var res = Application.OpenForms.Cast<Form>().ToArray();

                //amikor a saját szerver admin képernyőjéről indítjuk a programot (server-side)
                foreach (Form f in res)
                {
                    // Form.ToString starts with the full type name, so this matches the form by
                    // type.
                    if (f.ToString().StartsWith("RentaZo.Networking.Client.ServerAdministratorForm"))
                        return f;
                }
                return MainFormForClientSessionManager.mainForm;
            }
			set 
            {
				using (new MainFormLocker())
					MainFormForClientSessionManager.mainForm = value;
            }
        }

		/// <summary>
		/// a splash képernyőt mindig kifelejti a főablakok közül
		/// </summary>
		public static Form NotSplashNotSAAlwaysMain 
        {
			get 
            {
				return mainForm;
			}
		}

		public static void StartSplash(Form splashFrm)
		{
			using (new MainFormLocker())
			{
				MainFormForClientSessionManager.splashForm = splashFrm;
			}
		}

		public static void EndSplash()
		{
			using (new MainFormLocker())
			{
				MainFormForClientSessionManager.splashForm = null;
			}
        }
	}

	public class MainFormLocker : System.IDisposable
	{
        /// <summary>
        /// A Mutex belongs to a thread: Dispose must run on the thread that built the locker, and
        /// that thread may nest lockers.
        /// </summary>
        private static Mutex mut = new Mutex();

		public MainFormLocker()
		{
			MainFormLocker.mut.WaitOne();
		}

		public void Dispose()
		{
			mut.ReleaseMutex();
		}
	}
}
