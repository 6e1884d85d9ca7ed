/*
 * An options page for editing one language's non-translation list. Picking a language in the
 * selector sends the previous state through handleIfChanged. It then builds a fresh
 * NonTranslationHandler, loads that language's data and shows a copy of its items in the list
 * control, which is then enabled. Edits in the list mark the page changed through setChanged. On
 * apply, the list's current contents are handed to whichever handler was loaded last and saved.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;

using Localizer = RentaZo.Common.Localizer;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Common.Interfaces;
using RentaZo.TranslationEnvironment.NonTranslation;

namespace RentaZo.TranslationEnvironment
{
		/// <summary>
		/// A control for global non-translation lists. This is shown in the option dialog.
		/// Contains a language selector combo. The list is loaded
		/// after a language is selected.
		/// </summary>
		[RentaZoLocalized]
		public class GlobalNonTranslationControl : ConfigPageBase2
		{
			#region Designer related stuffs

			private RentaZo.Common.LanguageControl languageControl1;
			private System.ComponentModel.Container components = null;
			private System.Windows.Forms.Label label1;

			#endregion

			private NegationListControl nonTranslationControl1;
			private NonTranslationHandler nonTranslationHandler;

			/// <summary>
			/// The handler created here keeps nonTranslationHandler non-null before any language is
			/// chosen; each language selection replaces it.
			/// </summary>
			public GlobalNonTranslationControl()
			{
				InitializeComponent();
				Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

				nonTranslationHandler = new NonTranslationHandler();
				this.nonTranslationControl1.ShowTitle = false;
				// List edits reach the page only through this subscription, so without it apply
				// would never be flagged as needed.
				nonTranslationControl1.ControlChanged += new ControlChangedDelegate(this.nonTranslationControl1_ListChanged);
			}

			/// <summary> 
			/// Clean up any resources being used.
			/// </summary>
			protected override void Dispose( bool disposing )
			{
				if( disposing )
				{
					if(components != null)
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
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalNonTranslationControl));
				this.languageControl1 = new RentaZo.Common.LanguageControl();
				this.label1 = new System.Windows.Forms.Label();
				this.nonTranslationControl1 = new NegationListControl();
				this.SuspendLayout();
				// 
				// languageControl1
				// 
				this.languageControl1.Location = new System.Drawing.Point(188, 8);
				this.languageControl1.Name = "languageControl1";
				this.languageControl1.Size = new System.Drawing.Size(204, 24);
				this.languageControl1.TabIndex = 1;
				this.languageControl1.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControl1_SelectedLanguageChanged);
				// 
				// label1
				// 
				this.label1.ImeMode = System.Windows.Forms.ImeMode.On;
				this.label1.Location = new System.Drawing.Point(4, 8);
				this.label1.Name = "label1";
				this.label1.Size = new System.Drawing.Size(184, 23);
				this.label1.TabIndex = 4;
				this.label1.Text = "Non-translation language";
				this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
				// 
				// nonTranslationControl1
				// 
				this.nonTranslationControl1.AutoScroll = true;
				this.nonTranslationControl1.Data = ((System.Collections.ArrayList)(resources.GetObject("nonTranslationControl1.Data")));
				this.nonTranslationControl1.Location = new System.Drawing.Point(4, 40);
				this.nonTranslationControl1.Name = "nonTranslationControl1";
				this.nonTranslationControl1.Size = new System.Drawing.Size(388, 256);
				this.nonTranslationControl1.TabIndex = 5;
				// 
				// GlobalNonTranslationControl
				// 
				this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				this.Controls.Add(this.nonTranslationControl1);
				this.Controls.Add(this.label1);
				this.Controls.Add(this.languageControl1);
				this.Name = "GlobalNonTranslationControl";
				this.Size = new System.Drawing.Size(397, 300);
				this.ResumeLayout(false);
			}
			#endregion
			protected override bool onInit()
			{
			return true;
			}
			/// <summary>
			/// override for changes in ConfigPage 
			/// </summary>
			/// <returns>true after the changes were saved.</returns>
			protected override bool onApply()
			{
			// Delegates to SaveChanges, whose result is true in every path.
			return SaveChanges();
			}

			private bool SaveChanges()
			{
			if( nonTranslationHandler != null )
			{
				// The control's own ArrayList is passed to the handler, so after this the handler
				// and the control refer to the same list object.
				nonTranslationHandler.NonTranslatables = this.nonTranslationControl1.Data;
				nonTranslationHandler.GlobalSettingsSave();
			}
			return true;
			}
			/// <summary>
			/// Inits the language control.
			/// </summary>
			/// <param name="stringCollection">String collection of language resource names.</param>
			public void InitLanguageControl( StringCollection stringCollection )
			{
			// first init the language control
			this.languageControl1.Initialize( stringCollection );
			}

			/// <summary>
			/// Raised by languageControl1; the subscription is made in InitializeComponent.
			/// </summary>
			private void languageControl1_SelectedLanguageChanged(object sender, RentaZo.Languages.Language newLanguage)
			{
				// A null selection is ignored, leaving the current list and handler untouched.
				if (newLanguage != null)
				{
					// Runs while the previous language's handler is still in place, before it is
					// replaced below.
					handleIfChanged();
					// now creating a NonTranslationHandler and filling the list
					this.nonTranslationHandler = new NonTranslationHandler();
					nonTranslationHandler.LoadNonTranslationData(newLanguage);
					// The items are copied into a new ArrayList, so editing the displayed list
					// leaves the handler's own list unchanged until apply assigns the edited list
					// back.
					int listCount = nonTranslationHandler.NonTranslatables.Count;
					ArrayList items = new ArrayList();
					for (int i=0; i<listCount; i++)
					{
						items.Add(nonTranslationHandler.NonTranslatables[i]);
					}
					this.nonTranslationControl1.Data = items;
					// The list becomes enabled once a language's data has been loaded.
					this.nonTranslationControl1.Enabled = true;
				}
			}
			public void nonTranslationControl1_ListChanged( object sender )
			{
				base.setChanged();
			}
	}
}
