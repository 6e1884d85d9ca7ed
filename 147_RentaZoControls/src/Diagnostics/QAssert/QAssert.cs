/*
 * Replaces the default assertion failure handling with a modal dialog that shows the failure
 * message, the source line and a filtered call stack. QAssert is a trace listener. Its Fail
 * creates one shared QAssertForm on first use and passes it the message. The form reads the stack,
 * builds its texts, checks its ignore table and then shows itself, setting Break if the user chose
 * Debug. QAssert then clears Break and breaks into the debugger. The same form instance is reused,
 * so its ignore and line tables last across failures.
 */
namespace RentaZo.Controls.Diagnostics.QAssert
{
	using System;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Collections;
	using System.Text;
	using Bridarix.Utils.GUI;

	public class QAssert : System.Diagnostics.DefaultTraceListener
	{
		/// <summary>
		/// Shared by all failures so that "Ignore always" choices and cached line texts persist.
		/// </summary>
		private static QAssertForm form = null;
		public static readonly QAssert Instance = new QAssert();

		public static void Setup()
		{
		}

		public static void Destroy()
		{
		}

		private QAssert()
		{
		}

		/// <summary>
		/// DebuggerHidden keeps the debugger from stopping inside this method, so the break below
		/// is shown in a calling frame.
		/// </summary>
		[DebuggerHidden]
		public override void Fail(string message, string detailMessage)
		{
			if(form == null) form = new QAssertForm();
			// A failure raised while the dialog is already open is dropped, so the shared form is
			// never shown twice at once.
			if(form.Visible) return;

			form.Fail(message, detailMessage);
			// ShowDialog has returned by now, so Break reflects the button the user pressed.
			if(form.Break)
			{
				form.Break = false;
				Debugger.Break();
			}
		}
	}


	public class QAssertForm : System.Windows.Forms.Form
	{
		private string FullClassName;
		private string ClassName;
		private string MethodName;
		private string MethodCall;

		private string FullFileName;
		private string FileName;
		private string FileNameAndLine;

		private string AssertText;
		private string MessageText;
		private string TraceText;
		private StackFrame HotFrame;
		
		private int Line;

		/// <summary>
		/// Set only by the Debug button and read by QAssert.Fail after the dialog closes.
		/// </summary>
		public bool Break = false;

		 

		// ************************************************************************
		private Hashtable ignoreTable = new Hashtable();
		/// <summary>
		/// Maps a "file(line)" key to its display text; the first text stored for a location is
		/// reused on every later failure there.
		/// </summary>
		private Hashtable lineTable = new Hashtable();
		private System.Windows.Forms.Button btnIgnore;
		private System.Windows.Forms.Button btnIgnoreAlways;
		private System.Windows.Forms.Button btnDebug;
		private System.Windows.Forms.Button btnAbort;
		private System.Windows.Forms.TextBox txtStack;
		private System.Windows.Forms.TextBox txtMessage;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel1;
		private System.ComponentModel.Container components = null;


