/*
 * Shows a progress dialog on its own background thread, so that a long job on the caller's thread
 * can keep reporting to it. The public constructor builds a second instance, and that instance is
 * the window actually displayed. The public instance only marshals calls onto that window's thread
 * through Invoke and holds the flags that the window's event handlers share. Show must come first:
 * it blocks until the window is first activated. hide_temporary and show_again then hide and
 * reshow the window, and close_progress_form or end_process ends the loop that keeps reopening it.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Drawing;

namespace RentaZo.TexTraMT
{
	public partial class FormProgress : Form
	{
		private Form _form_owner;
		/// <summary>
		/// The window actually displayed; only the public constructor creates it, so this field is
		/// null inside that window itself.
		/// </summary>
		private FormProgress _form_progress;
	    /// <summary>
	    /// Set on the displayed window's first activation; Show waits on it so that later Invoke
	    /// calls find a window handle.
	    /// </summary>
	    private readonly ManualResetEvent _thread_start = new ManualResetEvent(false);
	    /// <summary>
	    /// Hand-off fields for progress and add_log: the value is stored here and then read by the
	    /// delegate run on the progress thread, and Invoke waits for that delegate to finish before
	    /// returning.
	    /// </summary>
	    private int _progress_value;
		private string _message_log;

		/// <summary>
		/// While true, show_form does not reopen the dialog that hide_temporary has hidden.
		/// </summary>
		private bool _wait_reopen;
		/// <summary>
		/// Set by the Cancel button so that FormClosing cancels the close its DialogResult raises,
		/// without asking the user a second time.
		/// </summary>
		private bool pushed_close_button;

		/// <summary>
		/// True while the cancel confirmation is open; hide_temporary waits for it to clear.
		/// </summary>
		private bool _canceling;
		/// <summary>
		/// Once true, FormClosing lets the dialog really close and show_form stops reopening it.
		/// </summary>
		private bool _closed;

		public FormProgress() : base()
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();

		    // The private constructor does not build another window, so there is only one level of
		    // nesting.
		    _form_progress = new FormProgress(true);
			Form frm = new Form();
		}

		private FormProgress(bool for_ShowDialog) : base()
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		public void Show(Form form_owner)
		{
			_form_owner = form_owner;

			Thread thread_progress = new Thread(show_form);
			_form_progress.ShowInTaskbar = base.ShowInTaskbar;
			// A background thread does not keep the process alive if the dialog is still open.
			thread_progress.IsBackground = true;
			thread_progress.Start();

			// 確実に表示していることを確認できるまで待つ
			_thread_start.WaitOne();

			// Logged only after the wait above, when the window exists and Invoke can reach it.
			add_log(ModuleUtils.get_message(501));
		}

		private void show_form()
		{
			var frm_progress = _form_progress;
			frm_progress.Activated += FormProgress_Activated;
			frm_progress.ButtonCancel.Click += ButtonClose_Click;
			frm_progress.FormClosing += FormProgress_FormClosing;
			if (_form_owner != null)
			{
				Rectangle owner_screen_rect = ModuleUtils.get_target_screen(_form_owner.Location).Bounds;
				// Centres the window on the screen that holds the owner's location, using this
				// instance's size. For example, a 1920x1080 screen at 0,0 and a 400x300 form give
				// the point 760,390.
				frm_progress.Location = new Point(owner_screen_rect.Left + (owner_screen_rect.Width - Width) / 2, owner_screen_rect.Top + (owner_screen_rect.Height - Height) / 2);
				frm_progress.StartPosition = FormStartPosition.Manual;
			}
			frm_progress.TimerFormActivate.Start();
			// 何度も開く
			while (!(_closed))
			{
				// ShowDialog returns when the window is hidden or closed; the loop opens it again
				// until _closed is set.
				frm_progress.ShowDialog();

				// 再オープンを待つ
				while (_wait_reopen)
				{
					// Keeps this thread pumping messages while the window is hidden, until
					// show_again clears the flag.
					System.Windows.Forms.Application.DoEvents();
				}
			}
		}

		public int progress
		{
			get
			{
				return _form_progress.ProgressBar.Value;
			}
			set
			{
				// Updates are dropped while the window is hidden, for example between
				// hide_temporary and show_again.
				if (!(_form_progress.Visible))
					return;

				_progress_value = value;
				_form_progress.Invoke(new MethodInvoker(set_progress_value));
			}
		}

		private void set_progress_value()
		{
			_form_progress.ProgressBar.Value = _progress_value;
		}

		public void dont_cancel()
		{
			_form_progress.ButtonCancel.Enabled = false;
		}

		public void continue_activation(bool activate)
		{
			_form_progress.TimerFormActivate.Enabled = activate;
		}

		public bool cancel { get; set; }

        public void add_log(string message)
		{
			_message_log = message;
			_form_progress.Invoke(new MethodInvoker(add_log_thread));
		}

		private void add_log_thread()
		{
			FormProgress frm_progress = _form_progress != null ? _form_progress : this;
			RichTextBox log_box = frm_progress.RichTextBoxLog;
			// Appends at the end of the log, for example "[14:05:09] message" followed by a blank
			// line, then scrolls to it.
			log_box.SelectionStart = log_box.TextLength;
			log_box.SelectedText = "[" + DateTime.Now.ToString("HH:mm:ss") + "] " + _message_log + "\r\n\r\n";
			log_box.ScrollToCaret();
		}

		public void end_process()
		{
			_form_progress.Invoke(new MethodInvoker(end_process_thread));
		}

		/// <summary>
		/// Relabels the cancel button and sets _closed, so the next click lets the dialog close
		/// instead of asking to cancel.
		/// </summary>
		public void end_process_thread()
		{
			FormProgress frm_progress = _form_progress;

			frm_progress.ButtonCancel.Text = ModuleUtils.get_message(502);
			add_log(ModuleUtils.get_message(503));
			frm_progress.RichTextBoxLog.Focus();
			allow_close();
		}

        private delegate MsgBoxResult delegate_show_message_on_dialog_sync(String message, MsgBoxStyle msg_box_style);

		public MsgBoxResult show_message_on_dialog(string message, MsgBoxStyle msg_box_style)
		{
			delegate_show_message_on_dialog_sync task_call_back = new delegate_show_message_on_dialog_sync(show_message_on_dialog_sync);
		    // Runs the message box on the progress thread and hands the user's answer back to the
		    // caller's thread.
		    return (MsgBoxResult)_form_progress.Invoke(task_call_back, message, msg_box_style);
		}

		private MsgBoxResult show_message_on_dialog_sync(string message, MsgBoxStyle msg_box_style)
		{
			return Interaction.MsgBox(message, msg_box_style, null);
		}

		/// <summary>
		/// Returns false without hiding when the user has cancelled; otherwise it hides the window,
		/// and show_again must follow.
		/// </summary>
		public bool hide_temporary()
		{
			while (_canceling) ;
			if (cancel)
				return false;

			_wait_reopen = true;
			// Hiding the modal window makes ShowDialog in show_form return.
			_form_progress.Invoke(new MethodInvoker(() => _form_progress.Visible = false));
			return true;
		}

		public void show_again()
		{
			_wait_reopen = false;
			while (!(_form_progress.Visible)) ;
		}

        private delegate void delegate_show_dialog_form(Form frm_dialog);

		public void show_dialog(Form frm)
		{
			delegate_show_dialog_form task_call_back = new delegate_show_dialog_form(show_dialog_form);
			// Calling EndInvoke right after BeginInvoke blocks the caller until the child dialog
			// is closed.
			IAsyncResult result = _form_progress.BeginInvoke(task_call_back, frm);
			_form_progress.EndInvoke(result);
		}

		private void show_dialog_form(Form frm_dialog)
		{
			// The activation timer is paused so that it does not raise the progress window above
			// the child dialog.
			_form_progress.TimerFormActivate.Stop();
			frm_dialog.ShowDialog(_form_progress);
			_form_progress.TimerFormActivate.Start();
		}

		private void FormProgress_Activated(object sender, EventArgs e)
		{
			// これが一番最初に実行
			_form_progress.Activated -= FormProgress_Activated;
			_thread_start.Set();
		}

		/// <summary>
		/// Handles the displayed window's Cancel button. Before _closed is set, a click becomes a
		/// cancel request; the user confirms it only once, because cancel then stays true.
		/// </summary>
		private void ButtonClose_Click(object sender, EventArgs e)
		{
			pushed_close_button = true;

			_canceling = true;
			if (!_closed)
			{
				// 中止
				if (!cancel)
				{
					if (MsgBoxResult.Yes != Interaction.MsgBox(ModuleUtils.get_message(504), MsgBoxStyle.YesNo, ModuleUtils.get_message(1229)))
					{
						_canceling = false;
						return;
					}

					add_log(ModuleUtils.get_message(505));
				}
				cancel = true;
			}
			else
			{
				Close();
			}
			_canceling = false;
		}

		private void FormProgress_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!_closed)
			{
				e.Cancel = true;

				// This close came from the button, whose handler has already dealt with it.
				if(pushed_close_button)
				{
					pushed_close_button = false;
					return;
				}

				if (_form_progress != null)
				{
					// Any other close attempt, such as the title bar's close box, goes through the
					// same confirmation as the button.
					_form_progress.ButtonCancel.PerformClick();
				}
			}

			pushed_close_button = false;
		}

		public void allow_close()
		{
			_closed = true;
		}

		public void close_progress_form()
		{
			_closed = true;
			if (_form_progress != null && _form_progress.Visible)
			{
				// The same method runs on the displayed window's thread. There its own
				// _form_progress is null, so only the Close branch below runs; this thread then
				// waits until the window is gone.
				_form_progress.Invoke(new MethodInvoker(_form_progress.close_progress_form));
				while (_form_progress.Visible) ;
				if (_form_owner != null)
					_form_owner.BringToFront();
			}
			if (Visible)
			{
				Close();
			}
		}

		public string title
		{
			set
			{
				base.Text = value;
				// The displayed window takes the Text set on this instance.
				_form_progress.Invoke(new MethodInvoker(() => _form_progress.Text = Text));
			}
		}

		private void TimerFormActivate_Tick(object sender, EventArgs e)
		{
			if (ActiveForm == null)
				return;

			// Switching TopMost on and off brings the window to the front without leaving it
			// topmost; this is skipped when none of the application's forms is active.
			TopMost = true;
			TopMost = false;
		}

		/// <summary>
		/// Errors during disposal are ignored.
		/// </summary>
		private void FormProgress_FormClosed(object sender, FormClosedEventArgs e)
		{
			try
			{
				_form_progress.Dispose();
			}
			catch (Exception)
			{
			}
			try
			{
				_thread_start.Dispose();
			}
			catch (Exception)
			{
			}

		}
	}
}
