/*
 * Builds the key/value parameters for an activator query as a Hashtable.
 */
using System.Collections;

namespace RentaZo.Common.Activation;

public interface IActivationHelper
{
	Hashtable CreateActivatorQueryParam();
}
