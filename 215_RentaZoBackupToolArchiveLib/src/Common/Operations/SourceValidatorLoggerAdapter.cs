using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using RentaZo.Backup.Tool.Common.Contexts;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;
using RentaZo.Backup.Tool.Common.Pipelines;

namespace RentaZo.Backup.Tool.Common.Operations;

/// <summary>
/// Runs a validator as a pipeline step and turns its messages into one ValidationException.
/// </summary>
public class SourceValidatorLoggerAdapter<T> : IOperation<T> where T : Context
{
    private readonly IValidator<T> validator;

    public SourceValidatorLoggerAdapter(IValidator<T> validator)
    {
        this.validator = validator;
    }

    public void Execute(T context)
    {
        var logger = context.ServiceProvider.GetService<ILogger>();
        var stopwatch = Stopwatch.StartNew();
        logger?.LogInformation($"Validator: {validator.GetType().Name} - started...");

        var invalidValues = validator.Validate(context);
        if (invalidValues.Any())
        {
            throw new ValidationException(string.Join("\n", invalidValues));
        }

        logger?.LogInformation($"Validator: '{validator.GetType().Name}' - took {stopwatch.Elapsed}.");
    }
}
