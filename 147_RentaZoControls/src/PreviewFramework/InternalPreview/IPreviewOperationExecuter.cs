/*
 * Runs preview operations for one document's preview control, which the factory pairs with the
 * document guid when it creates the executer. Operations are added one at a time and results come
 * back through the OperationExecutionFinished event. HasWork reports whether work is pending, Stop
 * halts the executer, and PreviewOperationType names the three kinds of operation.
 */
using System;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    public enum PreviewOperationType
    {
        Init,
        Update,
        UpdateHighlight
    }

    public delegate void OperationExecutionFinishedDelegate(OperationExecutionResult result);

    public interface IPreviewOperationExecuter
    {
        event OperationExecutionFinishedDelegate OperationExecutionFinished;

        void AddOperation(PreviewOperationBase operation);
        void Stop();
        bool HasWork { get; }
    }

    public interface IPreviewOperationExecuterFactory
    {
        IPreviewOperationExecuter CreateExecuter(Guid documentGuid, IPreviewControl previewControl);
    }
}
