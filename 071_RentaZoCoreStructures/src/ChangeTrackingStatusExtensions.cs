/*
 * Classifies change-tracking states: On and AlwaysOn count as enabled, while the two Always states
 * cannot be changed.
 */
namespace RentaZo.CoreStructures
{
	public static class ChangeTrackingStatusExtensions
	{
		public static bool IsChangeTrackingEnabled(this ChangeTrackingEnabledStates state)
		{
			return state == ChangeTrackingEnabledStates.On || state == ChangeTrackingEnabledStates.AlwaysOn;
		}

		public static bool IsModifiable(this ChangeTrackingEnabledStates state)
		{
			// Any other state, On included, counts as changeable.
			return state != ChangeTrackingEnabledStates.AlwaysOn && state != ChangeTrackingEnabledStates.AlwaysOff;
		}
	}
}
