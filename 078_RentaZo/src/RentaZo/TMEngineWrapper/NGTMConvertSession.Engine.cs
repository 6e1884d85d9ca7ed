// The members of the NGTM convert session that the part lacks (ITryDisposable.TryDisposeDirect; ILifecycleManaged, which
// the lifecycle manager it registers with takes), on the C# engine: the
// session is a handle to the memory it converts, released as the other sessions release theirs.
namespace RentaZo.TMEngineWrapper;

public partial class NGTMConvertSession : Bridarix.Utils.ILifecycleManaged // its Touch and LastAccessed, for the lifecycle manager it registers with
{
	public unsafe bool TryDisposeDirect()
	{
		if (!m_ThreadGuard.TryEnterDispose())
		{
			return false;
		}
		TMEngine.Engine.Delete(m_NGTMConvertSessionImpl);
		m_NGTMConvertSessionImpl = null;
		m_ThreadGuard.DisposeFinished();
		m_ParentActivityScope?.Dispose();
		return true;
	}
}
