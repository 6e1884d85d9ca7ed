using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Controls._AppFx_.Command;

namespace RentaZo.Controls
{
    /// <summary>
    /// A panel of command links laid out in three columns, with the commands' context menu items.
    /// A clicked link (or menu item) runs the command's own handler, else the command handler's binding of that id.
    /// </summary>
    public class LinkCommandControl : UserControl
    {
        /// <summary>The column a link goes in; the names the callers use for the same column are aliases.</summary>
        public enum CommandColumn
        {
            Left = 0, First = 0, Column1 = 0, Primary = 0,
            Centre = 1, Middle = 1, Global = 1, Second = 1, Column2 = 1,
            Right = 2, Third = 2, Column3 = 2,
            Context = 3
        }

        private ContextMenuStrip contextMenu;

        public LinkCommandControl() : this(true) { }

        public LinkCommandControl(bool createContextMenu)
        {
            Commands = new CommandCollection(this);
            if (createContextMenu)
                contextMenu = new ContextMenuStrip();
        }

        public CommandCollection Commands { get; }

        public ICommandHandler CommandHandler { get; set; }

        /// <summary>The menu the commands' menu items go in.</summary>
        public new ContextMenuStrip ContextMenu
        {
            get => contextMenu;
            set => contextMenu = value;
        }

        public void SafeSetEnabled(string id, bool enabled)
        {
            Command c = Commands[id];
            if (c != null) c.Enabled = enabled;
        }

        public void SafeSetVisible(string id, bool visible)
        {
            Command c = Commands[id];
            if (c != null) c.Visible = visible;
        }

        public void HideCommands()
        {
            foreach (Command c in Commands)
                c.Visible = false;
        }

        /// <summary>Places the visible links top down in their columns and fits the height to the longest column.</summary>
        public void UpdateLayout()
        {
            int colWidth = Math.Max(1, ClientSize.Width / 3);
            int[] tops = new int[3];
            SuspendLayout();
            foreach (Command c in Commands)
            {
                if (c.Link == null) continue;
                int col = (int) c.Column;
                c.Link.Visible = c.Visible && col < 3;
                if (!c.Link.Visible) continue;
                c.Link.SetBounds(col * colWidth, tops[col], colWidth, c.Link.PreferredHeight);
                tops[col] += c.Link.Height;
            }
            ResumeLayout();
            Height = tops.Max() + Padding.Vertical;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Commands != null && Commands.Count > 0 && Width > 0)
                UpdateLayoutKeepHeight();
        }

        private void UpdateLayoutKeepHeight()
        {
            int colWidth = Math.Max(1, ClientSize.Width / 3);
            foreach (Command c in Commands)
                if (c.Link != null && (int) c.Column < 3)
                    c.Link.SetBounds((int) c.Column * colWidth, c.Link.Top, colWidth, c.Link.Height);
        }

        internal void Execute(Command c)
        {
            if (!c.Enabled) return;
            if (c.Handler != null)
                c.Handler();
            else if (CommandHandler?.CommandBindingTable != null && CommandHandler.CommandBindingTable.Contains(c.Id))
                CommandHandler.CommandBindingTable[c.Id].Execute();
        }

        /// <summary>One command of the panel: its link and its menu item.</summary>
        public class Command
        {
            private bool enabled = true;
            private bool visible = true;

            internal Command(string id, CommandColumn column, Func<bool> handler)
            {
                Id = id;
                Column = column;
                Handler = handler;
            }

            public string Id { get; }
            public CommandColumn Column { get; }
            internal Func<bool> Handler { get; }
            internal LinkLabel Link { get; set; }
            internal ToolStripMenuItem MenuItem { get; set; }

            public bool Enabled
            {
                get => enabled;
                set
                {
                    enabled = value;
                    if (Link != null) Link.Enabled = value;
                    if (MenuItem != null) MenuItem.Enabled = value;
                }
            }

            public bool Visible
            {
                get => visible;
                set
                {
                    visible = value;
                    if (Link != null) Link.Visible = value;
                    if (MenuItem != null) MenuItem.Visible = value;
                }
            }

            public void SetCaptions(string menuText, string linkText)
            {
                if (MenuItem != null && menuText != null) MenuItem.Text = menuText;
                if (Link != null && linkText != null) Link.Text = linkText;
            }
        }

        /// <summary>The panel's commands by id, in the order they were added.</summary>
        public class CommandCollection : IEnumerable
        {
            private readonly LinkCommandControl owner;
            private readonly List<Command> list = new List<Command>();

            internal CommandCollection(LinkCommandControl owner)
            {
                this.owner = owner;
            }

            /// <summary>The image folders the commands' icons are looked up in.</summary>
            public string[] IconFolderNames { get; set; }

            public int Count => list.Count;

            public Command this[string id] => list.FirstOrDefault(c => c.Id == id);

            public Command AddCommand(string id, string linkText, string menuText, CommandColumn column = CommandColumn.Left, bool inContextMenu = false, Func<bool> handler = null)
            {
                Command c = add(id, linkText, column, handler);
                if (menuText != null && (inContextMenu || linkText == null) && owner.ContextMenu != null)
                {
                    c.MenuItem = new ToolStripMenuItem(menuText);
                    c.MenuItem.Click += (s, e) => owner.Execute(c);
                    owner.ContextMenu.Items.Add(c.MenuItem);
                }
                return c;
            }

            public Command AddCommand(string id, string linkText, ImageList images, CommandColumn column, bool inContextMenu, Func<bool> handler)
            {
                return add(id, linkText, column, handler);
            }

            private Command add(string id, string linkText, CommandColumn column, Func<bool> handler)
            {
                var c = new Command(id, column, handler);
                if (linkText != null)
                {
                    c.Link = new LinkLabel { Text = linkText, AutoSize = false, Name = id };
                    c.Link.LinkClicked += (s, e) => owner.Execute(c);
                    owner.Controls.Add(c.Link);
                }
                list.Add(c);
                return c;
            }

            public void AddMenuSeparator()
            {
                owner.ContextMenu?.Items.Add(new ToolStripSeparator());
            }

            public void Remove(string id)
            {
                Command c = this[id];
                if (c == null) return;
                if (c.Link != null) owner.Controls.Remove(c.Link);
                c.MenuItem?.Owner?.Items.Remove(c.MenuItem);
                list.Remove(c);
            }

            public void HideAllMenuItems()
            {
                foreach (Command c in list)
                    if (c.MenuItem != null) c.MenuItem.Visible = false;
            }

            public IEnumerator GetEnumerator() => list.GetEnumerator();
        }
    }
}
