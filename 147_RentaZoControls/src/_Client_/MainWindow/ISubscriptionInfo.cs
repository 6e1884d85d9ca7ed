/*
 * Reports whether a valid subscription is present.
 */
namespace RentaZo.Controls._Client_.MainWindow
{
	internal interface ISubscriptionInfo
	{
		bool HasValidSubscription();
	}
}
