/*
 * Holds the ordered operations a pipeline runs, plus a second list of those that must also run
 * when the pipeline fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;

public abstract class OperationList<T>
{
    private readonly List<IOperation<T>> operations;
    /// <summary>
    /// Subset of the operations, filled only by AddWithCleanup, kept in the same relative order.
    /// </summary>
    private readonly List<IOperation<T>> operationsForCleanup;

    protected OperationList()
    {
        operations = new List<IOperation<T>>();
        operationsForCleanup = new List<IOperation<T>>();
    }

    protected OperationList(IEnumerable<IOperation<T>> operations)
    {
        // Copied with ToList, so later changes to the caller's sequence do not affect this list.
        this.operations = operations.ToList();
        operationsForCleanup = new List<IOperation<T>>();
    }

    public IEnumerable<IOperation<T>> Operations => operations;

    public IEnumerable<IOperation<T>> OperationsForCleanup => operationsForCleanup;

    public OperationList<T> Add(IOperation<T> operation)
    {
        operations.Add(operation ?? throw new ArgumentNullException(nameof(operation)));
        return this;
    }

    /// <summary>
    /// Adds the operation to both lists, so it runs in the normal sequence and again during failure
    /// cleanup.
    /// </summary>
    public OperationList<T> AddWithCleanup(IOperation<T> operation)
    {
        operations.Add(operation ?? throw new ArgumentNullException(nameof(operation)));
        operationsForCleanup.Add(operation);
        return this;
    }
}
