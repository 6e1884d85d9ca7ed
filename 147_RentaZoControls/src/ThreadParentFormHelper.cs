using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Bridarix.Utils;
using RentaZo.CommonControls;
using RentaZo.Controls.Application;
using RentaZo.Controls.DisableUI;

namespace RentaZo.Controls
{
	/// <summary>
	/// Keeps a per-thread parent form so that each dialog thread, and the UI it owns, reaches its
	/// own form, falling back to one application-wide main form.
	/// </summary>
	public class ThreadParentFormHelper : IThreadParentFormHelper
	{
		/// <summary>
		/// Special case for MainForm that cannot be overriden byThis, because it runs always in the main thread, not in created ones.
		/// This variable is set only when the application is starting and will not change anytime after that. This is the reason it is
		/// static (there's no need to make it specific for threads).
		/// </summary>
		private static IParentForm applicationMainForm;

		/// <summary>
		/// By default the current threads parent form is the application main form. This is
		/// used by the CurrentThreadsParentForm static property only.
		/// It is set by the CreateWithDefaultConstructorInitializeShowFormOnOwnThread and
		/// CreateWithDefaultConstructorInitializeShowWindowOnOwnThread methods for the new thread.
		/// </summary>
		[ThreadStatic]
		private static IParentForm threadParentForm;

		public static IParentForm ApplicationMainForm { get { return applicationMainForm; } }

		/// <summary>
		/// This is a very simple and straitforward mechanism to find the thread parent form for the current thread.
		/// It returns the parent form set for the current thread, or the application main form if none was set.
		/// The parent form of a thread is set by RegisterApplicationMainForm(), RegisterApplicationMainWindow()
		/// and the methods that create a form or window on its own thread.
		/// </summary>
		public static IParentForm CurrentThreadsParentForm
		{
			get
			{
				// A thread that never set its own parent form, including any thread-pool thread,
				// gets the application main form, which is null until a Register method or
				// StartSplash has run.
				if (threadParentForm != null)
				{
					return threadParentForm;
				}
				return applicationMainForm;
			}
			private set
			{
				threadParentForm = value;
			}
		}

		public IParentForm ThreadParentForm { get { return CurrentThreadsParentForm; } }

		public IAppMainForm AppMainForm { get { return ApplicationMainForm as IAppMainForm; } }

		public static void InvokeActionInMainFormIfNotInUIThread(Action myActionToInvoke)
		{
			IParentForm mainForm = CurrentThreadsParentForm;

			// Runs the action through whatever parent form belongs to the calling thread, so from
			// a dialog thread it targets that dialog rather than the main form.
			mainForm.SyncInvoke(myActionToInvoke);
		}

		private static void createFormInNewThread(Func<Form> formCreatorFunc, Guid id, Type typeNameForDebug)
		{
			var t = new Thread(() =>
			{
				System.Windows.Forms.Application.ThreadException += handle_ThreadException;
				Form form = null;
				bool isRegistered = false;
				try
				{
					form = formCreatorFunc();
					// The parent form is set before registering so code running during
					// registration and ShowDialog already sees this thread's form.
					CurrentThreadsParentForm = ParentForm.CreateParentForm(form, id);
					isRegistered = ParentFormManager.RegisterForm(form, id);
					DisableUIMessageFilter.RegisterCurrentThread();
					if (isRegistered)
					{
						form.ShowInTaskbar = true;
						// Only a form that registered is shown; if registration fails, the form is
						// disposed without ever being shown.
						form.ShowDialog();
					}
				}
				catch (Exception ex)
				{
					ExceptionHandler.Instance.ProcessException(ex, true);
				}
				finally
				{
					if (form != null)
					{
						if (isRegistered)
							ParentFormManager.UnregisterForm(id);
						form.Dispose();
					}

					DisableUIMessageFilter.UnRegisterCurrentThread();
					// Shuts down any dispatcher this thread created so it does not outlive the
					// thread.
					Dispatcher.CurrentDispatcher.InvokeShutdown();
				}

				// Skipped if anything in the finally block throws, leaving the handler attached.
				System.Windows.Forms.Application.ThreadException -= handle_ThreadException;
			});
			// Windows Forms and WPF need a single-threaded apartment for their UI, clipboard and
			// drag-and-drop.
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
		}

		private static void handle_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			ExceptionHandler.Instance.ProcessException(e.Exception, true);
		}


