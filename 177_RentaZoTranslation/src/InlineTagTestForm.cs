/*
 * A small window that shows two inline-tag arrays side by side in tree views, each captioned by a
 * label. Setting itags1 or itags2 rebuilds the matching tree, and Text1 and Text2 set the
 * captions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Common;

namespace RentaZo.Translation
{
	public class InlineTagTestForm : Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.TreeView treeView2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.treeView2 = new System.Windows.Forms.TreeView();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.Location = new System.Drawing.Point(0, 40);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(161, 227);
			this.treeView1.TabIndex = 0;
			// 
			// treeView2
			// 
			this.treeView2.Location = new System.Drawing.Point(167, 40);
			this.treeView2.Name = "treeView2";
			this.treeView2.Size = new System.Drawing.Size(195, 227);
			this.treeView2.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(35, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "label1";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(164, 9);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(35, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "label2";
			// 
			// InlineTagTestForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(361, 266);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.treeView2);
			this.Controls.Add(this.treeView1);
			this.Name = "InlineTagTestForm";
			this.Text = "InlineTagTestForm";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Clears the left tree, then adds one root node per tag, with text
		/// "Name/Type/Position/PlaceHolder", and under it one child "Name/TextHolderSegment" per
		/// attribute; a tag with null Attributes gets no children, and an empty array leaves the
		/// tree empty.
		/// </summary>
		public ITag[] itags1
		{
			set
			{
				treeView1.Nodes.Clear();
				for (int i = 0; i != value.Length; ++i)
				{
					treeView1.Nodes.Add(new TreeNode(value[i].Name + "/" + value[i].Type + "/" + value[i].Position + "/" + value[i].PlaceHolder));
					TreeNode tn = treeView1.Nodes[treeView1.Nodes.Count-1];
					if (value[i].Attributes != null)
					{
						for (int j = 0; j != value[i].Attributes.Length; ++j)
						{
							tn.Nodes.Add(new TreeNode(value[i].Attributes[j].Name + "/" + value[i].Attributes[j].TextHolderSegment));
						}
					}
				}
			}
		}		

		/// <summary>
		/// Same layout as itags1, applied to the right-hand tree.
		/// </summary>
		public ITag[] itags2
		{
			set
			{
				treeView2.Nodes.Clear();
				for (int i = 0; i != value.Length; ++i)
				{
					treeView2.Nodes.Add(new TreeNode(value[i].Name + "/" + value[i].Type + "/" + value[i].Position + "/" + value[i].PlaceHolder));
					TreeNode tn = treeView2.Nodes[treeView2.Nodes.Count-1];
					if (value[i].Attributes != null)
					{
						for (int j = 0; j != value[i].Attributes.Length; ++j)
						{
							tn.Nodes.Add(new TreeNode(value[i].Attributes[j].Name + "/" + value[i].Attributes[j].TextHolderSegment));
						}
					}
				}
			}
		}

		public string Text1
		{
			set
			{
				label1.Text = value;
			}
		}

		public string Text2
		{
			set
			{
				label2.Text = value;
			}
		}

		public InlineTagTestForm()
		{
			InitializeComponent();
		}
	}
}
