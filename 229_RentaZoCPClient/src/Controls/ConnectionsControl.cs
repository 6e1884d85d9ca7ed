/*
 * Lists the server's connections in a filterable grid and offers new, properties, delete and clone
 * commands on them. On load it registers the commands and starts an async fetch that fills the
 * unfiltered list in connections. refreshDisplayedConnectionList then binds the grid to that list
 * or to a filtered copy. Each command handler opens a dialog, sends the change through MgtManager
 * and refetches the whole list. The grid's selection drives which commands are enabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using RentaZo.CP.Common.MgtInterface;
using RentaZo.Controls;
using RentaZo.Common.Data;
using System.Threading.Tasks;

namespace RentaZo.CP.Client.Controls
{
    /// <summary>
    /// Represents connections.
    /// </summary>
    public partial class ConnectionsControl : UserControl
    {
        /// <summary>
        /// Full, unfiltered result of the last fetch; refreshConnectionList replaces it, and the
        /// text filter only ever builds subsets of it.
        /// </summary>
        private SortableBindingList<ConnectionInfoGui> connections = new SortableBindingList<ConnectionInfoGui>();

        /// <summary>
        /// Ids under which the commands are registered with commandControl.
        /// </summary>
        private static class Commands
        {
            public const string NewConnection = "NewConnection";
            public const string Properties = "Properties";
            public const string Delete = "Delete";
            public const string CloneConnection = "CloneConnection";
        }

        public ConnectionsControl( )
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Commands are added before the first fetch so SetLinkCommandStates has links to
            // enable or disable.
            addCommands();
            refreshConnectionList();
        }

        private void addCommands()
        {
            //context menu
            connectionInfoDataGridView.ContextMenuStrip = commandControl.ContextMenu = new ContextMenuStrip();

            // The final flag is true for the three commands that act on the selected row and false
            // for New connection; the grid and the command panel share one context menu.
            commandControl.Commands.AddCommand( Commands.NewConnection, "&New connection", "&New Connection", LinkCommandControl.CommandColumn.Left, false );
            commandControl.Commands.AddCommand( Commands.Properties, "&Properties", "&Properties", LinkCommandControl.CommandColumn.Left, true );
            commandControl.Commands.AddCommand( Commands.Delete, "&Delete", "&Delete", LinkCommandControl.CommandColumn.Middle, true );
            commandControl.Commands.AddCommand( Commands.CloneConnection, "&Clone connection", "&Clone connection", LinkCommandControl.CommandColumn.Left, true );
            // The panel is sized to its links once they are all in.
            commandControl.UpdateLayout();

            SetLinkCommandStates();
        }

        /// <summary>
        /// Returns the bound item at the binding source's current position, or null when no grid
        /// row is selected; every handler and SetLinkCommandStates rely on that null.
        /// </summary>
        private ConnectionInfoGui SelectedConnection
        {
            get
            {
                if ( connectionInfoDataGridView.SelectedRows.Count > 0 )
                {
                    return (ConnectionInfoGui)connectionInfoBindingSource.Current;
                }
                return null;
            }
        }

        #region Event handling
        private void handleNewConnection()
        {
            // The loading indicator stays up while the connector ids are fetched and the dialog is
            // shown.
            using ( LoadingController lc = new LoadingController() )
            {
                string[] connectorIds = MgtManager.ListActivatedConnectorIds();
                using ( ConnectionPropertiesForm connForm = ConnectionPropertiesForm.CreateForNew( connectorIds ) )
                if ( connForm.ShowDialog() == DialogResult.OK )
                {
                    Guid answer = MgtManager.CreateConnection( connForm.ConnectionInfo );
                    // An empty Guid means the server created nothing, so the list is left as it
                    // was.
                    if ( answer != Guid.Empty )
                    {
                        //A new one is created on the server; refresh it.
                        refreshConnectionList();
                    }
                }
            }
        }

        private void handleProperties()
        {
            if ( SelectedConnection == null )
            {
                return;
            }
            using ( ConnectionPropertiesForm connForm = ConnectionPropertiesForm.CreateForUpdate( SelectedConnection.ConnectionInfo ) )
            if ( connForm.ShowDialog() == DialogResult.OK )
            {
                //current connection modified
                MgtManager.UpdateConnection( connForm.ConnectionInfo );
                // Refetches the list after the update so the grid shows the server's copy.
                refreshConnectionList();
            }
        }

        private void handleDelete()
        {
            if ( SelectedConnection == null )
            {
                return;
            }
            // The connection's name is used as the dialog caption, so the user sees which one will
            // be deleted.
            if ( MessageBox.Show( this, "Are you sure you wish to delete the selected connection?", SelectedConnection.Name,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
            {
                // Deletes by the connection's Guid, not by its grid position.
                MgtManager.DeleteConnection( SelectedConnection.ConnectionInfo.ConnectionGuid );
                refreshConnectionList();
            }
        }

        private void handleCloneConnection()
        {
            // Read once, so the dialog and the clone source both use the same row.
            ConnectionInfoGui toBeCloned = SelectedConnection;
            if ( toBeCloned == null )
            {
                return;
            }
            string[] connectorIds = MgtManager.ListActivatedConnectorIds();
            using ( ConnectionPropertiesForm connForm = ConnectionPropertiesForm.CreateForCloning( toBeCloned.ConnectionInfo, connectorIds ) )
            if ( connForm.ShowDialog() == DialogResult.OK )
            {
                Guid answer = MgtManager.CreateConnection( connForm.ConnectionInfo );
                if ( answer != Guid.Empty )
                {
                    //A new one is created on the server; refresh it.
                    refreshConnectionList();
                }
            }
        }
        #endregion

        #region Evet handling
        private void bRefresh_Click( object sender, System.EventArgs e )
        {
            // Clearing the filter raises TextChanged, which first shows the old list unfiltered;
            // the fetch that follows replaces it.
            tbFilter.Text = String.Empty;
            refreshConnectionList();
        }

        private void connectionInfoDataGridView_CellDoubleClick( object sender, DataGridViewCellEventArgs e )
        {
            handleProperties();
        }

        private void tbFilter_TextChanged( object sender, EventArgs e )
        {
            refreshDisplayedConnectionList();
        }


        private void connectionInfoDataGridView_CellMouseDown( object sender, DataGridViewCellMouseEventArgs e )
        {
            // Row index -1 is the column header, so only right-clicks on data rows are handled.
            if ( e.Button == MouseButtons.Right && e.RowIndex >= 0 )
            {
                // Moves the selection to the clicked row before the context menu opens, so the
                // command acts on that row rather than on an earlier selection.
                if ( connectionInfoDataGridView.SelectedRows.Count != 1 || connectionInfoDataGridView.SelectedRows[ 0 ].Index != e.RowIndex )
                {
                    //select row under mouse
                    connectionInfoDataGridView.ClearSelection();
                    connectionInfoBindingSource.Position = e.RowIndex;
                }
            }
        }

        private void connectionInfoDataGridView_SelectionChanged( object sender, EventArgs e )
        {
            SetLinkCommandStates();
        }
        #endregion

        /// <summary>
        /// Runs the ListConnections call off the UI thread and builds the new list there. It
        /// marshals only the rebinding back through Invoke. Any exception goes to ExceptionHandler,
        /// so the task itself completes normally. The continuation runs on the UI context captured
        /// here and disposes the loading indicator whether or not the fetch succeeded.
        /// </summary>
        private void refreshConnectionList()
        {
            var lc = new LoadingController();

            Task.Factory.StartNew( async () =>
            {
                try
                {
                    ConnectionInfo[] infos = await Task.Factory.StartNew( () => MgtManager.ListConnections() );

                    connections = ConnectionInfoGui.GetSortableBindingList( infos );

                    Invoke( new Action( () => refreshDisplayedConnectionList() ) );
                }
                catch ( Exception ex )
                {
                    ExceptionHandler.Instance.Process( ex );
                }
            } ).Unwrap().ContinueWith( ( t ) => lc.Dispose(), TaskScheduler.FromCurrentSynchronizationContext() );
        }

        private void refreshDisplayedConnectionList()
        {
            // Mono's grid moves to the old position when the list is swapped, which a shorter list may not have.
            connectionInfoBindingSource.Position = 0;
            // An empty filter binds the full list; any other text binds a new list with the
            // connections whose name or description contains it.
            if ( string.IsNullOrEmpty( tbFilter.Text ) )
            {
                // Use direct reference to the connections, so that the datasource is not copied (which would be unnecessary)
                connectionInfoBindingSource.DataSource = connections;
                // With no rows there is nothing to select, so command states are reset here
                // directly so that row commands are disabled.
                if ( connections.Count == 0 )
                {
                    SetLinkCommandStates();
                }
            }
            else
            {
                SortableBindingList<ConnectionInfoGui> m = new SortableBindingList<ConnectionInfoGui>();
                foreach ( ConnectionInfoGui conn in connections )
                {
                    // Matching ignores case, so the filter "prod" keeps a connection named
                    // "Production"; a null name or description never matches.
                    if ( contains( conn.Name, tbFilter.Text ) || contains( conn.Description, tbFilter.Text ) )
                    {
                        m.Add( conn );
                    }
                }
                connectionInfoBindingSource.DataSource = m;
            }
        }

        /// <summary>
        /// Returns false for a null original and true for an empty search text. Otherwise it does
        /// an invariant-culture, case-insensitive substring test.
        /// </summary>
        private bool contains( string original, string toCheck )
        {
            if ( original == null )
            {
                return false;
            }
            if ( String.IsNullOrEmpty( toCheck ) )
            {
                return true;
            }
            return ( 0 <= original.IndexOf( toCheck, StringComparison.InvariantCultureIgnoreCase ) );
        }

        private void SetLinkCommandStates()
        {
            commandControl.UpdateCommandStatesBasedOnSelection( SelectedConnection != null );
        }
    }
}
