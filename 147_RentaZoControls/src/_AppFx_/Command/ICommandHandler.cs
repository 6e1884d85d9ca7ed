/*
 * A command handler owns a command binding table and a dispatcher, lists its active child command
 * controls and refreshes the command UI on request. Forms add calls to suspend, resume and perform
 * layout, plus SyncInvoke to run an action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using RentaZo.ApplicationFramework;

namespace RentaZo.Controls._AppFx_.Command
{
    public interface ICommandHandler
    {
        CommandBindingTable CommandBindingTable { get; }
        IEnumerable<CommandControl> GetActiveChildren();
        CommandDispatcher CommandDispatcher { get; }
        void UpdateCommandUI();
    }

    public interface ICommandHandlerForm : ICommandHandler
    {
        void SuspendLayout();
        void ResumeLayout();
        void PerformLayout();
        void SyncInvoke(Action action);
    }
}
