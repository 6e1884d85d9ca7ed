/*
 * Holds one row of a LINQ to SQL query result, with three non-null GUID columns, two non-null
 * strings of up to 50 characters and an integer flag column. Each public property is mapped to its
 * column by a ColumnAttribute whose Storage names the private backing field. Instances carry data
 * only and hold no database connection or shared state.
 */
using System;
using System.Data.Linq.Mapping;

namespace RentaZo.Networking.DAL
{
    public class ListServerProjectResourcesResult
    {

        private System.Guid _Guid;

        private System.Guid _ServerProjectGuid;

        private System.Guid _ResourceGuid;

        private string _ObjectId;

        private string _ResourceTypeName;

        private int _Flags;

        /// <summary>
        /// LINQ to SQL needs a public parameterless constructor to create an instance for each
        /// result row before it fills the mapped fields.
        /// </summary>
        public ListServerProjectResourcesResult()
        {
        }

        /// <summary>
        /// Because Storage names the private field, LINQ to SQL writes the column value straight
        /// into _Guid and does not run the setter.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Guid", DbType="UniqueIdentifier NOT NULL")]
        public System.Guid Guid
        {
            get
            {
                return this._Guid;
            }
            set
            {
                // The setter assigns only when the value differs, and it raises no change
                // notification, so the check just skips a redundant write.
                if ((this._Guid != value))
                {
                    this._Guid = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerProjectGuid", DbType="UniqueIdentifier NOT NULL")]
        public System.Guid ServerProjectGuid
        {
            get
            {
                return this._ServerProjectGuid;
            }
            set
            {
                if ((this._ServerProjectGuid != value))
                {
                    this._ServerProjectGuid = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ResourceGuid", DbType="UniqueIdentifier NOT NULL")]
        public System.Guid ResourceGuid
        {
            get
            {
                return this._ResourceGuid;
            }
            set
            {
                if ((this._ResourceGuid != value))
                {
                    this._ResourceGuid = value;
                }
            }
        }

        /// <summary>
        /// CanBeNull=false describes the column only; the setter still accepts null, and its string
        /// != comparison is by value.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectId", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string ObjectId
        {
            get
            {
                return this._ObjectId;
            }
            set
            {
                if ((this._ObjectId != value))
                {
                    this._ObjectId = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ResourceTypeName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string ResourceTypeName
        {
            get
            {
                return this._ResourceTypeName;
            }
            set
            {
                if ((this._ResourceTypeName != value))
                {
                    this._ResourceTypeName = value;
                }
            }
        }

        /// <summary>
        /// A newly constructed instance reads 0 here until a row value is stored.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Flags", DbType="Int NOT NULL")]
        public int Flags
        {
            get
            {
                return this._Flags;
            }
            set
            {
                if ((this._Flags != value))
                {
                    this._Flags = value;
                }
            }
        }
    }
}
