/*
 * Runs its operations in order against one shared context. When any of them throws, it logs the
 * error, runs the cleanup operations and rethrows. Because a pipeline is itself an IOperation, it
 * can be nested inside another pipeline.
 */
using System;
using System.Collections.Generic;
using RentaZo.Backup.ArchiveLib.Extensions;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Contexts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;

public class OperationPipeline<T> : OperationList<T>, IOperation<T>
{
    public OperationPipeline()
    {
    }

    public OperationPipeline(IEnumerable<IOperation<T>> operations) : base(operations)
    {
    }

    public void Execute(T context)
    {
        try
        {
            foreach (IOperation<T> operation in Operations)
            {
                operation.Execute(context);
            }
        }
        catch (Exception genericException)
        {
            // A logger is found only when the context derives from Context; otherwise both the
            // failure and any cleanup errors go unlogged.
            ILogger logger = null;
            if (context is Context contextWithServiceProvider)
            {
                logger = contextWithServiceProvider.ServiceProvider.GetService<ILogger>();
                logger?.LogError(genericException,
                    message: "Error: {Message}", genericException.Message);
            }

            // Runs every registered cleanup operation, whether or not the failing step was
            // reached. Each one is isolated, so a failing cleanup does not stop the rest.
            foreach (IOperation<T> operation in OperationsForCleanup)
            {
                try
                {
                    operation.Execute(context);
                }
                catch (Exception cleanupException)
                {
                    logger?.LogError(cleanupException,
                        message: "Error: {Message}", cleanupException.Message);
                }
            }

            // Rethrows the original exception with its stack trace intact, never a cleanup error.
            throw;
        }
    }
}
