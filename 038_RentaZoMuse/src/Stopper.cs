/*
 * Start begins a fresh stopwatch; GetTicksInMiliSec stops it and returns elapsed milliseconds.
 */
using System.Diagnostics;

namespace RentaZo.Muse
{
  internal class Stopper
  {
    private Stopwatch sw;

    public void Start()
    {
      this.sw = Stopwatch.StartNew();
    }

    public uint GetTicksInMiliSec()
    {
      sw.Stop();

      return (uint)sw.ElapsedMilliseconds;
    }
  }
}
