using System;
using System.Text;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Four-byte timestamp counting whole seconds from SecondsAtMinSupportedValue; time 0 is
	/// treated as the minimum stamp.
	/// </summary>
	[Serializable]
	public struct LegacyTimeStamp
		: IComparable
	{
		#region Constants
		/**
		 * We do NOT support timestamps earlier than 1 Jan 2010 in the V1.3 release; this is
		 * encoded in the TimeStamp->DateTime conversion (i.e. AsDateTime()) 
		 **/
		const long SecondsAtMinSupportedValue = 63333491309;	// Dec 31 2009 22:15:09 GMT: Math.Ceiling((new DateTime(2009,12,31,22,15,9) - DateTime.MinValue).TotalSeconds)
		/// <summary>
		/// DateTime ticks are 100 ns, so one second is 10^7 ticks.
		/// </summary>
		const long TicksInASecond = 10000000;

		#endregion

		#region Fields, ...

		public uint time;

		#endregion

		#region Properties

		public static LegacyTimeStamp MinValue
		{
			get
			{
				return new LegacyTimeStamp() { time = 0 };
			}
		}

		public static LegacyTimeStamp MaxValue
		{
			get
			{
				return new LegacyTimeStamp() { time = uint.MaxValue };
			}
		}

		public static LegacyTimeStamp UtcNow
		{
			get { LegacyTimeStamp tempVar = new LegacyTimeStamp(); tempVar.SetForUtcNow(); return tempVar; }
		}

		#endregion

		#region Methods

        public LegacyTimeStamp(System.DateTime dt)
            : this()
        {
            SetForUniversalDateTime(dt);
        }

		internal void CompactSave(LegacyByteBuffer buf)
		{
			buf.WriteUint(this.time);
		}

		internal void CompactLoad(LegacyByteBuffer buf)
		{
			this.time = buf.ReadUint();
		}

		public void SetForUtcNow()
		{
			// (!!!) do not use other DateTime time formats - no automatic conversion to server time from local time!
			DateTime utcNow = DateTime.UtcNow;
			// Truncates to whole seconds.
			this.time = (uint)(utcNow.Ticks / TicksInASecond - SecondsAtMinSupportedValue);
		}

		public void SetForUniversalDateTime(DateTime dt)
		{
			if (dt == DateTime.MinValue)
			{
				this.time = 0;
				return;
			}
			// dt's Kind is not converted, so the caller must pass a universal time.
			long timeSince = (long)dt.Ticks / TicksInASecond;
			if (timeSince < SecondsAtMinSupportedValue)
                if (dt.ToUniversalTime() == new DateTime(1601, 1, 1, 0, 0, 0) || dt == RentaZo.Common.TimeStampHelper.MinTimeStamp || (dt - DateTime.MinValue).TotalDays < 1)
                {
					this.time = 0;
					return;
				}
				else throw new ArgumentOutOfRangeException("TimeStamp: dt param too small");
			// 67628458604 - 63333491309 = 4294967295 (uint.MaxValue), the largest offset that
			// fits.
			if (timeSince > 67628458604)	// timeSince is uint when assigned in release mode, thus overflow was not checked - manually check it
				throw new ArgumentOutOfRangeException("TimeStamp: dt param too large");
			this.time = (uint)(timeSince - SecondsAtMinSupportedValue);
		}

		public void SetForNowButGreaterThan(uint min)
		{
			// (!!!) do not use other DateTime time formats - no automatic conversion to server time from local time!
			DateTime utcNow = DateTime.UtcNow;
			uint timeSince = (uint)(utcNow.Ticks / TicksInASecond - SecondsAtMinSupportedValue);
			if (timeSince <= min)
			{
				// Keeps stamps strictly increasing when the clock has not moved past min, e.g.
				// within the same second or after the clock was set back.
				this.time = min + 1;	// better something than an overflow
			}
			else
			{
				this.time = timeSince;
			}
		}

		public bool IsMinTimeStamp()
		{
			return this.time == 0;
		}

		public static string ToString(uint time)
		{
			// Formats the stored UTC value with no local conversion.
			DateTime dt = new DateTime((time + SecondsAtMinSupportedValue) * TicksInASecond);
			StringBuilder res = new StringBuilder();
			return dt.ToShortDateString() + " " + dt.ToShortTimeString();
		}

		public override string ToString()
		{
			DateTime dt = AsUtcDateTime();
			StringBuilder res = new StringBuilder();
			return dt.ToShortDateString() + " " + dt.ToShortTimeString();
		}

		public DateTime AsUtcDateTime()
		{
			// (!!!) do not use other DateTime time formats - no automatic conversion to server time from local time!
			return new DateTime((time + SecondsAtMinSupportedValue) * TicksInASecond, DateTimeKind.Utc);
		}

		/// <summary>
		/// Does a UTC to Local conversion
		/// </summary>
		public DateTime AsLocalDateTime()
		{
			return new DateTime((time + SecondsAtMinSupportedValue) * TicksInASecond, DateTimeKind.Utc).ToLocalTime();
		}

		public static bool operator <(LegacyTimeStamp ts1, LegacyTimeStamp ts2)
		{
			return ts1.time < ts2.time;
		}

		public static bool operator >(LegacyTimeStamp ts1, LegacyTimeStamp ts2)
		{
			return ts1.time > ts2.time;
		}

		public static bool operator ==(LegacyTimeStamp ts1, LegacyTimeStamp ts2)
		{
			return ts1.time == ts2.time;
		}

		public static bool operator !=(LegacyTimeStamp ts1, LegacyTimeStamp ts2)
		{
			return !(ts1.time == ts2.time);
		}

		#region IComparable Members

		public int CompareTo(object othero)
		{
			// Throws for null or for an object that is not a LegacyTimeStamp.
			LegacyTimeStamp other = (LegacyTimeStamp)othero;
			if (this.time > other.time) return 1;
			else if (this.time == other.time) return 0;
			else return -1;
		}

		#endregion

		public override bool Equals(object obj)
		{
			return obj is LegacyTimeStamp && this == (LegacyTimeStamp)obj;
		}

		public override int GetHashCode()
		{
			// The default value-type hash is derived from the single time field, so equal stamps
			// hash equally.
			return base.GetHashCode();
		}

		#endregion
	}
}
