namespace RentaZo.Backup.Tool.Common.Operations.Abstractions;

/// <summary>
/// One step of a pipeline, run on the context that the steps share.
/// </summary>
public interface IOperation<in T>
{
    void Execute(T context);
}
