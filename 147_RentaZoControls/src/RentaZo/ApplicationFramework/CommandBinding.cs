/*
 * Ties a command ID to a handler and runs it, reporting each successful run as a telemetry event.
 * Its state and appearance members look up the matching Command in CommandManager by ID on every
 * call. A binding either wraps a caller's delegate, with or without a parameter, or, when made by
 * CreateWithDefaultHandler, forwards every run to DefaultCommandHandler with its ID. The telemetry
 * logger is fixed at construction, so AppCommands.TelemetryBlackList is read only then. When no
 * Command is registered for the ID, state getters return false and setters and appearance calls do
 * nothing.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using DevExpress.XtraBars.Ribbon;
using System.Linq;

#nullable enable
namespace RentaZo.ApplicationFramework
{
  public class CommandBinding
  {
    /// <summary>
    /// At most one of the two handler fields is set, and only by the matching constructor, so a
    /// binding built from a parameterless handler returns false from Execute(object), and one built
    /// from a parameter handler returns false from Execute().
    /// </summary>
    private CommandBinding.CommandHandler? commandHandler;
    private CommandBinding.CommandHandlerWithParam? commandHandlerWithParam;
    private readonly IRentazoTelemetryLogger? telemetryLogger;
    /// <summary>
    /// When true, both Execute overloads ignore the handler fields and call DefaultCommandHandler
    /// instead.
    /// </summary>
    private bool hasDefaultHandler;

    public static CommandBinding CreateWithDefaultHandler(
      string id,
      bool dispatchAlways = false)
    {
      // Uses the ID-only constructor, so no delegate is stored and this flag alone decides how
      // Execute runs.
      return new CommandBinding(id)
      {
        DispatchAlways = dispatchAlways,
        hasDefaultHandler = true
      };
    }

    public CommandBinding(string id)
    {
      this.ID = id;
      this.DispatchAlways = false;
      telemetryLogger = GetTelemetryLogger(ID);
    }

    public CommandBinding(string id, CommandBinding.CommandHandler commandHandler, bool dispatchAlways = false)
    {
      this.ID = id;
      this.commandHandler = commandHandler;
      this.DispatchAlways = dispatchAlways;
      telemetryLogger = GetTelemetryLogger(ID);
    }

    public CommandBinding(string id, CommandBinding.CommandHandlerWithParam commandHandlerWithParam, bool dispatchAlways = false)
    {
      this.ID = id;
      this.commandHandlerWithParam = commandHandlerWithParam;
      this.DispatchAlways = dispatchAlways;
      telemetryLogger = GetTelemetryLogger(ID);
    }

    public bool DispatchAlways { get;  init; }

    public bool Execute()
    {
      // A false result, whether from the handler or because none is set, skips telemetry and is
      // returned as is.
      bool result = false;
      if (this.hasDefaultHandler)
        result = DefaultCommandHandler.Instance.processCommand(this.ID, (object) null);
      else if (this.commandHandler != null)
        result = this.commandHandler();
      
      if (result)
      {
        RenraTormandExecuted telemetryEvent = new()
        {
          Id = ID
        };
        telemetryLogger?.TrackEvent(telemetryEvent);
      }

      return result;
    }

    public bool Execute(object param)
    {
      bool result = false;
      if (this.hasDefaultHandler)
        result = DefaultCommandHandler.Instance.processCommand(this.ID, param);
      else if (this.commandHandlerWithParam != null)
        result = this.commandHandlerWithParam(param);

      if (result)
      {
        RenraTormandExecuted telemetryEvent = new()
        {
          Id = ID
        };
        telemetryLogger?.TrackEvent(telemetryEvent);
      }
      return result;
    }

    public bool IsEnabled
    {
      // The Command is fetched again on each access rather than cached, so a Command registered
      // after this binding was made is still found.
      get => CommandManager.Instance.GetCommand(this.ID)?.IsEnabled ?? false;
      set
      {
        Command command = CommandManager.Instance.GetCommand(this.ID);
        if (command == null)
          return;
        command.IsEnabled = value;
      }
    }

    /// <summary>
    /// Toggles and returns the new checked state; with no Command it returns false and changes
    /// nothing.
    /// </summary>
    public bool SwitchChecked()
    {
      Command command = CommandManager.Instance.GetCommand(this.ID);
      if (command != null)
        command.IsChecked = !command.IsChecked;
      return command?.IsChecked ?? false;
    }

    public bool SwitchEnabled()
    {
      Command command = CommandManager.Instance.GetCommand(this.ID);
      if (command != null)
        command.IsEnabled = !command.IsEnabled;
      return command?.IsEnabled ?? false;
    }

    public bool IsHidden
    {
      get => CommandManager.Instance.GetCommand(this.ID)?.IsHidden ?? false;
      set
      {
        Command command = CommandManager.Instance.GetCommand(this.ID);
        if (command == null)
          return;
        command.IsHidden = value;
      }
    }

    public bool IsChecked
    {
      get => CommandManager.Instance.GetCommand(this.ID)?.IsChecked ?? false;
      set
      {
        Command command = CommandManager.Instance.GetCommand(this.ID);
        if (command == null)
          return;
        command.IsChecked = value;
      }
    }

    public bool SwitchHidden()
    {
      Command command = CommandManager.Instance.GetCommand(this.ID);
      if (command != null)
        command.IsHidden = !command.IsHidden;
      return command?.IsHidden ?? false;
    }

    public string ID { get;  init; }

    public void SetCaption(string caption)
    {
      Command command = CommandManager.Instance.GetCommand(this.ID);
      if (command == null)
        return;
      command.SetCaption(caption);
    }

    public void SetSize(RibbonItemStyles size)
    {
      Command command = CommandManager.Instance.GetCommand(this.ID);
      if (command == null)
        return;
      command.SetSize(size);
    }

    public void SetTooltip(string tooltip, string tooltipTitle = "")
    {
      Command command = CommandManager.Instance.GetCommand(this.ID);
      if (command == null)
        return;
      command.SetTooltip(tooltip, tooltipTitle);
    }

    public void SetIcons(System.Drawing.Image large, System.Drawing.Image small)
    {
      Command command = CommandManager.Instance.GetCommand(this.ID);
      if (command == null)
        return;
      command.SetIcons(large, small);
    }

    /// <summary>
    /// Example: command ID "Save" gives menu ID "m_Save".
    /// </summary>
    public static string CreateMenuIDFromCommandID(string commandID) => "m_" + commandID;

    public delegate bool CommandHandler();

    public delegate bool CommandHandlerWithParam(object param);

    /// <summary>
    /// GetService returns null when no logger is registered, so the logger can be null for that
    /// reason as well as for a blacklisted ID, and the ?. calls cover both.
    /// </summary>
    private IRentazoTelemetryLogger? GetTelemetryLogger(string id)
    {
        return AppCommands.TelemetryBlackList.Contains(id)
            ? null
            : MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
    }
  }
}
