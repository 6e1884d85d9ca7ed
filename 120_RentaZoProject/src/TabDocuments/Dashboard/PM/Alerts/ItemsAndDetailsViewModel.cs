/*
 * An alert detail item that also carries a list of strings and derives its display texts from that
 * list: the first entry, the remaining entries, and count texts built from a localized pattern.
 * The list starts empty and is filled through the Items reference, because there is no setter. Two
 * constructors pass a single alert to the base class; the others set severity, type, project and a
 * list of alerts directly, with optional user or subvendor data.
 */
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectList;

using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    public class ItemsAndDetailsViewModel : AlertsDetailsItemViewModel
    {
        private List<string> items = new List<string>();
        public List<string> Items
        {
            get
            { return items ; }
        }

        public string FirstItem
        {
            get
            {
                if( items.Count == 0 )
                {
                    return null ;
                }
                return items[ 0 ] ;
            }
        }

        /// <summary>
        /// Returns null rather than an empty sequence when there are fewer than two items.
        /// </summary>
        public IEnumerable<string> AdditionalItems
        {
            get
            {
                if( items.Count < 2 )
                {
                    return null ;
                }
                return items.Skip( 1 ) ;
            }
        }

        private string additionalItemsPattern = RentaZoResourceManager.Instance.GetString( "Dashboard.Alerts.DocumentCount.Text" ) ;
        public string AdditionalItemsPattern
        {
            get
            {
                return additionalItemsPattern ;
            }
            // The pattern is formatted with a single count argument, so any placeholder other than
            // {0} makes string.Format throw a FormatException.
            set { additionalItemsPattern = value ; }
        }

        /// <summary>
        /// For example, 3 items format the pattern with 2, which counts only the items after the
        /// first.
        /// </summary>
        public string AdditionalItemsSummary
        {
            get
            {
                if( Items.Count < 2 )
                {
                    return null ;
                }
                return string.Format( AdditionalItemsPattern, Items.Count - 1 ) ;
            }
        }

        /// <summary>
        /// With zero items this is null and with one item it is that item; with 3 items the pattern
        /// is formatted with 3, so it counts every item, unlike AdditionalItemsSummary.
        /// </summary>
        public string Summary
        {
            get
            {
                if( AdditionalItemsSummary == null )
                {
                    return FirstItem ;
                }
                return string.Format( AdditionalItemsPattern, Items.Count ) ;
            }
        }

        public ItemsAndDetailsViewModel( AlertInfo alert, ProjectItemViewModel projectData )
            : base( alert, projectData )
        {
        }

        public ItemsAndDetailsViewModel( AlertInfo alert, ProjectItemViewModel projectData, Guid userOrSubvendorId, bool isSubvendorRelated )
            : base( alert, projectData, userOrSubvendorId, isSubvendorRelated )
        {
        }

        /// <summary>
        /// Sets the base class fields directly instead of calling a base constructor; ToList copies
        /// the alerts, and a null sequence throws ArgumentNullException.
        /// </summary>
        public ItemsAndDetailsViewModel( byte severity, byte type, ProjectItemViewModel projectData, IEnumerable<AlertInfo> alerts )
        {
            this.severity = severity ;
            this.type = type ;
            this.projectData = projectData ;
            this.alerts = alerts.ToList() ;
        }

        /// <summary>
        /// Runs the constructor above first, then adds the user or subvendor data through
        /// setUserData.
        /// </summary>
        public ItemsAndDetailsViewModel( byte severity, byte type, ProjectItemViewModel projectData, IEnumerable<AlertInfo> alerts, Guid userOrSubvendorId, bool isSubvendorRelated )
            : this( severity, type, projectData, alerts )
        {
            setUserData( userOrSubvendorId, isSubvendorRelated ) ;
        }

    }
}