		// ************************************************************************
		public QAssertForm()
		{
			InitializeComponent();
			// Runs after InitializeComponent so the localized texts replace the designer defaults.
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QAssertForm));
			this.btnIgnore = new System.Windows.Forms.Button();
			this.btnIgnoreAlways = new System.Windows.Forms.Button();
			this.btnDebug = new System.Windows.Forms.Button();
			this.btnAbort = new System.Windows.Forms.Button();
			this.txtStack = new System.Windows.Forms.TextBox();
			this.txtMessage = new System.Windows.Forms.TextBox();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnIgnore
			// 
			this.btnIgnore.Location = new System.Drawing.Point(248, 8);
			this.btnIgnore.Name = "btnIgnore";
			this.btnIgnore.Size = new System.Drawing.Size(120, 23);
			this.btnIgnore.TabIndex = 2;
			this.btnIgnore.Text = "&Ignore";
			this.btnIgnore.Click += new System.EventHandler(this.btnIgnore_Click);
			// 
			// btnIgnoreAlways
			// 
			this.btnIgnoreAlways.Location = new System.Drawing.Point(372, 8);
			this.btnIgnoreAlways.Name = "btnIgnoreAlways";
			this.btnIgnoreAlways.Size = new System.Drawing.Size(120, 23);
			this.btnIgnoreAlways.TabIndex = 3;
			this.btnIgnoreAlways.Text = "Ignore &always";
			this.btnIgnoreAlways.Click += new System.EventHandler(this.btnIgnoreAlways_Click);
			// 
			// btnDebug
			// 
			this.btnDebug.Location = new System.Drawing.Point(124, 8);
			this.btnDebug.Name = "btnDebug";
			this.btnDebug.Size = new System.Drawing.Size(120, 23);
			this.btnDebug.TabIndex = 1;
			this.btnDebug.Text = "&Debug";
			this.btnDebug.Click += new System.EventHandler(this.btnDebug_Click);
			// 
			// btnAbort
			// 
			this.btnAbort.Location = new System.Drawing.Point(0, 8);
			this.btnAbort.Name = "btnAbort";
			this.btnAbort.Size = new System.Drawing.Size(120, 23);
			this.btnAbort.TabIndex = 0;
			this.btnAbort.Text = "A&bort";
			this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
			// 
			// txtStack
			// 
			this.txtStack.BackColor = System.Drawing.Color.White;
			this.txtStack.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtStack.Location = new System.Drawing.Point(9, 73);
			this.txtStack.Multiline = true;
			this.txtStack.Name = "txtStack";
			this.txtStack.ReadOnly = true;
			this.txtStack.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtStack.Size = new System.Drawing.Size(578, 214);
			this.txtStack.TabIndex = 2;
			this.txtStack.WordWrap = false;
			// 
			// txtMessage
			// 
			this.txtMessage.BackColor = System.Drawing.Color.White;
			this.txtMessage.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtMessage.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtMessage.Location = new System.Drawing.Point(9, 9);
			this.txtMessage.Multiline = true;
			this.txtMessage.Name = "txtMessage";
			this.txtMessage.Size = new System.Drawing.Size(578, 56);
			this.txtMessage.TabIndex = 0;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(9, 65);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(578, 8);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnIgnore);
			this.panel1.Controls.Add(this.btnIgnoreAlways);
			this.panel1.Controls.Add(this.btnDebug);
			this.panel1.Controls.Add(this.btnAbort);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(9, 287);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(578, 32);
			this.panel1.TabIndex = 3;
			// 
			// QAssertForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(596, 328);
			this.Controls.Add(this.txtStack);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.txtMessage);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "QAssertForm";
			this.Padding = new System.Windows.Forms.Padding(9);
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Assertion failed";
			this.TopMost = true;
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		// ************************************************************************

		private void btnAbort_Click(object sender, System.EventArgs e)
		{
			this.Close();
			// Ends the whole process with exit code -1 once the dialog is closed.
			Environment.Exit(-1);
		}

		private void btnDebug_Click(object sender, System.EventArgs e)
		{
			this.Close();
			Break = true;
		}

		private void btnIgnoreAlways_Click(object sender, System.EventArgs e)
		{
			// Only the file(line) key is stored, so this silences one location, not the whole
			// class or file.
			Ignore(FileNameAndLine);
			this.Close();
		}

		private void btnIgnore_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		// ************************************************************************

		public void Fail(string message, string detailMessage)
		{
			// Cleared first so an Ignore or Abort choice never keeps an earlier Debug choice.
			Break = false;
			// Example: "x > 0" with detail "bad count" gives "x > 0 bad count"; a null message
			// with a detail gives " bad count", since concatenation treats null as empty.
			if ((detailMessage != null) && (detailMessage.Length > 0))
			{
				message = message + " " + detailMessage;
			}
			if(message == null) message = "";

			// GetTrace must run first because GetAssertText reads the HotFrame it sets.
			GetTrace();
			GetAssertText(message);

			// Ignored failures return before the texts are set or the dialog is shown.
			if (ShouldIgnore())	{	return; }

			txtMessage.Text = AssertText;
			txtStack.Text = TraceText;

			this.ShowDialog();
		}

		private void GetAssertText(string message)
		{
			ClassName = "";
			MethodName = "";
			MethodCall = "";

			FileName = "";
			FullFileName = "";
			FileNameAndLine = "";

			Line = 0;

			AssertText = message;
			MessageText = message;

			this.Text = "Assertion failed...";

			if (HotFrame == null) { return; }

			System.Reflection.MethodBase hotMeth = HotFrame.GetMethod();
			// "::" is shown for a method that has no declaring type.
			ClassName = "::";
			FullClassName = "";
			if (hotMeth.DeclaringType != null)
			{
				ClassName = (string) hotMeth.DeclaringType.Name;
				FullClassName = (string) hotMeth.DeclaringType.FullName;
			}
			MethodName = ClassName + "." + hotMeth.Name;

			FullFileName = HotFrame.GetFileName();
			Line = HotFrame.GetFileLineNumber();

			this.Text = String.Format("Assertion failed in {0}", MethodName);

			if (!String.IsNullOrEmpty(FullFileName))
			{
				FileName = BaseName(FullFileName, '\\');
				FileNameAndLine = String.Format("{0}({1})", FileName, Line);
				AssertText = MethodName + " - " + FileNameAndLine;
			}

			// Without file information from the frame there is no location key, so the text stays
			// as method and message.
			if (FullFileName == null) return;

			string lineText = (string)lineTable[FileNameAndLine];


			// The text is the message if one was given, otherwise the source line read from disk.
			if (lineText == null)
			{
				if (message == "") 	{ lineText = GetLine(); }
				else				{ lineText = message;	}
			}
			lineTable[FileNameAndLine] = lineText;

			// Example result: "Foo.Bar - Foo.cs(42)" followed by a new line and the indented
			// source or message text.
			AssertText = String.Format("{0}\r\n  {1}", AssertText, lineText);
		}

		private string GetLine()
		{
			int curLine = Line;
			System.IO.TextReader f = null;
			try
			{
				f = System.IO.File.OpenText(FullFileName);
				string cur = String.Empty;

				while (curLine > 0)
				{
					curLine--;
					string line = f.ReadLine();
					if (line == null)	{ break; }

					if (line != "")
					{
						cur = line.Trim();
					}

					if (curLine == 0) { return cur; }
				}
			}
			catch (Exception reading)
			{
				return "Exception: " + reading.Message;
			}
			finally
			{
				if (f != null) { f.Close(); }
			}
			return String.Empty;
		}

		private string BaseName(string name, char ch)
		{
			// Example: "C:\a\b.cs" with '\\' gives "b.cs"; a name with no separator is returned
			// whole.
			int index = name.LastIndexOf(ch);
			if (index == -1) return name;
			return name.Substring(index + 1);
		}


		private void GetTrace()
		{
			// Skips GetTrace and QAssertForm.Fail; true captures file names and line numbers.
			StackTrace stack = new StackTrace(2, true);

			TraceText = String.Empty;
			HotFrame = null;
			StackFrame frame;
			System.Reflection.MethodBase meth;

			// Ends up one past the last frame whose class is named Debug or Trace, so the listing
			// starts at the code that made the assertion. If there is no such frame, it starts at
			// frame 0.
			int firstWanted = 0;
			for (int i = 0; i < stack.FrameCount; i++)
			{
				frame = stack.GetFrame(i);
				meth = frame.GetMethod();
				if (meth == null) continue;

				string className;
				if (meth.DeclaringType != null) { className = meth.DeclaringType.Name; }
				else { className = "::"; }

				if ((className == "Debug") || (className == "Trace")) {	firstWanted = i + 1; }
			}

			System.Text.StringBuilder textFrame = new StringBuilder();

			for (int i = firstWanted; i < stack.FrameCount; i++)
			{
				frame = stack.GetFrame(i);
				meth = frame.GetMethod();
				if (meth == null) continue;
				if (i == firstWanted) { HotFrame = frame; }

				textFrame.Append(GetMethodCall(meth));
				
				string fn = frame.GetFileName();
				if (fn != null)
				{
					textFrame.AppendFormat(" {0}({1})", this.BaseName(fn, '\\'), frame.GetFileLineNumber());
				}
				textFrame.Append(System.Environment.NewLine);
			}
			TraceText = textFrame.ToString();
		}

		/// <summary>
		/// Example: Foo.Bar(int count, string name) gives "Foo.Bar(Int32 count, String name)",
		/// using short type names.
		/// </summary>
		public string GetMethodCall(System.Reflection.MethodBase meth)
		{
			System.Text.StringBuilder mtxt = new StringBuilder();
			string className = "::";
			if (meth.DeclaringType != null) { className = (string)meth.DeclaringType.Name; }
			mtxt.AppendFormat("{0}.{1}(", className, meth.Name);

			System.Reflection.ParameterInfo[] param = meth.GetParameters();
			for (int pi = 0; pi < param.Length; pi++)
			{
				System.Reflection.ParameterInfo p = param[pi];
				if (pi != 0) { mtxt.Append(", "); }
				mtxt.AppendFormat("{0} {1}", p.ParameterType.Name, p.Name);
			}
			mtxt.Append(")");
			return mtxt.ToString();
		}

		private bool ShouldIgnore()
		{
			// Empty or null keys never match, so a failure with no location can only be matched by
			// its class name.
			return Ignored(FullClassName) || Ignored(FileNameAndLine) || Ignored(MethodCall) || Ignored(FullFileName);
		}

		private void Ignore(string key)
		{
			// Only the key matters; DBNull.Value is just a placeholder value.
			if ((key != null) && (key != "")) { ignoreTable[key] = DBNull.Value; }
		}

		private bool Ignored(string text)
		{
			return !String.IsNullOrEmpty(text) && ignoreTable.Contains(text);
		}
	}
}
