namespace RentaZo.Controls.Legacy
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.IO;
	using RentaZo.Utils.Gui;
	
	[NonLocalized]
	public class HtmlPanel : System.Windows.Forms.UserControl
	{
		private Panel panel1;
		private WebBrowser wb;
		private HtmlPageBase page;
		private PanelContentSink contentSinkProxy;
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public HtmlPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			wb.IsWebBrowserContextMenuEnabled = false;
			wb.Navigate("about:blank");
			wb.Navigating += new WebBrowserNavigatingEventHandler(wb_Navigating);

			contentSinkProxy = new PanelContentSink();
			contentSinkProxy.WB = wb;
			contentSinkProxy.Click = new PanelContentSink.ClickHandler(docClick);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				wb.Navigating -= new WebBrowserNavigatingEventHandler(wb_Navigating);
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public HtmlPageBase HtmlPage
		{
			set
			{
				page = value;
				page.ContentSink = contentSinkProxy;
				page.Render();
			}
		}

		public WebBrowser WB
		{
			get { return wb; }
		}

		public bool BrowserScrollbarsEnabled
		{
			get { return wb.ScrollBarsEnabled; }
			set { wb.ScrollBarsEnabled = value; }
		}

		public BorderStyle BorderStyle
		{
			get { return panel1.BorderStyle; }
			set { panel1.BorderStyle = value; }
		}

		#region --- click events ---
		private void wb_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			e.Cancel = true;
		}

		private void docClick(object sender, HtmlElementEventArgs e)
		{
			HtmlDocument doc = sender as HtmlDocument;
			if (doc == null) return;

			page.HandleClick(doc.ActiveElement, e);
		}
		#endregion

		public void SaveContentAsHtmlFile(string path)
		{
			SaveContentAsHtmlFileExecution(path, wb.DocumentText);
		}

		public global::System.Threading.Tasks.Task SaveContentAsHtmlFileTask(string path)
		{
			var content = wb.DocumentText;
			var task = new global::System.Threading.Tasks.Task(new Action(delegate()
			{
				SaveContentAsHtmlFileExecution(path, content);
			}));
			task.Start();
			return task;
		}

		private void SaveContentAsHtmlFileExecution(string path, string content)
		{
			if (String.IsNullOrEmpty(path))
				throw new ArgumentNullException();

			using (StreamWriter sw = new StreamWriter(path))
			{
				sw.Write(content);
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.wb = new System.Windows.Forms.WebBrowser();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.wb);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(326, 235);
			this.panel1.TabIndex = 0;
			// 
			// wb
			// 
			this.wb.AllowNavigation = false;
			this.wb.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb.IsWebBrowserContextMenuEnabled = false;
			this.wb.Location = new System.Drawing.Point(0, 0);
			this.wb.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb.Name = "wb";
			this.wb.Size = new System.Drawing.Size(322, 231);
			this.wb.TabIndex = 0;
			// 
			// HtmlPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Name = "HtmlPanel";
			this.Size = new System.Drawing.Size(326, 235);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region --- classes PanelContentSink ---

		private class PanelContentSink : IHtmlContentSink
		{
			public WebBrowser WB;
			public delegate void ClickHandler(object sender, HtmlElementEventArgs e);
			public ClickHandler Click;

			public void SetContent(string content, string css, string bodyClass)
			{
				System.Reflection.Assembly curAssembly = System.Reflection.Assembly.GetExecutingAssembly();
				Stream reourceFile = curAssembly.GetManifestResourceStream("RentaZo.ApplicationFramework.Controls.WinForms.Containers.HtmlPanel.base.css");
				StreamReader r = new StreamReader(reourceFile);
				string baseStyle = r.ReadToEnd();
				r.Close();

				Stream resourceScript = curAssembly.GetManifestResourceStream("RentaZo.ApplicationFramework.Controls.WinForms.Containers.HtmlPanel.base.js");
				StreamReader reader = new StreamReader(resourceScript);
				string baseScript = reader.ReadToEnd();
				reader.Close();

				HtmlDocument doc = WB.Document.OpenNew(false);
				doc.Click -= new HtmlElementEventHandler(doc_Click);
				doc.Write("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
				doc.Write("<head>\r\n");
				doc.Write("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"> ");
				doc.Write("<style type=\"text/css\">\r\n<!--\r\n");
				doc.Write(baseStyle);
				doc.Write(css == null ? "" : css);
				doc.Write("\r\n-->\r\n</style>\r\n");
				doc.Write("<script language='Javascript'>\r\n<!--\r\n");
				doc.Write(baseScript);
				doc.Write("\r\n-->\r\n</script>\r\n");
				if (String.IsNullOrEmpty(bodyClass))
					doc.Write("</head>\r\n<body>\r\n");
				else
					doc.Write("</head>\r\n<body class='" + bodyClass + "'>\r\n");
				doc.Write(content);
				doc.Write("</body>\r\n");
				doc.Click += new HtmlElementEventHandler(doc_Click);
			}

			public void RefreshElement(string id, string content)
			{
				HtmlElementCollection divs = WB.Document.GetElementsByTagName("div");
				foreach (HtmlElement div in divs)
				{
					if (div.Id == id)
					{
						div.InnerHtml = content;
						return;
					}
				}
			}

			public void SetElementClass(string id, string newClass)
			{
				HtmlElement element = WB.Document.GetElementById(id);
				if (element == null)
					return;

				element.SetAttribute("className", newClass);
			}
			
			private void doc_Click(object sender, HtmlElementEventArgs e)
			{
				if (Click != null)
					Click(sender, e);
			}
		}
		#endregion

	}
}
