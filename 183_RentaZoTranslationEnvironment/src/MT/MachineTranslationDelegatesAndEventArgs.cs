using System;

using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.MT
{
	/// <summary>
	/// signature for the delegate corresponding to the event MTLookupHitEvent
	/// returns the piece of a text together with the machine translation hit;
	/// in case of dealing with storing tranlsations, the target translation is contained 
	/// in the wrapped MachineTranslatableHit
	/// </summary>
	public delegate void MTLookupHitDelegate(Segment text, MachineTranslatableHit mtHit, int lookupSessionId);

	/// <summary>
	/// Raised for manually requested MT hits, tagged with the session that produced them.
	/// </summary>
	public delegate void MTConcordanceHitDelegate(Segment text,
		ManualMachineTranslatableHit mtHit, int lookupSessionId);

	/// <summary>
	/// 3 signatures for the delegates corresponding to the following MT events
	/// <list type="bullet">
	/// <item><description>MTLookupType.Start</description></item>
	/// <item><description>MTLookupType.Stepped</description></item>
	/// <item><description>MTLookupType.End</description></item>
	/// </list>
	/// </summary>
	public delegate void MTLookupDelegate();

	/// <summary>
	/// Raised when a lookup fails.
	/// </summary>
	public delegate void MTLookupErrorDelegate(Exception e);

	/// <summary>
	/// Identifies which lookup session has finished.
	/// </summary>
	public delegate void MTLookupEndDelegate(int lookupSessionId);
}
