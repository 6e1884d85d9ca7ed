/*
 * Holds one usage counter for a date range. ContainsDate includes both StartDate and EndDate, and
 * IncreaseUsage adds one by default or any given count.
 */
using System;

namespace RentaZo.Controls.Application.UserSettings;

public class TimeIntervalUsageHolder
{
	public DateTime StartDate;

	public DateTime EndDate;

	public int UsageCounter;

	public TimeIntervalUsageHolder()
	{
	}

	public TimeIntervalUsageHolder(DateTime startDate, DateTime endDate)
	{
		StartDate = startDate;
		EndDate = endDate;
		UsageCounter = 0;
	}

	public bool ContainsDate(DateTime dateToCheck)
	{
		return (StartDate <= dateToCheck) && (dateToCheck <= EndDate);
	}

	public void IncreaseUsage(int count = 1)
	{
		UsageCounter += count;
	}
}
