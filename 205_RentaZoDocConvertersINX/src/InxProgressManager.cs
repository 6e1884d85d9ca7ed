/*
 * Maps progress within one session onto a slice of the converter's overall progress.
 * StartNewSession records the starting value and slice width and resets the maximum to 100, so
 * MaxProgressForSession must be set after it. For example, start 20, width 30, maximum 200 and
 * progress 50 give 20 + 50/200*30 = 27.
 */
namespace RentaZo.DocConverters.INX
{
	public class InxProgressManager
	{
		private	InxConverter converter;
		internal InxProgressManager(InxConverter converter)
		{
			this.converter = converter;
		}

		private	int sessionBeginerProgress;
		private int sessionValue;
		private long sessionMaxProgress;
		private long sessionProgress;

		public void StartNewSession(int sessionValue)
		{
			this.sessionBeginerProgress = this.converter.CurrentProgress;
			this.sessionValue = sessionValue;
			this.sessionMaxProgress = 100;
			this.sessionProgress = 0;
		}

		public long MaxProgressForSession
		{
			set
			{
				this.sessionMaxProgress = value;
			}
		}

		public long SessionProgress
		{
			get
			{
				return this.sessionProgress;
			}
			set
			{
				this.sessionProgress = value;
				this.converter.CurrentProgress = this.sessionBeginerProgress + (int)((double)this.sessionProgress / (double)this.sessionMaxProgress * this.sessionValue);
			}
		}
	}
}
