/*
 * Wraps a validator as a pipeline operation. It runs the validation, turns any reported values
 * into a thrown ValidationException, and logs the start and the elapsed time.
 */
using System.Diagnostics;
using System.Linq;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Contexts;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Exceptions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Common.Operations;

public class
    SourceValidatorLoggerAdapter<T> : IOperation<T> where T : Context
{
    private readonly IValidator<T> validator;

    public SourceValidatorLoggerAdapter(IValidator<T> validator)
    {
        this.validator = validator;
    }

    public void Execute(T context)
    {
        var logger = context.ServiceProvider.GetService<ILogger>();
        Stopwatch stopwatch = Stopwatch.StartNew();

        logger?.LogInformation($"Validator: {validator.GetType().Name}" +
                               $" - started...");
        var invalidValues = validator.Validate(context);

        // All values go into one message, one per line, so the caller sees every problem at once;
        // on this path the elapsed time is not logged.
        if (invalidValues.Any())
        {
            var message = string.Join("\n", invalidValues);
            throw new ValidationException(message);
        }

        logger?.LogInformation(
            $"Validator: '{validator.GetType().Name}' - took {stopwatch.Elapsed}.");
    }
}
