/*
 * Binds an application command to a TextBlock so the text acts like a button. Releasing the left
 * mouse button runs the command, the command's enable and hidden changes set IsEnabled and
 * Visibility, and the tooltip comes from resources. Callers use Connect, which builds an adapter
 * and does not return it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using ApplicationCommand = RentaZo.ApplicationFramework.Command;

namespace RentaZo.Controls._AppFx_.Command.CommandAdapters;

internal class WpfTextBlockCommandAdapter : CommandAdapter
{
    private readonly TextBlock textBlock;

    protected WpfTextBlockCommandAdapter(TextBlock textBlock, ApplicationCommand command)
        : base(command)
    {
        this.textBlock = textBlock;
        this.textBlock.MouseLeftButtonUp += TextBlock_MouseLeftButtonUp;
        SetToolTip();
    }

    public static void Connect(TextBlock textBlock, ApplicationCommand command)
    {
        // The adapter is not stored; the MouseLeftButtonUp subscription keeps it reachable from
        // the TextBlock.
        new WpfTextBlockCommandAdapter(textBlock, command);
    }

    protected override void HandleEnableChangedEvent(object sender, ApplicationCommand.EnableChangedEventArgs e)
    {
        textBlock.IsEnabled = e.IsEnabled;
    }

    protected override void HandleHiddenChangedEvent(object sender, ApplicationCommand.HiddenChangedEventArgs e)
    {
        // Collapsed rather than Hidden, so a hidden command also frees its layout space.
        textBlock.Visibility = e.IsHidden ? Visibility.Collapsed : Visibility.Visible;
    }

    protected override void asyncInvokeOnUIElement(Action action)
    {
        textBlock.Dispatcher.InvokeAsync(action);
    }

    private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        AppModel.Instance.RibbonControl.HideApplicationButtonContentControl();
        command.Execute(null);
    }

    /// <summary>
    /// For command ID Save, this tries Commands.Save.Tooltip, then Commands.Save, and otherwise
    /// keeps the TextBlock text; a lookup that returns its own key counts as missing.
    /// </summary>
    private void SetToolTip()
    {
        string text = textBlock.Text;
        string text2 = "Commands." + command.ID + ".Tooltip";
        string trickyString = RentaZoResourceManager.Instance.GetTrickyString(text2);
        if (text2 != trickyString)
        {
            text = trickyString;
        }
        else
        {
            text2 = "Commands." + command.ID;
            trickyString = RentaZoResourceManager.Instance.GetTrickyString(text2);
            if (text2 != trickyString)
            {
                text = trickyString;
            }
        }

        textBlock.ToolTip = text;
    }
}
