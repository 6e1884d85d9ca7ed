namespace Bridarix.Utils.WCF.Client;

using System;

/// <summary>
/// Intended to enable the users use Using blocks with ProxyWrapper objects.
/// </summary>
internal class ProxyActivityScope : IDisposable
{
	private ISupportActivity source;

	/// <summary>
	/// BeginUse runs now and EndUse on Dispose, so each scope must be disposed once to keep use
	/// counts balanced.
	/// </summary>
	public ProxyActivityScope(ISupportActivity source)
	{
		this.source = source;
		source.BeginUse();
	}

	#region IDisposable Members

	public void Dispose()
	{
		this.source.EndUse();
	}

	#endregion
}
