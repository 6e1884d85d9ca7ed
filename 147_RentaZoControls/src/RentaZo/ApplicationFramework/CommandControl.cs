using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls._AppFx_.Command;
using RentaZo.Utils.Gui;
using ButtonItem=DevExpress.XtraBars.BarButtonItem;
using CheckItem=DevExpress.XtraBars.BarCheckItem;
using ContextMenu=System.Windows.Forms.ContextMenu;
using ContextMenuStrip=System.Windows.Forms.ContextMenuStrip;
using DropDownButton=DevExpress.XtraBars.BarSubItem;
using RentaZo.ApplicationFramework.Images;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using MenuItem=DevExpress.XtraBars.BarItem;
using RibbonControl=DevExpress.XtraBars.Ribbon.RibbonControl;
using RibbonPage=DevExpress.XtraBars.Ribbon.RibbonPage;
using RibbonPageGroup=DevExpress.XtraBars.Ribbon.RibbonPageGroup;
using StatusStripItem=DevExpress.XtraBars.BarItem;
using ToolStripControlHost=System.Windows.Forms.ToolStripControlHost;
using ToolStripItem=System.Windows.Forms.ToolStripItem;
using ToolStripMenuItem=System.Windows.Forms.ToolStripMenuItem;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// CommandControls are form controls that may use the CommandBindingTable to tie controls and commands together.
    /// </summary>
    [NonLocalized]
    public class CommandControl : UpdatableOnEvent, ICommandHandler
    {
        protected CommandBindingTable commandBindingTable;

        protected ICommandBindingHelper commandBindingHelper;
        protected bool showLinks = false;
        private CommandDispatcher commandDispatcher = null;
        public bool ShowLinks
        {
            get { return showLinks; }
            set
            {
                showLinks = value;
            }
        }

        public CommandControl()
        {
            InitializeComponent();

            commandBindingTable = new CommandBindingTable();
        }

        // GetActiveChildren
        /// <summary>
        /// Returns the sequence of children that are most likely actively(currently) handling the commands of this parent
        /// In the simplest case we only have one child(active) control that has to handle this commands
        /// </summary>
        public virtual IEnumerable<CommandControl> GetActiveChildren()
        {
            // Leaf controls keep this empty default. That ends the recursion in HasCommandHandler,
            // GetCommandBindingRecursively and UpdateCommandUI.
            return new CommandControl[] { };
        }

        public virtual string SelectedRibbonPageName
        {
            get { return string.Empty; }
        }

        public virtual List<string> ForceHiddenRibbonPageName
        {
            // A new list is built on every read, so a caller may change the returned list without
            // affecting later reads.
            get { return new List<string>() { "rpTranslation",
                                                "rpReview",
                                                "rpTB",
                                                "rpTM",
                                                "rpMuses",
                                                "rpLiveDocs",
                                                "rpTMEditor",
                                                "rpTBEditor" }; }
        }

        public bool HasCommandHandler(string id)
        {
            // Active children are asked first, and recursively. This control's own table is
            // checked only when no child claims the id.
            var result = GetActiveChildren().Any(child => child.HasCommandHandler(id));

            if (!result)
            {
                bool isIdInBindingTable = commandBindingTable.Contains(id);
                result = isIdInBindingTable;
            }

            return result;
        }

        /// <summary>
        /// Tests whether this control has a binding for the command that is dispatched always
        /// </summary>
        public bool HasAlwaysCommandHandler(string id)
        {
            // Only this control's own table is checked, not its active children.
            if (commandBindingTable.Contains(id) && commandBindingTable[id].DispatchAlways)
                return true;

            return false;
        }

        /// <summary>
        /// Property of the CommandBindingTable for this control
        /// </summary>
        public CommandBindingTable CommandBindingTable
        {
            get { return commandBindingTable; }
        }

        /// <summary>
        /// Gets the command binding for a command id first searching among the child controls and then in the current command table
        /// </summary>
        public CommandBinding GetCommandBindingRecursively(string id)
        {
            // Depth-first: a child's binding for an id wins over this control's own binding for
            // the same id. Returns null when no control in the active tree has the id.
            foreach (var child in GetActiveChildren())
            {
                CommandBinding result = child.GetCommandBindingRecursively(id);
                if (result != null)
                    return result;
            }

            if(commandBindingTable.Contains(id))
                return commandBindingTable[id];

            return null;
        }

        #region ICommandHandler Members
        /// <summary>
        /// Inits the command binding table. Called from ctors.
        /// Presumably derived, nonabstract CommandControls must override this
        /// </summary>
        protected virtual void InitCommandTable()
        {
            // The base version only throws, so a derived class that calls it must override it.
            throw new Exception("The InitCommandTable must be overriden.");
        }

        /// <summary>
        /// Call this to handle an event that may change the CommandBindingTable states in the control
        /// By default, Checked, Enabled and Hidden states are updated.
        /// </summary>
        public void UpdateCommandUI()
        {
            //When UpdateCmdUI not run on the UI thread.
            Bridarix.Utils.InvokeHelper.AsyncInvoke(this, delegate
                {
                    // This control updates before its active children. Each child goes through its
                    // own UpdateCommandUI, so the whole active subtree is refreshed.
                    handleUpdateCommandUI();

                    foreach (var childCommandControl in GetActiveChildren())
                        childCommandControl.UpdateCommandUI();
                });
        }

        public virtual bool IsMenuForceHidden(string menuName)
        {
            return false;

        }

        public virtual bool IsToolStripForceHidden(string toolbarName)
        {
            return false;

        }

        protected virtual void handleUpdateCommandUI()
        {
        }

        /// <summary>
        /// derived classes should override, to append link string after commandcontrol text
        /// </summary>
        /// <param name="commandId"></param>
        /// <returns></returns>
        protected virtual string getLinkString(string commandId)
        {
            // addCommand and addCommandWithoutContextMenu call this when ShowLinks is on, so such
            // a derived class must override it.
            throw new NotImplementedException("getLinkString method should be implemented to get localized texts for links");
        }

        /// <summary>
        /// derived classes should override, to append link string after commandcontrol text
        /// </summary>
        /// <param name="commandId"></param>
        /// <returns></returns>
        protected virtual string getMenuString(string commandId)
        {
            throw new NotImplementedException("getMenuString method should be implemented to get localized texts for context menu items for links");
        }

        /// <summary>
        /// commandBindingHelper is never assigned in this class, so a derived class must set it
        /// before calling this. With ShowLinks off, no descriptor is passed and neither text getter
        /// is called. onlyInContextMenu passes a null link text but still fetches the menu text.
        /// </summary>
        protected void addCommand(string id, LinkCommandControl.CommandColumn column, Func<bool> handler, bool onlyInContextMenu = false)
        {
            if (showLinks)
            {
                var link = onlyInContextMenu ? null : getLinkString(id);
                var desc = new LinkCommandDescriptor(link, getMenuString(id), column);
                commandBindingHelper.AddCommand(id, handler, desc, true);
            }
            else
            {
                commandBindingHelper.AddCommand(id, handler, null, true);
            }
        }

        /// <summary>
        /// This matches addCommand, except that the last argument to AddCommand is false. A link
        /// text is always fetched when ShowLinks is on.
        /// </summary>
        protected void addCommandWithoutContextMenu(string id, LinkCommandControl.CommandColumn column, Func<bool> handler)
        {
            if (showLinks)
            {
                var desc = new LinkCommandDescriptor(getLinkString(id), getMenuString(id), column);
                commandBindingHelper.AddCommand(id, handler, desc, false);
            }
            else
            {
                commandBindingHelper.AddCommand(id, handler, null, false);
            }
        }

        protected bool executeCommand(Action command)
        {
            // Always reports the command as handled. An exception from the action propagates to
            // the caller.
            command();
            return true;
        }

        protected void addCommandBinding(CommandBinding commandBinding)
        {
            // Stored under the binding's own ID, so the key always matches CommandBinding.ID.
            CommandBindingTable[commandBinding.ID] = commandBinding;
        }

        protected void addCommandBindingWithHandler(string name, CommandBinding.CommandHandler handler, bool dispatchAlways = false)
        {
            addCommandBinding(new CommandBinding(name, handler, dispatchAlways));
        }

        protected void addCommandBindingWithHandler(string name, CommandBinding.CommandHandlerWithParam handler, bool dispatchAlways = false)
        {
            addCommandBinding(new CommandBinding(name, handler, dispatchAlways));
        }

        protected void addCommandBindingWithAction(string name, Action handler)
        {
            // The action is wrapped so the binding returns true after running it. Such bindings
            // are never dispatched always.
            addCommandBinding(new CommandBinding(name, () => executeCommand(handler), false));
        }

        protected void addCommandBindingWithDefaultHandler(string commandId, bool dispatchAlways = false)
        {
            addCommandBinding(CommandBinding.CreateWithDefaultHandler(commandId, dispatchAlways));
        }

        protected void addCommandBindingWithContextMenu(string id, CommandBinding.CommandHandler handler, ToolStripMenuItem contextMenuItem = null)
        {
            addCommandBindingWithHandler(id, handler, false);
            if (contextMenuItem != null)
            {
                // The item is registered with the window that is current at call time. So
                // CommandManager.Instance must exist and a window must be registered, otherwise
                // this throws.
                CommandManager.Instance.CurrentWindowCommandManager.AddCommand(id, contextMenuItem);
            }
        }

        protected void safeSetEnabledCommandBinding(string commandId, bool isEnabled)
        {
            // Ids found nowhere in the active tree are ignored. The property is written only when
            // the value actually changes.
            CommandBinding cb = GetCommandBindingRecursively(commandId);
            if ( (cb != null) && (cb.IsEnabled != isEnabled) )
                cb.IsEnabled = isEnabled;
        }

        protected bool safeGetEnabledCommandBinding(string commandId)
        {
            // Unknown ids read as disabled.
            CommandBinding cb = GetCommandBindingRecursively(commandId);
            return ( (cb != null) && (cb.IsEnabled) );
        }

        protected void safeSetCheckedCommandBinding(string commandId, bool isChecked)
        {
            CommandBinding cb = GetCommandBindingRecursively(commandId);
            if ( cb != null )
                cb.IsChecked = isChecked;
        }

        protected void safeSetVisibleCommandBinding(string commandId, bool isVisible)
        {
            CommandBinding cb = GetCommandBindingRecursively(commandId);
            // Visibility is stored inverted, as IsHidden.
            if (cb != null)
                cb.IsHidden = !isVisible;
        }

        protected bool hasCommandBinding(string commandId)
        {
            return this.CommandBindingTable[commandId] != null;
        }

        /// <summary>
        /// Localizes and sets the icon for context menu items.
        /// </summary>
        protected void localizeAndGetIconsContextMenu()
        {
            // Reads fields of the runtime type, public and non-public. Only fields named
            // m_<commandId> holding a ToolStripMenuItem are touched.
            FieldInfo[] fields = this.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

            for (int i = 0; i < fields.Length; i++)
            {
                object val = fields[i].GetValue(this);
                string fieldName = fields[i].Name;

                // Names of two characters or fewer are skipped, so a bare "m_" field is ignored.
                if (fieldName.Length > 2)
                {
                    ToolStripMenuItem menuItem = val as ToolStripMenuItem;

                    if ((menuItem != null) && (fieldName.StartsWith("m_")))
                    {
                        // "m_FindNext_" becomes "FindNext": the prefix is removed and all trailing
                        // underscores are trimmed. This lets several fields map to one command id.
                        string cmdId = fieldName.Remove(0, 2);
                        cmdId = cmdId.TrimEnd('_');

                        string text = RentaZoResourceManager.Instance.GetTrickyString("Commands." + cmdId);
                        // Resource texts may hold line breaks. They are flattened so the menu item
                        // shows a single line.
                        menuItem.Text = text.Replace(Environment.NewLine, " ");
                        menuItem.Image = ImageProvider.GetImage(cmdId, true, "");
                    }
                    
                }
            }           
        }
        #endregion


        #region IKeyboardReceiver Members

        /// <summary>
        /// Mnemonics are passed on only while Alt alone is held. Alt+Shift, Alt+Ctrl or no Alt at
        /// all return false. The method is sealed, so derived controls cannot change this.
        /// </summary>
        protected sealed override bool ProcessMnemonic(char charCode)
        {
            //If we HAVE MODIFIERS the shortcur can be processed otherwise the control will not get noticed..
            //Override this if that is needed otherwise activating controls will be hard.
            return ((ModifierKeys & Keys.Alt) != 0 && (ModifierKeys & Keys.Shift) == 0 && (ModifierKeys & Keys.Control) == 0) && base.ProcessMnemonic(charCode);
        }

        #endregion


        public CommandDispatcher CommandDispatcher { get {
            // Created on first access and reused after that, so there is one dispatcher per
            // control.
            if(commandDispatcher == null)
            {
                commandDispatcher = new CommandDispatcher(this);
            }
            return commandDispatcher;
        } }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }


    /// <summary>
    /// A dictionary that holds command ids under the controls that activate them.
    /// </summary>
    public class CommandControlsCollection : System.Collections.DictionaryBase
    {
        /// <summary>
        /// An element of the collection, indexed by control of id.
        /// </summary>
        public System.Collections.Specialized.StringCollection this[object key]
        {
            get
            {
                // Returns null for a missing key.
                return (System.Collections.Specialized.StringCollection)this.Dictionary[key];
            }
            set
            {
                this.Dictionary[key] = value;
            }
        }
        /// <summary>
        /// List of keys.
        /// </summary>
        public System.Collections.ICollection Keys
        {
            get
            {
                return this.Dictionary.Keys;
            }
        }
        /// <summary>
        /// List of values.
        /// </summary>
        public System.Collections.ICollection Values
        {
            get
            {
                return this.Dictionary.Values;
            }
        }
        /// <summary>
        /// Adds a control to the collection with its associated command ids.
        /// </summary>
        public void Add(object key, System.Collections.Specialized.StringCollection value)
        {
            // Throws if the key already exists; the indexer replaces instead.
            this.Dictionary.Add(key, value);
        }
        /// <summary>
        /// Tests whether the control was cached or not.
        /// </summary>
        public bool Contains(object key)
        {
            return this.Dictionary.Contains(key);
        }
        /// <summary>
        /// Removes a control from the dictionary.
        /// </summary>
        public void Remove(object key)
        {
            this.Dictionary.Remove(key);
        }

        /// <summary>
        /// Validation runs on insert, set and remove, so removing with a key of another type also
        /// throws.
        /// </summary>
        protected override void OnInsert(object key, object value)
        {
            this.OnValidate(key, value);
        }
        protected override void OnRemove(object key, object value)
        {
            this.OnValidate(key, value);
        }
        protected override void OnSet(object key, object oldValue, object newValue)
        {
            this.OnValidate(key, newValue);
        }
        protected override void OnValidate(object key, object value)
        {
            if (!((key is System.Windows.Forms.ToolBar) || (key is System.Windows.Forms.MenuItem) || (key is System.Windows.Forms.ToolStripMenuItem) ||
                (key is System.Windows.Forms.ToolStrip) || (key is DevExpress.XtraBars.BarItem) || (key is RibbonPageGroup) || (key is RibbonPage) || (key is RibbonCommandForm)))
            {
                throw new ArgumentException("key must be of type MenuItem, ToolStripMenuItem, ToolStripButton, ToolBar, " +
                    "BarItem, RibbonPageGroup, RibbonPage or RibbonCommandForm.", "key");
            }

            // A null value is rejected too, because null is not a StringCollection.
            if (!(value is System.Collections.Specialized.StringCollection))
            {
                throw new ArgumentException("value must be of type StringCollection.", "value");
            }
        }
    }
}
