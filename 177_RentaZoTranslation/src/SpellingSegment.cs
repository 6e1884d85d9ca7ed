/*
 * Holds two public integer fields, num and pos, set by the constructor.
 */
namespace RentaZo.Translation
{
	public class SpellingSegment
	{
		public int num;
		public int pos;

		public SpellingSegment(int num, int pos)
		{
			this.num = num;
			this.pos = pos;
		}
	}
}
