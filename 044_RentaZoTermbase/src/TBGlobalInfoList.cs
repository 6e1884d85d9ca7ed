/*
 * A list view control that shows term bases, one row per `TBGlobalInfo` or `TBProjectInfo`, and
 * hands selections back as `TBGlobalInfo` objects. `CreateListViewItem` builds each row with the
 * term base name and two more columns whose content depends on `Mode`. It stores a
 * `TBListGlobalInfo` wrapper in the row's `Tag`, which `SelectedItem`, `SelectedItems` and
 * `GetItems` unwrap again. `setListItem` picks each row's icon from availability, type and mode,
 * and `SetItems` applies it again to every row after the base call has filled the list.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Xml.Serialization;

using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Common.Application;
using RentaZo.Security;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
    /// <summary>
    /// Class to encapsulate the functionality to handle a list
    /// of Term Bases. This list is localized, maintained and supports
    /// different viewing options such as tooltip and program modes.
    /// </summary>
    public class TBGlobalInfoList : ToolTipListView

    {
        #region Dispose

        // Clean up any resources being used.

        protected override void Dispose( bool disposing )
        {
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region Windows Form Designer generated code
        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TBGlobalInfoList
            // 
            this.Name = "TBGlobalInfoList";
            this.ResumeLayout(false);
        }
        #endregion Windows Form Designer generated code

        #region Public Members

        /// <summary>
        /// Returns the term base selected in the form.
        /// </summary>
        public TBGlobalInfo SelectedItem
        {
            get
            {
                // The as-cast yields null both when nothing is selected and when the selected
                // object is not a `TBListGlobalInfo`, and both cases give a null result.
                TBListGlobalInfo tbGlobalInfo = base.SelectedItem as TBListGlobalInfo;
                if (tbGlobalInfo != null)
                {
                    return tbGlobalInfo.GlobalInfo;
                }
                return null;	// SelectedItem == null normally
            }
        }

        public TBGlobalInfoCollection SelectedItems
        {
            get
            {
                TBGlobalInfoCollection items = new TBGlobalInfoCollection();
                // Builds a new collection on each call, in the base selection order; an empty
                // selection gives an empty collection.
                foreach( TBListGlobalInfo item in base.SelectedItems )
                {
                    items.Add( item.GlobalInfo );
                }

                return items;
            }
        }

        /// <summary>
        /// Icon rule: unavailable term bases always get `MissingIndex` whatever their type.
        /// Available ones get `LocalIndex` only for Local in Client mode; Local in any other mode
        /// and Remote get `RemoteIndex`, and Offline gets `OfflineIndex`. Any other `TBType` value
        /// leaves `ImageIndex` as it was.
        /// </summary>
        private void setListItem( TBGlobalInfo tbi, ListViewItem li )
        {
            if( tbi.IsAvailable() )
            {
                switch( tbi.TBType )
                {
                    case TBType.Local: //inGlossary
                        // For the availables.
                        if( this.Mode == ClientServerMode.Client )
                            li.ImageIndex = LocalIndex;
                        else
                            li.ImageIndex = RemoteIndex;
                        break;
                    case TBType.Remote: //Remote
                        li.ImageIndex = RemoteIndex;
                        break;
                    case TBType.Offline: // inremoteglossary
                        li.ImageIndex = OfflineIndex;
                        break;
                };
            }
            else
                li.ImageIndex = MissingIndex; // Missing Image
        }

        public void SetItems( TBGlobalInfoCollection items )
        {
            base.SetItems( items );
            // Index i pairs `items[i]` with `List.Items[i]`, so this relies on the base call
            // leaving one row per item in the same order, each tagged with a `TBListGlobalInfo`;
            // otherwise the indexer or the cast throws.
            for( int i = 0; i < items.Count; i++ )
            {
                // Pass only the TBGlobalInfo
                setListItem(
                    ( ( TBListGlobalInfo )this.List.Items[ i ].Tag ).GlobalInfo,
                    this.List.Items[ i ] );
            }
        }

        public void SetItems(TBProjectInfoCollection items)
        {
            base.SetItems(items);
            // Same pairing as the `TBGlobalInfoCollection` overload; project rows also carry a
            // `TBListGlobalInfo` in `Tag`, wrapping `projectInfo.GlobalInfo`.
            for (int i = 0; i < items.Count; i++)
            {
                // Pass only the TBGlobalInfo
                setListItem(
                    ((TBListGlobalInfo)this.List.Items[i].Tag).GlobalInfo,
                    this.List.Items[i]);
            }
        }

        public void SetItemsDesign( int imageIndex )
        {
            // Gives every current row the same icon, overriding `setListItem`; a later `SetItems`
            // call restores the per-item icons.
            for( int i = 0; i < this.List.Items.Count; i++ )
            {
                this.List.Items[ i ].ImageIndex = imageIndex;
            }
        }

        /// <summary>
        /// Returns all the items in a collection.
        /// </summary>

        public new TBGlobalInfoCollection GetItems()
        {
            // Hides the base `GetItems` and unwraps each row's `TBListGlobalInfo`, so callers get
            // `TBGlobalInfo` objects in row order.
            TBGlobalInfoCollection items = new TBGlobalInfoCollection();
            foreach( TBListGlobalInfo item in base.GetItems() )
            {
                items.Add( item.GlobalInfo );
            }

            return items;
        }
        #endregion Public Members

        #region Protected Members

        protected override ListViewItem CreateListViewItem( Object o )
        {
            if( o is TBGlobalInfo )
            {
                TBGlobalInfo tbInfo = ( TBGlobalInfo )o;
                ListViewItem li = new ListViewItem( tbInfo.Name );
                // Client mode shows a localized type label and a location; any other mode shows
                // the client ID and project ID.
                if( this.Mode == ClientServerMode.Client )
                {
                    // The resource key is "ResourceType." plus the enum name, e.g. `TBType.Remote`
                    // looks up "ResourceType.Remote".
                    li.SubItems.Add(
                            RentaZoResourceManager.Instance.GetString(
                                Assembly.GetExecutingAssembly(),
                                "ResourceType." + tbInfo.TBType.ToString() ) );

                    // Local term bases show their directory; Remote and Offline ones show their
                    // URL.
                    if( tbInfo.TBType == TBType.Local )
                    {
                        li.SubItems.Add( ( tbInfo ).Directory );
                    }
                    else
                    {
                        li.SubItems.Add( tbInfo.Url );
                    }
                }
                else
                {
                    li.SubItems.Add( tbInfo.ClientID );
                    li.SubItems.Add( tbInfo.ProjectID );
                }
                setListItem( tbInfo, li );

                // The wrapper in `Tag` is what the selection and `GetItems` members read back.
                li.Tag = new TBListGlobalInfo( tbInfo );

                return li;
            }
            else if (o is TBProjectInfo)
            {
                TBProjectInfo projectInfo = ( TBProjectInfo )o;
                ListViewItem li = new ListViewItem(projectInfo.GlobalInfo.Name);

                // A primary project entry is drawn in bold, using a new font derived from the
                // row's current one.
                if (projectInfo.IsPrimary)
                {
                    li.Font = new System.Drawing.Font(li.Font, System.Drawing.FontStyle.Bold);
                }

                if (this.Mode == ClientServerMode.Client)
                {
                    li.SubItems.Add(
                            RentaZoResourceManager.Instance.GetString(
                                Assembly.GetExecutingAssembly(),
                                "ResourceType." + projectInfo.GlobalInfo.TBType.ToString()));

                    // Same column rules as the `TBGlobalInfo` branch, applied to the wrapped
                    // global info.
                    if (projectInfo.GlobalInfo.TBType == TBType.Local)
                    {
                        li.SubItems.Add((projectInfo.GlobalInfo).Directory);
                    }
                    else
                    {
                        li.SubItems.Add(projectInfo.GlobalInfo.Url);
                    }
                }
                else
                {
                    li.SubItems.Add(projectInfo.GlobalInfo.ClientID);
                    li.SubItems.Add(projectInfo.GlobalInfo.ProjectID);
                }
                setListItem(projectInfo.GlobalInfo, li);

                li.Tag = new TBListGlobalInfo(projectInfo.GlobalInfo);

                return li;
            }
            else
            {
                // Any other type, and null (for which both "is" tests are false), is rejected.
                throw new ArgumentException("value must be of type TBGlobalInfo or TBProjectInfo.", "value");
            }
        }
        #endregion Protected Members

    }
}
