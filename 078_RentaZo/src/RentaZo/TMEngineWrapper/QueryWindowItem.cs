/*
 * Holds one result row: its list position, key, entry, and duplicate-cluster-head, modified and
 * flagged marks. All of these are set once by the constructor and exposed read-only.
 */
using System;
using System.Runtime.InteropServices;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMEngineWrapper;

[Serializable]
public class QueryWindowItem : IQueryWindowItem, IDisposable
{
	private int m_ListPosition;

	private int m_Key;

	private TMEntry m_Entry;

	private bool m_DupClusterHead;

	private bool m_Modified;

	private bool m_Flagged;

	internal QueryWindowItem(int listPosition, int key, TMEntry tmEntry, [MarshalAs(UnmanagedType.U1)] bool dupClusterHead, [MarshalAs(UnmanagedType.U1)] bool modified, [MarshalAs(UnmanagedType.U1)] bool flagged)
	{
		m_ListPosition = listPosition;
		m_Key = key;
		m_Entry = tmEntry;
		m_DupClusterHead = dupClusterHead;
		m_Modified = modified;
		m_Flagged = flagged;
	}

	private void ReleaseResources()
	{
	}

	public virtual int ListPosition => m_ListPosition;

	public virtual int Key => m_Key;

	public virtual bool DupClusterHead
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return m_DupClusterHead; }
	}

	public virtual bool Modified
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return m_Modified; }
	}

	public virtual bool Flagged
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return m_Flagged; }
	}

	public virtual TMEntry Entry => m_Entry;

	/// <summary>
	/// Derived classes can override this method; with disposing true it calls ReleaseResources,
	/// which has an empty body in this class.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			ReleaseResources();
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
