using System.Collections.Generic;

namespace RentaZo.Backup.Tool.Common.Operations.Abstractions;

/// <summary>
/// Runs its steps in the order they were added and stops at the first one that throws.
/// </summary>
public class OperationPipeline<T> : IOperation<T>
{
    private readonly List<IOperation<T>> operations = new List<IOperation<T>>();

    public OperationPipeline<T> Add(IOperation<T> operation)
    {
        operations.Add(operation);
        return this;
    }

    public void Execute(T context)
    {
        foreach (var operation in operations)
        {
            operation.Execute(context);
        }
    }
}
