/*
 * Holds a Guid and a primary flag. Clone copies both fields into a new instance. keyEquals
 * compares only the Guid, so two instances that differ only in the flag match as keys. It casts
 * its argument directly, so passing a different InfoBase subtype throws InvalidCastException.
 */
using System;

using RentaZo.Common.Data;


namespace RentaZo.Networking.Common.Termbase
{
    [Serializable]
	public class TBInfo : InfoBase
	{
		private Guid guid;
		private bool isPrimary;

        public TBInfo()
        {
        }

        public TBInfo(Guid guid)
        {
            this.guid = guid;
        }

        public TBInfo(Guid guid, bool isPrimary)
        {
            this.guid = guid;
            this.isPrimary = isPrimary;
        }

		public Guid Guid
		{
			get
            {
                return this.guid;
            }
			set
            {
                this.guid = value;
            }
		}

        public bool IsPrimary
        {
            get
            {
                return this.isPrimary;
            }
            set
            {
                this.isPrimary = value;
            }
        }

        public TBInfo Clone()
        {
            return new TBInfo(this.guid, this.isPrimary);
        }



        protected internal override bool keyEquals(InfoBase rhs)
        {
            TBInfo other = (TBInfo)rhs;
            return this.guid == other.guid;
        }
    }
}
