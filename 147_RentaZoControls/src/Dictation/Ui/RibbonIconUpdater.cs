/*
 * Status observer that keeps the HeyRentaZo ribbon command's icons and tooltip in step with the
 * dictation state. On each status change it picks an icon variation from the state, loads a light
 * and a dark image for it, and sets them, along with a tooltip, on the command found in
 * CommandManager. Device name changes are ignored.
 */
using RentaZo.ApplicationFramework;
using RentaZo.ApplicationFramework.Images;
using RentaZo.Common;
using RentaZo.Controls.Dictation.Entities;
using System.Drawing;

namespace RentaZo.Controls.Dictation.Ui
{
    public class RibbonIconUpdater : IStatusChangeObserver
    {
        public void HandleDeviceNameChange(string newName)
        {
        }

        public void HandleStatusChange(HeyRentaZoDictationState dictationStatusChangedParams)
        {
            HeyRentaZoDictationStates state = dictationStatusChangedParams.DictationState;
            // NotConnected requests no variation, which gives the base icon. Every other state
            // uses its enum name, so MicOn requests the "MicOn" variation.
            string variation = state is HeyRentaZoDictationStates.NotConnected ? null : state.ToString();
            Image lightIcon = ImageProvider.GetImage(AppCommands.HeyRentaZo, true, variation);
            // The two images differ only in the boolean flag and are passed to SetIcons with the
            // dark one first.
            Image darkIcon = ImageProvider.GetImage(AppCommands.HeyRentaZo, false, variation);
            Command command = CommandManager.Instance.GetCommand(AppCommands.HeyRentaZo);
            // If no command is registered under AppCommands.HeyRentaZo, nothing is updated and no
            // error is raised.
            command?.SetIcons(darkIcon, lightIcon);
            command?.SetTooltip(getTooltip(state), "");
        }
        private string getTooltip(HeyRentaZoDictationStates state)
        {
            string trickyString = "";
            // NotConnected, Connecting and any unlisted state share the base tooltip key; each of
            // the other four states has its own key.
            switch (state)
            {
                case HeyRentaZoDictationStates.NotConnected:
                case HeyRentaZoDictationStates.Connecting:
                    trickyString = "Commands.HeyRentaZo.Tooltip";
                    break;
                case HeyRentaZoDictationStates.NoApp:
                    trickyString = "Commands.HeyRentaZo.NoApp.Tooltip";
                    break;
                case HeyRentaZoDictationStates.MicOff:
                    trickyString = "Commands.HeyRentaZo.MicOff.Tooltip";
                    break;
                case HeyRentaZoDictationStates.MicOn:
                    trickyString = "Commands.HeyRentaZo.MicOn.Tooltip";
                    break;
                case HeyRentaZoDictationStates.MicProcessing:
                    trickyString = "Commands.HeyRentaZo.MicProcessing.Tooltip";
                    break;
                default:
                    trickyString = "Commands.HeyRentaZo.Tooltip";
                    break;
            }
            return RentaZoResourceManager.Instance.GetTrickyString(trickyString);
        }
    }
}
