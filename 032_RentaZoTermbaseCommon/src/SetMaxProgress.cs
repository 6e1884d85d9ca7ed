/*
 * Progress callbacks: one sets the maximum step count, the other advances by one step.
 */
namespace RentaZo.Termbase.Common;

public delegate void SetMaxProgress(int maxProgress);
public delegate void StepProgress();
