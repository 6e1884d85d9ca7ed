/*
 * Shows translation memory descriptors in a list view and maps the rows back to those descriptors.
 * CreateListViewItem turns each TMGlobalInfo or TMProjectInfo into a row and keeps a
 * TMListGlobalInfo wrapper in its Tag. SelectedItem, SelectedItems and GetItems unwrap those
 * wrappers back to TMGlobalInfo. Which columns a row gets depends on Mode, and its icon comes from
 * the memory's availability and type. The icons are applied again after each SetItems call.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Common;
using System.Xml.Serialization;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
#region TMGlobalInfoList
	public delegate void ShowTMDirectEdit(DirectEditOpenParam par);

	public class TMGlobalInfoList : RentaZo.Common.ToolTipListView
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = RentaZo.Common.RentaZoResourceManager.Instance.GetFormResource("TMGlobalInfoList");
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "TMGlobalInfoList";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
		}
		#endregion

		/// <summary>
		/// Unwraps the TMListGlobalInfo that CreateListViewItem stored for the row, or returns null
		/// when nothing is selected.
		/// </summary>
		public new TMGlobalInfo SelectedItem
		{
			get
			{
				object t = base.SelectedItem;

				if (t != null)
				{
					return ((TMListGlobalInfo)t).GlobalInfo;
				}
				return null;
			}
		}

		public new TMGlobalInfoCollection SelectedItems
		{
			get
			{
				TMGlobalInfoCollection result = new TMGlobalInfoCollection();
				// Each selected entry is cast to TMListGlobalInfo, so every row must have come
				// from CreateListViewItem. The result is a new collection, and it is empty when
				// nothing is selected.
				foreach (TMListGlobalInfo t in base.SelectedItems)
				{
					result.Add(t.GlobalInfo);
				}
				return result;
			}
		}

		/// <summary>
		/// Icon rule: an unavailable memory gets MissingIndex. An available Local memory gets
		/// LocalIndex in client mode and RemoteIndex in any other mode. Remote gets RemoteIndex and
		/// Offline gets OfflineIndex, and any other type leaves the icon unchanged.
		/// </summary>
		private void setListItem(TMGlobalInfo tmi, ListViewItem li)
		{
			if (tmi.IsAvailable())
			{
				switch(tmi.TMType)
				{
					case TMType.Local:
						if (this.Mode == ClientServerMode.Client)
							li.ImageIndex = this.LocalIndex;
						else
							li.ImageIndex = this.RemoteIndex;
						break;
					case TMType.Remote:
						li.ImageIndex = this.RemoteIndex;
						break;
					case TMType.Offline:
						li.ImageIndex = this.OfflineIndex;
						break;
				}
			}
			else
			{
				li.ImageIndex = this.MissingIndex;
			}
		}

		public void SetItems(TMGlobalInfoCollection items)
		{
			base.SetItems(items);
			// Row i is paired with element i, so this relies on base.SetItems adding exactly one
			// row per element, in collection order.
			for(int i = 0; i < items.Count; i++)
			{
				TMGlobalInfo tmi = (this.List.Items[i].Tag as TMListGlobalInfo).GlobalInfo;

				setListItem(tmi, this.List.Items[i]);
			}
		}

		public void SetItems(TMProjectInfoCollection items)
		{
			base.SetItems(items);
			for(int i = 0; i < items.Count; i++)
			{
				TMGlobalInfo tmi = (this.List.Items[i].Tag as TMListGlobalInfo).GlobalInfo;

				setListItem(tmi, this.List.Items[i]);
			}
		}

		/// <summary>
		/// Sets every row to the same icon, replacing what setListItem chose until the next
		/// SetItems call.
		/// </summary>
		public void SetItemsDesign(int imageIndex)
		{
			for(int i = 0; i < this.List.Items.Count; i++)
			{
				this.List.Items[i].ImageIndex = imageIndex;
			}
		}

		public TMGlobalInfoCollection GetItems()
		{
			TMGlobalInfoCollection result = new TMGlobalInfoCollection();
			foreach (TMListGlobalInfo t in base.GetItems())
				result.Add(t.GlobalInfo);
			return result;
		}

		/// <summary>
		/// Both branches build the same columns: first the name. In client mode the next columns
		/// are the localized type name and then the directory for Local or the URL for other types;
		/// in other modes they are ClientID and ProjectID. A project row is bold when it is
		/// primary, and its Tag keeps only its GlobalInfo. Null or any other type throws
		/// ArgumentException.
		/// </summary>
		protected override ListViewItem CreateListViewItem(object o)
		{
			if (o is TMGlobalInfo)
			{
				TMGlobalInfo tmi = (TMGlobalInfo)o;

				ListViewItem li = new ListViewItem(tmi.Name);

				if (this.Mode == ClientServerMode.Client)
				{
					li.SubItems.Add(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "ResourceType." + tmi.TMType.ToString()));
					if (tmi.TMType == TMType.Local)
					{
						li.SubItems.Add(tmi.Directory);
					}
					else
					{
						li.SubItems.Add(tmi.Url);
					}
				}
				else
				{
					li.SubItems.Add(tmi.ClientID);
					li.SubItems.Add(tmi.ProjectID);
				}

				setListItem(tmi, li);

				li.Tag = new TMListGlobalInfo(tmi);

				return li;
			}
			else if (o is TMProjectInfo)
			{
				TMProjectInfo tmpi = (TMProjectInfo)o;

				ListViewItem li = new ListViewItem(tmpi.GlobalInfo.Name);

				if (tmpi.IsPrimary)
				{
					li.Font = new Font(li.Font, FontStyle.Bold);
				}

				if (this.Mode == ClientServerMode.Client)
				{
					li.SubItems.Add(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "ResourceType." + tmpi.GlobalInfo.TMType.ToString()));
					if (tmpi.GlobalInfo.TMType == TMType.Local)
					{
						li.SubItems.Add(tmpi.GlobalInfo.Directory);
					}
					else
					{
						li.SubItems.Add(tmpi.GlobalInfo.Url);
					}
				}
				else
				{
					li.SubItems.Add(tmpi.GlobalInfo.ClientID);
					li.SubItems.Add(tmpi.GlobalInfo.ProjectID);
				}

				setListItem(tmpi.GlobalInfo, li);

				li.Tag = new TMListGlobalInfo(tmpi.GlobalInfo);

				return li;
			}
			else
				throw new ArgumentException("value must be of type TMGlobalInfo or TMProjectInfo.", "value");
		}
	}
#endregion
}
