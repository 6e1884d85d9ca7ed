/*
 * Base user control that keeps a table of named command bindings and decides which edit, view,
 * preview and format commands are shown or enabled. Subclasses fill the table through the add…
 * helpers and set the My…MenuVisibility fields. UpdateCommandUI then lets DefaultCommandHandler
 * update format and edit states before SetMenuVisibility applies the visibility rules. For each
 * listed command in the sections it runs, SetMenuVisibility inserts a disabled placeholder binding
 * when a subclass bound none. Each instance also registers itself as an application message filter
 * in the constructor and removes it in Dispose, forwarding one filtered message to
 * OnFilteredMouseWheelEvent.
 */
using DevExpress.XtraBars;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.ApplicationFramework.Legacy
{
	/// <summary>
	/// As an IMessageFilter, every instance sees the messages of the application's message loop,
	/// not only its own, so PreFilterMessage has to check whether the control sits on the active
	/// form.
	/// </summary>
	public class CommandControl : RentaZo.Controls.UpdatableOnEvent, IMessageFilter
	{
		/// <summary>
		/// Chosen by subclasses in MyEditMenuVisibility; SetMenuVisibility skips all edit commands
		/// for None and otherwise hides individual commands according to the value.
		/// </summary>
		protected enum EditMenuVisibility
		{
			None,
			Full,
			TMEdit,
			ResolveErrors,
			TEX,
			TranslationDocReadOnly
		}

		/// <summary>
		/// SetMenuVisibility enables RunRegexTagger only for TranslationDoc; both other values
		/// disable it.
		/// </summary>
		protected enum FormatMenuVisibility
		{
			General,
			TranslationDoc,
			TranslationDocReadOnly
		}

		/// <summary>
		/// Preview shows ShowPreview and hides ShowViewPane and ViewPaneContent; ViewPane does the
		/// reverse.
		/// </summary>
		protected enum PreviewMenuVisibility
		{
			Preview,
			ViewPane
		}

		/// <summary>
		/// None skips the view section of SetMenuVisibility; NoLayout hides every view command;
		/// RefDoc hides all except ResetCurrentLayout and ShowPreview; Full hides none.
		/// </summary>
		protected enum ViewMenuVisibility
		{
			None,
			Full,
			NoLayout,
			RefDoc
		}

		/// <summary>
		/// Maps command ids to CommandBinding objects; the code here treats a null from the indexer
		/// as meaning no binding for that id.
		/// </summary>
		protected CommandBindingTable commandBindingTable;

		/// <summary>
		/// Menu names are stored without the "m_" prefix that IsMenuForceHidden strips; duplicates
		/// are allowed and lookups are case-sensitive.
		/// </summary>
		private System.Collections.Generic.List<string> forceHideMenus = new System.Collections.Generic.List<string>();

		/// <summary>
		/// Tool strip names are compared exactly as given, with no prefix handling.
		/// </summary>
		private System.Collections.Generic.List<string> forceHideToolStrips = new System.Collections.Generic.List<string>();

		/// <summary>
		/// Without initializers these three start at their enum's first member (None, General and
		/// Preview); only the view field starts elsewhere, at NoLayout.
		/// </summary>
		protected CommandControl.EditMenuVisibility MyEditMenuVisibility;

		protected CommandControl.FormatMenuVisibility MyFormatMenuVisibility;

		protected CommandControl.PreviewMenuVisibility MyPreviewMenuVisibility;

		protected CommandControl.ViewMenuVisibility MyViewMenuVisibility = CommandControl.ViewMenuVisibility.NoLayout;

		/// <summary>
		/// Each dummy… flag records that SetMenuVisibility created a placeholder binding for that
		/// command; a set flag keeps the command disabled on every later pass, and nothing here
		/// clears it.
		/// </summary>
		private bool dummySelectAllSegments;

		private bool dummyCopySelectionToTarget;

		private bool dummyCopySourceToTarget;

		private bool dummyGoToSegment;

		private bool dummyGoToSegmentSettings;

		private bool dummySplitSegments;

		private bool dummyJoinSegments;

		private bool dummyEditSource;

		private bool dummyRevertSource;

		private bool dummyLock;

		private bool dummyRunRegexTagger;

		private bool dummyResetCurrentLayout;

		private bool dummySwitchToNextLayout;

		private bool dummyCurrentLayout;

		private bool dummyShowHighlights;

		private bool dummyShowTooltipsForMarkedText;

		private bool dummyShowPreview;

		private bool dummyActiveRow;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Subclasses must override this: outside the designer the base getter throws, and inside
		/// it returns false so design-time property reads do not fail.
		/// </summary>
		[Browsable(false)]
		public virtual bool SupportsBasicFormatting
		{
			get
			{
				if (DesignHelper.IsDesigning())
				{
					return false;
				}
				throw new System.Exception("This method has a body in CommandControl only due to legacy reasons. Either is should be overriden or never called.");
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool SupportsSuperSubScript
		{
			get
			{
				return false;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public virtual bool SupportsXmlCommands
		{
			get
			{
				return false;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool SupportsAddTerm
		{
			get
			{
				return false;
			}
		}

		public CommandControl()
		{
			InitializeComponent();
			Application.AddMessageFilter(this);
			commandBindingTable = new CommandBindingTable();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// Runs whether or not disposing is true, so the filter added in the constructor is
			// removed on both paths.
			Application.RemoveMessageFilter(this);
			base.Dispose(disposing);
		}

		public bool HasCommandHandler(string id)
		{
			return commandBindingTable.Contains(id);
		}

		/// <summary>
		/// True only when a binding exists and its DispatchAlways flag is set; an unknown id gives
		/// false without indexing the table.
		/// </summary>
		public bool HasAlwaysCommandHandler(string id)
		{
			return commandBindingTable.Contains(id) && commandBindingTable[id].DispatchAlways;
		}

		public CommandBindingTable CommandBindingTable
		{
			get
			{
				return commandBindingTable;
			}
		}

		/// <summary>
		/// Only names with the "m_" prefix can be force-hidden; the prefix is removed before
		/// lookup, so "m_Edit" matches an entry added as "Edit", while "Edit" itself returns false.
		/// A null name throws.
		/// </summary>
		public bool IsMenuForceHidden(string menuName)
		{
			if (!menuName.StartsWith("m_"))
			{
				return false;
			}
			menuName = menuName.Substring(2);
			return forceHideMenus.Contains(menuName);
		}

		public bool IsToolStripForceHidden(string toolbarName)
		{
			return forceHideToolStrips.Contains(toolbarName);
		}

		protected void AddForceHideMenu(string menuName)
		{
			forceHideMenus.Add(menuName);
		}

		protected void AddForceHideToolStrip(string toolbarName)
		{
			forceHideToolStrips.Add(toolbarName);
		}

		/// <summary>
		/// The base version throws, so each subclass must supply its own table setup.
		/// </summary>
		protected virtual void InitCommandTable()
		{
			throw new System.Exception("The InitCommandTable must be overriden.");
		}

		/// <summary>
		/// Format states are updated first, then edit states, then visibility; UpdateEditMenuStates
		/// also reapplies visibility, so SetMenuVisibility runs again after both updates.
		/// </summary>
		protected internal virtual void UpdateCommandUI()
		{
			UpdateFormatMenuStates();
			UpdateEditMenuStates();
			SetMenuVisibility();
		}

		protected virtual void UpdateFormatMenuStates()
		{
			DefaultCommandHandler.Instance.UpdateFormatMenuStates(this);
		}

		/// <summary>
		/// Visibility is reapplied after DefaultCommandHandler, so the IsHidden and IsEnabled
		/// values SetMenuVisibility sets for its listed commands override whatever the handler set
		/// for them.
		/// </summary>
		protected virtual void UpdateEditMenuStates()
		{
			DefaultCommandHandler.Instance.UpdateEditMenuStates(this);
			SetMenuVisibility();
		}

		/// <summary>
		/// Returns bits 16–31 by shifting right 16 and masking, so 0x00780000 gives 120; callers
		/// cast the result to short to read it as signed, so 0xFF880000 gives 0xFF88, which is
		/// -120.
		/// </summary>
		public static ushort HIWORD(System.IntPtr l)
		{
			return (ushort)((int)(l.ToInt64() >> 16) & 65535);
		}

		/// <summary>
		/// Returns bits 0–15, so 0x00C80064 gives 100.
		/// </summary>
		public static ushort LOWORD(System.IntPtr l)
		{
			return (ushort)(l.ToInt64() & 65535L);
		}

		/// <summary>
		/// Returning true stops the message from being dispatched; false lets it continue.
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{
			bool result = false;
			// Only message 522 is handled; every other message passes through with false.
			if (m.Msg == 522)
			{
				Control control = null;
				Control control2;
				// Walks up the Parent chain to the topmost control, so only an instance whose
				// top-level form is the active form acts; controls on other forms ignore the
				// message.
				for (control2 = this; control2 != null; control2 = control2.Parent)
				{
					control = control2;
				}
				if (Form.ActiveForm == control)
				{
					// Point(int) takes X from the low 16 bits and Y from the high 16 bits of
					// LParam, so 0x00C80064 gives (100, 200); the signed high word of WParam
					// becomes the delta, so 0xFF880000 gives -120.
					Point pt = new Point((int)m.LParam.ToInt64());
					short num = (short)CommandControl.HIWORD(m.WParam);
					MouseEventArgs e = new MouseEventArgs(MouseButtons.None, 0, pt.X, pt.Y, (int)num);
					// Result is zeroed even when the handler returns false and the message
					// continues.
					m.Result = System.IntPtr.Zero;
					result = this.OnFilteredMouseWheelEvent(e);
				}
			}
			return result;
		}

		/// <summary>
		/// The base version returns false so the message continues; subclasses return true to
		/// consume it.
		/// </summary>
		protected internal virtual bool OnFilteredMouseWheelEvent(MouseEventArgs e)
		{
			return false;
		}

		protected void addCommandBinding(string key, CommandBinding commandBinding)
		{
			commandBindingTable[key] = commandBinding;
		}

		protected void addCommandBindingWithHandler(string name, CommandBinding.CommandHandler handler)
		{
			commandBindingTable[name] = new CommandBinding(name, handler);
		}

		/// <summary>
		/// Binds the id to CommandBinding's default handler; the cut/copy/paste, format and typing
		/// groups below each call this once per command id.
		/// </summary>
		protected void addCommandBindingWithDefaultHandler(string commandId)
		{
			commandBindingTable[commandId] = CommandBinding.CreateWithDefaultHandler(commandId);
		}

		protected void addCutCopyPasteDefaultCommandBindings()
		{
			addCommandBindingWithDefaultHandler(AppCommands.Cut);
			addCommandBindingWithDefaultHandler(AppCommands.Copy);
			addCommandBindingWithDefaultHandler(AppCommands.Paste);
		}

		protected void addFormatDefaultCommandBindings()
		{
			addCommandBindingWithDefaultHandler(AppCommands.Bold);
			addCommandBindingWithDefaultHandler(AppCommands.Italic);
			addCommandBindingWithDefaultHandler(AppCommands.Underline);
			addCommandBindingWithDefaultHandler(AppCommands.Superscript);
			addCommandBindingWithDefaultHandler(AppCommands.Subscript);
		}

		protected void addTypingDefaultCommandBindings()
		{
			addCommandBindingWithDefaultHandler(AppCommands.TypeEmDash);
			addCommandBindingWithDefaultHandler(AppCommands.TypeEnDash);
			addCommandBindingWithDefaultHandler(AppCommands.TypeNonBreakingHyphen);
			addCommandBindingWithDefaultHandler(AppCommands.TypeNonBreakingSpace);
			addCommandBindingWithDefaultHandler(AppCommands.TypeEllipsis);
			addCommandBindingWithDefaultHandler(AppCommands.TypeLRM);
			addCommandBindingWithDefaultHandler(AppCommands.TypeRLM);
		}

		/// <summary>
		/// Each safe… helper does nothing, or returns false, when the table has no binding for the
		/// id, so callers need not check first.
		/// </summary>
		protected void safeSetEnabledCommandBinding(string commandId, bool isEnabled)
		{
			CommandBinding commandBinding = this.CommandBindingTable[commandId];
			if (commandBinding != null)
			{
				commandBinding.IsEnabled = isEnabled;
			}
		}

		protected bool safeGetEnabledCommandBinding(string commandId)
		{
			CommandBinding commandBinding = this.CommandBindingTable[commandId];
			return commandBinding != null && commandBinding.IsEnabled;
		}

		protected void safeSetCheckedCommandBinding(string commandId, bool isChecked)
		{
			CommandBinding commandBinding = this.CommandBindingTable[commandId];
			if (commandBinding != null)
			{
				commandBinding.IsChecked = isChecked;
			}
		}

		/// <summary>
		/// Visibility is stored inverted, as IsHidden.
		/// </summary>
		protected void safeSetVisibleCommandBinding(string commandId, bool isVisible)
		{
			CommandBinding commandBinding = this.CommandBindingTable[commandId];
			if (commandBinding != null)
			{
				commandBinding.IsHidden = !isVisible;
			}
		}

		protected bool hasCommandBinding(string commandId)
		{
			return this.CommandBindingTable[commandId] != null;
		}

		/// <summary>
		/// Precondition: the concrete class implements IUndoable, or this throws. Undo and Redo
		/// start disabled and are re-enabled only when the undoable reports a change to its lists.
		/// </summary>
		protected void setUndoRedoHandlers()
		{
			IUndoable undoable = this as IUndoable;
			if (undoable == null)
			{
				throw new System.InvalidOperationException("Cannot set undo/redo handlers if control is not IUndoable");
			}
			addCommandBindingWithHandler("Undo", new CommandBinding.CommandHandler(handleUndo));
			addCommandBindingWithHandler("Redo", new CommandBinding.CommandHandler(handleRedo));
			commandBindingTable["Undo"].IsEnabled = false;
			commandBindingTable["Redo"].IsEnabled = false;
			undoable.UndoRedoListChanged += new UndoRedoListChangedHandler(handleUndoRedoListChanged);
		}

		/// <summary>
		/// Enables each command from its list length, so 2 undo entries and 0 redo entries enable
		/// Undo and disable Redo.
		/// </summary>
		private void handleUndoRedoListChanged()
		{
			IUndoable undoable = this as IUndoable;
			commandBindingTable["Undo"].IsEnabled = (undoable.UndoListLength > 0);
			commandBindingTable["Redo"].IsEnabled = (undoable.RedoListLength > 0);
		}

		/// <summary>
		/// Both handlers report success unconditionally after delegating to the IUndoable.
		/// </summary>
		protected bool handleUndo()
		{
			IUndoable undoable = this as IUndoable;
			undoable.UndoLast();
			return true;
		}

		protected bool handleRedo()
		{
			IUndoable undoable = this as IUndoable;
			undoable.RedoLast();
			return true;
		}

		/// <summary>
		/// hasHandlerForCommand is true whenever a binding exists, even when that binding is then
		/// refused. forced skips only the enabled check, and a hidden binding is refused even when
		/// forced, so a disabled, visible binding runs only with forced true, while a hidden one
		/// never runs.
		/// </summary>
		public bool dispatchCommand(string id, object param, bool forced, out bool hasHandlerForCommand)
		{
			CommandBinding commandBinding = commandBindingTable[id];
			if (commandBinding != null)
			{
				hasHandlerForCommand = true;
				if (!forced && !commandBinding.IsEnabled)
				{
					return false;
				}
				if (commandBinding.IsHidden)
				{
					return false;
				}
				// A null param selects the parameterless Execute overload, so a handler is never
				// passed null as an argument.
				if (param == null)
				{
					return commandBinding.Execute();
				}
				return commandBinding.Execute(param);
			}
			else
			{
				hasHandlerForCommand = false;
				return false;
			}
		}

		/// <summary>
		/// For each listed command, a placeholder bound to dummyHandler is inserted and its flag
		/// set if nothing is bound yet; IsHidden then follows the current visibility value and
		/// IsEnabled is the negation of the flag. Placeholders can therefore appear in menus but
		/// stay disabled, while real bindings are re-enabled on every pass.
		/// </summary>
		protected void SetMenuVisibility()
		{
			// As an example of the edit rules, TEX hides SelectAllSegments, GoToSegment,
			// GoToSegmentSettings, SplitSegments, JoinSegments, Lock and EditSource, but shows
			// CopySelectionToTarget, CopySourceToTarget and RevertSource.
			if (MyEditMenuVisibility != EditMenuVisibility.None)
			{
				if (commandBindingTable["SelectAllSegments"] == null)
				{
					commandBindingTable["SelectAllSegments"] = new CommandBinding("SelectAllSegments", new CommandBinding.CommandHandler(dummyHandler));
					dummySelectAllSegments = true;
				}
				commandBindingTable["SelectAllSegments"].IsHidden = (MyEditMenuVisibility != EditMenuVisibility.Full);
				commandBindingTable["SelectAllSegments"].IsEnabled = !dummySelectAllSegments;
				if (commandBindingTable["CopySelectionToTarget"] == null)
				{
					commandBindingTable["CopySelectionToTarget"] = new CommandBinding("CopySelectionToTarget", new CommandBinding.CommandHandler(dummyHandler));
					dummyCopySelectionToTarget = true;
				}
				commandBindingTable["CopySelectionToTarget"].IsHidden = (MyEditMenuVisibility == EditMenuVisibility.TMEdit || MyEditMenuVisibility == EditMenuVisibility.TranslationDocReadOnly);
				commandBindingTable["CopySelectionToTarget"].IsEnabled = !dummyCopySelectionToTarget;
				if (commandBindingTable["CopySourceToTarget"] == null)
				{
					commandBindingTable["CopySourceToTarget"] = new CommandBinding("CopySourceToTarget", new CommandBinding.CommandHandler(dummyHandler));
					dummyCopySourceToTarget = true;
				}
				commandBindingTable["CopySourceToTarget"].IsHidden = (MyEditMenuVisibility == EditMenuVisibility.TMEdit || MyEditMenuVisibility == EditMenuVisibility.TranslationDocReadOnly);
				commandBindingTable["CopySourceToTarget"].IsEnabled = !dummyCopySourceToTarget;
				if (commandBindingTable["GoToSegment"] == null)
				{
					commandBindingTable["GoToSegment"] = new CommandBinding("GoToSegment", new CommandBinding.CommandHandler(dummyHandler));
					dummyGoToSegment = true;
				}
				// For TranslationDocReadOnly, GoToSegment is the only edit command left visible.
				commandBindingTable["GoToSegment"].IsHidden = (MyEditMenuVisibility != EditMenuVisibility.Full && MyEditMenuVisibility != EditMenuVisibility.TranslationDocReadOnly);
				commandBindingTable["GoToSegment"].IsEnabled = !dummyGoToSegment;
				if (commandBindingTable["GoToSegmentSettings"] == null)
				{
					commandBindingTable["GoToSegmentSettings"] = new CommandBinding("GoToSegmentSettings", new CommandBinding.CommandHandler(dummyHandler));
					dummyGoToSegmentSettings = true;
				}
				commandBindingTable["GoToSegmentSettings"].IsHidden = (MyEditMenuVisibility != EditMenuVisibility.Full);
				commandBindingTable["GoToSegmentSettings"].IsEnabled = !dummyGoToSegmentSettings;
				if (commandBindingTable["SplitSegments"] == null)
				{
					commandBindingTable["SplitSegments"] = new CommandBinding("SplitSegments", new CommandBinding.CommandHandler(dummyHandler));
					dummySplitSegments = true;
				}
				commandBindingTable["SplitSegments"].IsHidden = (MyEditMenuVisibility != EditMenuVisibility.Full);
				commandBindingTable["SplitSegments"].IsEnabled = !dummySplitSegments;
				if (commandBindingTable["JoinSegments"] == null)
				{
					commandBindingTable["JoinSegments"] = new CommandBinding("JoinSegments", new CommandBinding.CommandHandler(dummyHandler));
					dummyJoinSegments = true;
				}
				commandBindingTable["JoinSegments"].IsHidden = (MyEditMenuVisibility != EditMenuVisibility.Full);
				commandBindingTable["JoinSegments"].IsEnabled = !dummyJoinSegments;
				if (commandBindingTable["EditSource"] == null)
				{
					commandBindingTable["EditSource"] = new CommandBinding("EditSource", new CommandBinding.CommandHandler(dummyHandler));
					dummyEditSource = true;
				}
				commandBindingTable["EditSource"].IsHidden = (MyEditMenuVisibility == EditMenuVisibility.TMEdit || MyEditMenuVisibility == EditMenuVisibility.TEX || MyEditMenuVisibility == EditMenuVisibility.TranslationDocReadOnly);
				commandBindingTable["EditSource"].IsEnabled = !dummyEditSource;
				if (commandBindingTable["RevertSource"] == null)
				{
					commandBindingTable["RevertSource"] = new CommandBinding("RevertSource", new CommandBinding.CommandHandler(dummyHandler));
					dummyRevertSource = true;
				}
				commandBindingTable["RevertSource"].IsHidden = (MyEditMenuVisibility == EditMenuVisibility.TMEdit || MyEditMenuVisibility == EditMenuVisibility.TranslationDocReadOnly);
				commandBindingTable["RevertSource"].IsEnabled = !dummyRevertSource;
				if (commandBindingTable["Lock"] == null)
				{
					commandBindingTable["Lock"] = new CommandBinding("Lock", new CommandBinding.CommandHandler(dummyHandler));
					dummyLock = true;
				}
				commandBindingTable["Lock"].IsHidden = (MyEditMenuVisibility != EditMenuVisibility.Full);
				commandBindingTable["Lock"].IsEnabled = !dummyLock;
			}
			// The IsHidden value this section sets for ShowPreview is overwritten below from
			// MyPreviewMenuVisibility.
			if (this.MyViewMenuVisibility != CommandControl.ViewMenuVisibility.None)
			{
				if (commandBindingTable[AppCommands.ResetCurrentLayout] == null)
				{
					commandBindingTable[AppCommands.ResetCurrentLayout] = new CommandBinding(AppCommands.ResetCurrentLayout, new CommandBinding.CommandHandler(dummyHandler));
					dummyResetCurrentLayout = true;
				}
				commandBindingTable[AppCommands.ResetCurrentLayout].IsHidden = (this.MyViewMenuVisibility == CommandControl.ViewMenuVisibility.NoLayout);
				commandBindingTable[AppCommands.ResetCurrentLayout].IsEnabled = !dummyResetCurrentLayout;
				if (commandBindingTable[AppCommands.SwitchToNextLayout] == null)
				{
					commandBindingTable[AppCommands.SwitchToNextLayout] = new CommandBinding(AppCommands.SwitchToNextLayout, new CommandBinding.CommandHandler(dummyHandler));
					dummySwitchToNextLayout = true;
				}
				commandBindingTable[AppCommands.SwitchToNextLayout].IsHidden = (this.MyViewMenuVisibility == CommandControl.ViewMenuVisibility.NoLayout || this.MyViewMenuVisibility == CommandControl.ViewMenuVisibility.RefDoc);
				commandBindingTable[AppCommands.SwitchToNextLayout].IsEnabled = !dummySwitchToNextLayout;
				if (commandBindingTable[AppCommands.Layouts] == null)
				{
					commandBindingTable[AppCommands.Layouts] = new CommandBinding(AppCommands.Layouts, new CommandBinding.CommandHandler(dummyHandler));
					dummyCurrentLayout = true;
				}
				commandBindingTable[AppCommands.Layouts].IsHidden = (this.MyViewMenuVisibility == CommandControl.ViewMenuVisibility.NoLayout || this.MyViewMenuVisibility == CommandControl.ViewMenuVisibility.RefDoc);
				commandBindingTable[AppCommands.Layouts].IsEnabled = !dummyCurrentLayout;
				if (commandBindingTable["Highlights"] == null)
				{
					commandBindingTable["Highlights"] = new CommandBinding("Highlights", new CommandBinding.CommandHandler(dummyHandler));
					dummyShowHighlights = true;
				}
				commandBindingTable["Highlights"].IsHidden = (this.MyViewMenuVisibility == CommandControl.ViewMenuVisibility.NoLayout || this.MyViewMenuVisibility == CommandControl.ViewMenuVisibility.RefDoc);
				commandBindingTable["Highlights"].IsEnabled = !dummyShowHighlights;
				if (commandBindingTable["TooltipsForMarkedText"] == null)
				{
					commandBindingTable["TooltipsForMarkedText"] = new CommandBinding("TooltipsForMarkedText", new CommandBinding.CommandHandler(dummyHandler));
					dummyShowTooltipsForMarkedText = true;
				}
				commandBindingTable["TooltipsForMarkedText"].IsHidden = (this.MyViewMenuVisibility == CommandControl.ViewMenuVisibility.NoLayout || this.MyViewMenuVisibility == CommandControl.ViewMenuVisibility.RefDoc);
				commandBindingTable["TooltipsForMarkedText"].IsEnabled = !dummyShowTooltipsForMarkedText;
				if (commandBindingTable["ActiveRow"] == null)
				{
					commandBindingTable["ActiveRow"] = new CommandBinding("ActiveRow", new CommandBinding.CommandHandler(dummyHandler));
					dummyActiveRow = true;
				}
				commandBindingTable["ActiveRow"].IsHidden = (this.MyViewMenuVisibility == CommandControl.ViewMenuVisibility.NoLayout || this.MyViewMenuVisibility == CommandControl.ViewMenuVisibility.RefDoc);
				commandBindingTable["ActiveRow"].IsEnabled = !dummyActiveRow;
				if (commandBindingTable["ShowPreview"] == null)
				{
					commandBindingTable["ShowPreview"] = new CommandBinding("ShowPreview", new CommandBinding.CommandHandler(dummyHandler));
					dummyShowPreview = true;
				}
				commandBindingTable["ShowPreview"].IsHidden = (this.MyViewMenuVisibility == CommandControl.ViewMenuVisibility.NoLayout);
				commandBindingTable["ShowPreview"].IsEnabled = !dummyShowPreview;
			}
			// RunRegexTagger is handled whatever the edit and view values are; it is never hidden
			// here and is enabled only when the format value is TranslationDoc and a real binding
			// exists.
			if (commandBindingTable["RunRegexTagger"] == null)
			{
				commandBindingTable["RunRegexTagger"] = new CommandBinding("RunRegexTagger", new CommandBinding.CommandHandler(dummyHandler));
				dummyRunRegexTagger = true;
			}
			commandBindingTable["RunRegexTagger"].IsEnabled = (MyFormatMenuVisibility != FormatMenuVisibility.General && MyFormatMenuVisibility != FormatMenuVisibility.TranslationDocReadOnly && !dummyRunRegexTagger);
			if (commandBindingTable["RunRegexTagger"] == null)
			{
				commandBindingTable["RunRegexTagger"] = new CommandBinding("RunRegexTagger", new CommandBinding.CommandHandler(dummyHandler));
				dummyRunRegexTagger = true;
			}
			commandBindingTable["RunRegexTagger"].IsEnabled = (MyFormatMenuVisibility != FormatMenuVisibility.General && MyFormatMenuVisibility != FormatMenuVisibility.TranslationDocReadOnly && !dummyRunRegexTagger);
			// This runs after the view section, so these IsHidden values are the final ones for
			// ShowPreview; ShowViewPane and ViewPaneContent get no placeholder and change only if
			// they are bound.
			bool visible = MyPreviewMenuVisibility == CommandControl.PreviewMenuVisibility.Preview;
			safeSetVisibleCommandBinding("ShowPreview", visible);
			safeSetVisibleCommandBinding("ShowViewPane", !visible);
			safeSetVisibleCommandBinding("ViewPaneContent", !visible);
			CommandManager.Instance.PurgeMenuSplitters();
		}

		/// <summary>
		/// Makes later SetMenuVisibility passes disable ShowPreview, even a real binding, as long
		/// as the view section runs.
		/// </summary>
		protected void DisablePreviewMenu()
		{
			dummyShowPreview = true;
		}

		private bool dummyHandler()
		{
			return true;
		}

		public virtual void UpdateView()
		{
		}

		/// <summary>
		/// Sealed so that mnemonics fire only with Alt held and neither Shift nor Ctrl: Alt+F
		/// reaches base.ProcessMnemonic, while a plain F or Alt+Shift+F returns false.
		/// </summary>
		protected sealed override bool ProcessMnemonic(char charCode)
		{
			return (Control.ModifierKeys & Keys.Alt) != Keys.None && (Control.ModifierKeys & Keys.Shift) == Keys.None && (Control.ModifierKeys & Keys.Control) == Keys.None && base.ProcessMnemonic(charCode);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
