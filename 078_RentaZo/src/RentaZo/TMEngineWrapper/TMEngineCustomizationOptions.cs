/*
 * Holds three on/off switches for the TM engine, taken either from a CustomConfig or from fixed
 * defaults, and exposes each as a one-byte bool for native callers.
 */
using System.Runtime.InteropServices;

namespace RentaZo.TMEngineWrapper;

public class TMEngineCustomizationOptions
{
	private bool simplifiedSpectreProcessing;

	private bool useTMEngineCache;

	private bool nativelogForAllTMs;

	public bool SimplifiedSpectreProcessing
	{
		// U1 marshals the bool as a single byte instead of the default four-byte BOOL.
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return simplifiedSpectreProcessing;
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			simplifiedSpectreProcessing = value;
		}
	}

	public bool UseTMEngineCache
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return useTMEngineCache;
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			useTMEngineCache = value;
		}
	}

	public bool NativelogForAllTMs
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return nativelogForAllTMs;
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			nativelogForAllTMs = value;
		}
	}

	public TMEngineCustomizationOptions(RentaZo.Common.CustomConfig config)
	{
		// Values are copied once here, so later changes to config are not seen.
		simplifiedSpectreProcessing = config.SimplifiedSpectreProcessing;
		useTMEngineCache = config.UseTMEngineCache;
		nativelogForAllTMs = config.NativelogForAllTMs;
	}

	public TMEngineCustomizationOptions()
	{
		// By default only simplified spectre processing is enabled.
		simplifiedSpectreProcessing = true;
		useTMEngineCache = false;
		nativelogForAllTMs = false;
	}
}
