/*
 * Maps one row of dbo.EMailQueue for LINQ to SQL, carrying nothing but its own primary key and the
 * key of an EMailMessage. The EMailMessage setter is the path that links and unlinks a row. It
 * updates the EMailQueues collection on both the old and the new message and copies the message's
 * Guid into EMailGuid. Change notifications fire only for real changes, and the key setter refuses
 * to run once the reference is in use.
 */
namespace RentaZo.Networking.DAL {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.EMailQueue")]
	public class EMailQueue : INotifyPropertyChanging, INotifyPropertyChanged
	{

        /// <summary>
        /// Shared by all instances and reused on every PropertyChanging, unlike
        /// SendPropertyChanged, which builds fresh args carrying the property's name.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private System.Guid _Guid;

        private System.Guid _EMailGuid;

        private EntityRef<EMailMessage> _EMailMessage;

        public EMailQueue()
        {
            this._EMailMessage = default(EntityRef<EMailMessage>);
        }

        /// <summary>
        /// Primary key of the row; assigning the value it already holds raises no events.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Guid", DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public System.Guid Guid
        {
            get
            {
                return this._Guid;
            }
            set
            {
                if ((this._Guid != value))
                {
                    this.SendPropertyChanging();
                    this._Guid = value;
                    this.SendPropertyChanged("Guid");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_EMailGuid", DbType = "UniqueIdentifier NOT NULL")]
        public System.Guid EMailGuid
        {
            get
            {
                return this._EMailGuid;
            }
            set
            {
                if ((this._EMailGuid != value))
                {
                    // Example: after EMailMessage has been set to message M, setting EMailGuid to
                    // any Guid other than M's throws. Setting it to M's Guid is a no-op, because
                    // the equality test comes first.
                    if (this._EMailMessage.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._EMailGuid = value;
                    this.SendPropertyChanged("EMailGuid");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "EMailMessage_EMailQueue", Storage = "_EMailMessage", ThisKey = "EMailGuid", OtherKey = "Guid", IsForeignKey = true)]
        public EMailMessage EMailMessage
        {
            get
            {
                return this._EMailMessage.Entity;
            }
            set
            {
                EMailMessage previousValue = this._EMailMessage.Entity;
                // Runs when the target differs or the reference has never been loaded or assigned;
                // assigning the same loaded message a second time does nothing.
                if (((previousValue != value)
                            || (this._EMailMessage.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._EMailMessage.Entity = null;
                        // Leaves the old message's collection before joining the new one, so the
                        // row is listed under one message at a time.
                        previousValue.EMailQueues.Remove(this);
                    }
                    this._EMailMessage.Entity = value;
                    if ((value != null))
                    {
                        value.EMailQueues.Add(this);
                        // Written to the field directly so the EMailGuid guard does not throw; no
                        // separate EMailGuid notification is raised, only EMailMessage.
                        this._EMailGuid = value.Guid;
                    }
                    else
                    {
                        this._EMailGuid = default(System.Guid);
                    }
                    this.SendPropertyChanged("EMailMessage");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
