using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace RentaZo.Common.PerformanceCounters
{
	/// <remarks>
	/// A possible usage looks like this:
	///    BatchOperationMeasurementHelper helper = new BatchOperationMeasurementHelper(2);
	///    
	///    for (int row = 0; row < totalRows; row++)
	///    {
	///        helper.GlobalOperationStarted();
	///        
	///        helper.OperationStarted(0);
	///        
	///        // do lookup of first type
	///        
	///        helper.OperationFinished(0);
	///        
	///        helper.OperationStarted(1);
	///        
	///        // do lookup of second type
	///        
	///        helper.OperationFinished(1);
	///        
	///        helper.GlobalOperationFinished();
	///    }
	///    
	///    // at this point you can call helper.GetOperationTimes() to get back the "real" times of corpus and TM lookup
	/// </remarks>
	public class BatchOperationMeasurementHelper
	{
		/// <summary>
		/// Measurement ids of a TM import (169's TMImporterFromZip: new BatchOperationMeasurementHelper(2)): the whole
		/// entry, and the TM engine's part of it.
		/// </summary>
		public enum MeasureComponent : byte
		{
			ImportTM = 0,
			TM = 1
		}

		private List<Stopwatch>					stopwatches;
		private List<List<TimeSpan>>			operationTimes;
		private Stopwatch						swGlobalOperation;

		public BatchOperationMeasurementHelper(int measurementCount)
		{
			if (measurementCount < 1)
				throw new ArgumentException("Invalid measurementCount.");

			stopwatches = new List<Stopwatch>();
			operationTimes = new List<List<TimeSpan>>();
			swGlobalOperation = new Stopwatch();

			for (int i = 0; i < measurementCount; ++i)
			{
				stopwatches.Add(new Stopwatch());
				operationTimes.Add(new List<TimeSpan>());
			}
		}

		public void OperationStarted(int measurementId)
		{
			checkMeasurementId(measurementId);

			if (stopwatches[measurementId].IsRunning)
				throw new ApplicationException("The speficied measurement is already running.");

			stopwatches[measurementId].Restart();
		}

		public TimeSpan OperationFinished(int measurementId)
		{
			checkMeasurementId(measurementId);

			if (!stopwatches[measurementId].IsRunning)
				throw new ApplicationException("The speficied measurement is not running.");

			stopwatches[measurementId].Stop();
			operationTimes[measurementId].Add(stopwatches[measurementId].Elapsed);

			return stopwatches[measurementId].Elapsed;
		}

		public void GlobalOperationStarted()
		{
			if (swGlobalOperation.IsRunning)
				throw new ApplicationException("There is an already running global operation.");

			if (stopwatches.Any(sw => sw.IsRunning))
				throw new ApplicationException("The is at least one running measurement.");

			swGlobalOperation.Restart();
		}

		public TimeSpan GlobalOperationFinished()
		{
			if (!swGlobalOperation.IsRunning)
				throw new ApplicationException("There is an no running global operation.");

			swGlobalOperation.Stop();

			foreach (List<TimeSpan> times in operationTimes)
			{
				if (times.Count > 0)
				{
					TimeSpan stopwatchMarkingTime = new TimeSpan(swGlobalOperation.Elapsed.Ticks / times.Count);

					for (int i = 0; i < times.Count; ++i)
						times[i] = times[i].Add(stopwatchMarkingTime);
				}
			}

			return swGlobalOperation.Elapsed;
		}

		public List<TimeSpan> GetOperationTimes(int measurementId)
		{
			checkMeasurementId(measurementId);

			return operationTimes[measurementId];
		}

		private void checkMeasurementId(int measurementId)
		{
			if (measurementId < 0 || measurementId >= stopwatches.Count)
				throw new ArgumentException("Invalid measurementId.");
		}
	}
}
