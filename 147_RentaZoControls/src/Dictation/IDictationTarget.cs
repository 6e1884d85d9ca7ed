using System;

using RentaZo.Controls.Dictation.Entities;

namespace RentaZo.Controls.Dictation
{
    /// <summary>
    /// Represents a target that receives dictated text and commands.
    /// </summary>
    public interface IDictationTarget
    {
        /// <summary>
        /// Inserts the dictated text.
        /// </summary>
        /// <param name="text">The text to insert.</param>
        void InsertText(string text);

        /// <summary>
        /// Handles the dictation status change.
        /// </summary>
        /// <param name="dictationStatusChangedParams">The dictation status changed parameters.</param>
        void DictationStatusChanged(HeyRentaZoDictationState dictationStatusChangedParams);

        /// <summary>
        /// Gets the dictation context.
        /// </summary>
        DictationContext DictationContext { get; }

        /// <summary>
        /// Gets the recognition hints.
        /// </summary>
        RecognitionHints DictationHints { get; }

        /// <summary>
        /// Invokes the action asynchronously.
        /// </summary>
        /// <param name="action">The action to invoke.</param>
        void AsyncInvoke(Action action);

        /// <summary>
        /// Executes the dictation command.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <param name="parameter">The command parameter.</param>
        /// <returns>True if the command was executed, False otherwise.</returns>
        bool ExecuteCommand(DictationCommand command, object parameter = null);

        /// <summary>
        /// Determines whether the dictation command can be executed.
        /// </summary>
        /// <param name="command">The command to check.</param>
        /// <param name="parameter">The command parameter.</param>
        /// <returns>True if the command can be executed, False otherwise.</returns>
        bool CanCommandExecute(DictationCommand command, object parameter = null);
    }
}
