using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls._AppFx_.Command;
using RentaZo.Controls._Client_;
using RentaZo.Utils.Gui;
using ICommandHandler = RentaZo.Controls._AppFx_.Command.ICommandHandler;

namespace RentaZo.ApplicationFramework {
    [NonLocalized]
    public class RibbonCommandForm : RibbonForm, ICommandHandlerForm, ICommandHandler {
        protected CommandBindingTable commandBindingTable;
        private CommandDispatcher commandDispatcher;

        protected RibbonCommandForm() {
            #if !DEBUG
            if (DesignHelper.IsDesigning()) { return; }
            #endif
            commandBindingTable = new CommandBindingTable();
            initializeCommandManager();
        }

        public WindowCommandManager WindowCommandManager { get; set; }

        protected void initializeCommandManager() {
            WindowCommandManager = new WindowCommandManager(this);
            if (CommandManager.Instance != null) {
                CommandManager.Instance.RegisterCommandWindow(this, WindowCommandManager);
            }
            addNonMenuCommands();
        }

        protected override void OnClosed(EventArgs e) {
            base.OnClosed(e);
            CommandManager.Instance.UnRegisterCommandWindow(this);
            RibbonRegistry.Instance.UnregisterRibbon(Ribbon);
        }

        protected override void OnLoad(EventArgs e) {
            #if !DEBUG
            if (DesignHelper.IsDesigning()) { return; }
            #endif
            base.OnLoad(e);
            CommandManager.Instance.RegisterCommandWindow(this, WindowCommandManager);
            RibbonRegistry.Instance.RegisterRibbon(Ribbon);
        }

        protected virtual void addNonMenuCommands() {
            // Do nothing by default.
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            // scancode is in bits 16-24
            byte scanCode = (byte) (((int) msg.LParam >> 16) & 0x7F);
            Ribbon.AllowKeyTips = true;
            if (KeyboardController.HandleKeyDown(keyData, scanCode)) {
                Ribbon.AllowKeyTips = false;
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        public CommandBindingTable CommandBindingTable => commandBindingTable;

        public CommandDispatcher CommandDispatcher => commandDispatcher ?? (commandDispatcher = createCommandDispatcher());

        /// <summary>
        /// Retrieves the sub controls of the form that are active.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{CommandControl}"/> containing the command controls that are active.</returns>
        /// <remarks>Used to update the user interface of the form.</remarks>
        public virtual IEnumerable<CommandControl> GetActiveChildren() {
            throw new Exception("The GetActiveChildren method must be overriden.");
        }

        protected virtual CommandDispatcher createCommandDispatcher() {
            return new CommandDispatcher(this);
        }

        public void UpdateCommandUI() {
            handleUpdateCommandUI();
            foreach (CommandControl child in GetActiveChildren()) {
                child.UpdateCommandUI();
            }
        }

        protected virtual void handleUpdateCommandUI() {
            // Do nothing by default.
        }

        protected virtual void initCommandTable() {
            throw new Exception("The InitCommandTable method must be overriden.");
        }

        public void SyncInvoke(Action action) {
            InvokeHelper.SyncInvoke(this, action);
        }

        void ICommandHandlerForm.SuspendLayout() {
            base.SuspendLayout();
        }

        void ICommandHandlerForm.ResumeLayout() {
            base.ResumeLayout();
        }

        void ICommandHandlerForm.PerformLayout() {
            base.PerformLayout();
        }
    }
}
