using System;
using Bridarix.Utils.Serialization;

namespace Bridarix.Utils
{
    /// <summary>
    /// A point in time kept as whole seconds since 1970-01-01 UTC in an unsigned 32-bit number,
    /// which is how it is stored and sent. Compared by value; 0 is the smallest (MinValue).
    /// </summary>
    [Serializable]
    public class TimeStamp : IComparable<TimeStamp>, IComparable, ICompactSerializable
    {
        private static readonly DateTime zeroPoint = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static readonly TimeStamp MinValue = new TimeStamp(0u);
        public static readonly TimeStamp MaxValue = new TimeStamp(uint.MaxValue);

        private readonly uint time;

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public uint Time
        {
            get { return time; }
        }

        public static TimeStamp UtcNow
        {
            get { return new TimeStamp(DateTime.UtcNow); }
        }

        public bool IsMinTimeStamp
        {
            get { return time == 0; }
        }

        public TimeStamp()
        {
        }

        public TimeStamp(uint time)
        {
            this.time = time;
        }

        /// <summary>
        /// A local time is turned to UTC first; times outside the range are clamped to it.
        /// </summary>
        public TimeStamp(DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Local)
                dateTime = dateTime.ToUniversalTime();
            double seconds = (dateTime - zeroPoint).TotalSeconds;
            if (seconds <= 0)
                time = 0;
            else if (seconds >= uint.MaxValue)
                time = uint.MaxValue;
            else
                time = (uint)seconds;
        }

        /// <summary>
        /// Reads what CompactSave wrote: the seconds in 4 bytes.
        /// </summary>
        public TimeStamp(ByteBuffer buf)
        {
            time = buf.ReadUint();
        }

        public void CompactSave(ByteBuffer buf)
        {
            buf.WriteUint(time);
        }

        public DateTime AsLocalDateTime()
        {
            return ToLocalTime();
        }

        public DateTime AsUtcDateTime()
        {
            return zeroPoint.AddSeconds(time);
        }

        public DateTime ToLocalTime()
        {
            return AsUtcDateTime().ToLocalTime();
        }

        public int CompareTo(TimeStamp other)
        {
            return ReferenceEquals(other, null) ? 1 : time.CompareTo(other.time);
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as TimeStamp);
        }

        public override bool Equals(object obj)
        {
            TimeStamp other = obj as TimeStamp;
            return !ReferenceEquals(other, null) && other.time == time;
        }

        public override int GetHashCode()
        {
            return time.GetHashCode();
        }

        public override string ToString()
        {
            return ToLocalTime().ToString();
        }

        public static bool operator ==(TimeStamp a, TimeStamp b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(TimeStamp a, TimeStamp b)
        {
            return !(a == b);
        }

        public static bool operator <(TimeStamp a, TimeStamp b)
        {
            return a.time < b.time;
        }

        public static bool operator >(TimeStamp a, TimeStamp b)
        {
            return a.time > b.time;
        }

        public static bool operator <=(TimeStamp a, TimeStamp b)
        {
            return a.time <= b.time;
        }

        public static bool operator >=(TimeStamp a, TimeStamp b)
        {
            return a.time >= b.time;
        }
    }
}
