namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// The alignment grid's selection as grid rows: for the source (s) and target (t) column the
	/// active row (a), the selection base (b) and the insertion end (i).
	/// </summary>
	public struct SelState
	{
		public int sa, sb, si, ta, tb, ti;

		public SelState(int sa, int sb, int si, int ta, int tb, int ti)
		{
			this.sa = sa;
			this.sb = sb;
			this.si = si;
			this.ta = ta;
			this.tb = tb;
			this.ti = ti;
		}
	}
}