		/// <summary>
		/// It starts a new thread with a STA apartment state, sets this thread's parent form, and constructs
		/// the desired form on this new thread with default constructor. Then it runs 
		/// the initFunction() got as parameter to initialize the form - this function has to be defined in the constructed form class
		/// Finally it shows the form.
		/// </summary>
		/// <param name="initFunction">A void delegate that initializes the form after construction.</param>
		public static void CreateWithDefaultConstructorInitializeShowFormOnOwnThread(Action<Form> initFunction, Guid id)
		{
			Func<Form> formCreatorFunc = () =>
			{
				Type t;
				// When initFunction is a lambda its method lives in a compiler-generated closure
				// class, so the form type is taken from the type that reflects it instead.
				if (initFunction.Method.DeclaringType.IsDefined(typeof(CompilerGeneratedAttribute), false))
				{
					t = initFunction.Method.DeclaringType.ReflectedType;
				}

				else
				{
					t = initFunction.Method.DeclaringType;
				}
				ConstructorInfo noParamConstructor = t.GetConstructor(
					BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
				// Needs a parameterless constructor, public or not, on a type derived from Form;
				// otherwise the invoke or the cast throws, and the exception is handled on the new
				// thread.
				Form form = (Form) noParamConstructor.Invoke(null);		// now we have the desired form
				CurrentThreadsParentForm = ParentForm.CreateParentForm(form, id);
				initFunction(form);
				return form;
			};

			createFormInNewThread(formCreatorFunc, id, initFunction.Method.DeclaringType);
		}

		private static void createWindowInNewThread(Func<Window> windowCreatorFunc, Guid id, Type typeNameForDebug)
		{
			var t = new Thread(() =>
			{
				System.Windows.Forms.Application.ThreadException += handle_ThreadException;
				Window wnd = null;
				bool isRegistered = false;
				try
				{
					wnd = windowCreatorFunc();
					// Replaces the parent window set inside the creator, this time with the id.
					CurrentThreadsParentForm = new ParentWindow(wnd, id);
					isRegistered = ParentFormManager.RegisterForm(wnd, id);
					if (isRegistered)
					{
						wnd.ShowInTaskbar = true;
						wnd.ShowDialog();
					}
				}
				catch (Exception ex)
				{
					ExceptionHandler.Instance.ProcessException(ex, true);
				}
				finally
				{
					// Unlike the form path, the window is not disposed and no message filter is
					// registered or removed.
					if (wnd != null)
					{
						if (isRegistered)
							ParentFormManager.UnregisterForm(id);
					}

					Dispatcher.CurrentDispatcher.InvokeShutdown();
				}

				System.Windows.Forms.Application.ThreadException -= handle_ThreadException;
			});
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
		}

		/// <summary>
		/// It starts a new thread with a STA apartment state, sets this thread's parent form, and constructs
		/// the desired WPF window on this new thread with default constructor. 
		/// Then it runs the initFunction() got as parameter to initialize the form - this function 
		/// has to be defined in the constructed form class. Finally it shows the window.
		/// </summary>
		/// <param name="initFunction">A void delegate that initializes the window after construction.</param>
		public static void CreateWithDefaultConstructorInitializeShowWindowOnOwnThread(Action<Window> initFunction, Guid id)
		{
			Func<Window> windowCreatorFunc = () =>
			{
				Type t;
				if (initFunction.Method.DeclaringType.IsDefined(typeof(CompilerGeneratedAttribute), false))
				{
					t = initFunction.Method.DeclaringType.ReflectedType;
				}

				else
				{
					t = initFunction.Method.DeclaringType;
				}
				ConstructorInfo noParamConstructor = t.GetConstructor(
					BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
				Window wnd = (Window)noParamConstructor.Invoke(null); // now we have the desired form
				CurrentThreadsParentForm = new ParentWindow(wnd);
				initFunction(wnd);
				return wnd;
			};

			createWindowInNewThread(windowCreatorFunc, id, initFunction.Method.DeclaringType);
		}

		/// <summary>
		/// Sets the calling thread's parent form and the shared main form, each to its own wrapper
		/// around the same form.
		/// </summary>
		public static void RegisterApplicationMainForm(Form mainForm)
		{
			CurrentThreadsParentForm = ParentForm.CreateParentForm(mainForm);
			applicationMainForm = ParentForm.CreateParentForm(mainForm);
			ParentFormManager.TrackActivation(applicationMainForm, h => mainForm.Activated += h);
		}

		public static void RegisterApplicationMainWindow(Window window)
		{
			CurrentThreadsParentForm = new ParentWindow(window);
			applicationMainForm = new ParentWindow(window);
			ParentFormManager.TrackActivation(applicationMainForm, h => window.Activated += h);
		}

		public static void StartSplash(Form splashFrm)
		{
			// Makes the splash form the main form until a Register method replaces it; it does not
			// set the thread's own parent form.
			applicationMainForm = ParentForm.CreateParentForm(splashFrm);
		}
	}
}
