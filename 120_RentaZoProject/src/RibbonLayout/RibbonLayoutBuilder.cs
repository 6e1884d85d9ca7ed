using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Gallery;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.ApplicationFramework;
using RentaZo.ApplicationFramework.Images;
using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.Ribbon;

namespace RentaZo.Project.RibbonLayout {
	/// <summary>
	/// Provides a helper class for constructing ribbon elements.
	/// </summary>
	public class RibbonLayoutBuilder {

		/// <summary>
		/// Once a page is added to the this builder instance, it becames this page by default.
		/// The commands are automatically added to the most lastly added parent page
		/// of a group if an explicit parent is not specified.
		/// </summary>
		private RibbonPage lastUsedRibbonPage;

		/// <summary>
		/// Gets the WindowCommandManager of the current parentForm.
		/// If the current instance is in a customization environment (e.g. MergeIntoAtRuntime),
		/// than it returns null, as at that time the commandManager is not yet constructed.
		/// </summary>
		private WindowCommandManager commandManager {
			// Returns null until Initialize has run or while in the designer. Every caller must
			// check for null and skip command registration.
			get {
				if (DesignHelper.IsDesigning() || isCustomizating) {
					return null;
				}
				return parentForm.WindowCommandManager;
			}
		}

		private RibbonCommandForm parentForm;
		/// <summary>
		/// Starts true so that commands are not registered before Initialize supplies the parent
		/// form.
		/// </summary>
		private bool isCustomizating = true;
		private RibbonControl ribbon;
		private Dictionary<string, BarItem> elements;

		/// <summary>
		/// Initializes a new instance of the RibbonLayoutBuilder class
		/// for the given ribbon.
		/// </summary>
		public RibbonLayoutBuilder(RibbonControl ribbon) {
			this.ribbon = ribbon;
			this.elements = new Dictionary<string, BarItem>();
			// Items with no visible links are hidden automatically.
			this.ribbon.AutoHideEmptyItems = true;
			this.ribbon.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.True;
			// needed, so the RibbonPagePainter won't draw a boundary under the page headers, hence there won't be a gap between this and the document pages
			RibbonLayoutHelper.RegisterAndSetGradientOfficeSkin();
		}

		/// <summary>
		/// Initializes the builder, so it will register itself as the controller for the given parentForm.
		/// </summary>
		/// <param name="parentForm">The parent RibbonCommandForm.</param>
		public void Initialize(RibbonCommandForm parentForm) {
			this.parentForm = parentForm;
			isCustomizating = false;
			// Items already on the ribbon are indexed by name so that links and clones can find
			// them. A name that is already indexed keeps its existing entry.
			collectExistingElements();
		}

		/// <summary>
		/// Sets the icon of each page group without one to the icon of its first item.
		/// </summary>
		public void InitializePageGroupIcons() {
			foreach (RibbonPage page in ribbon.TotalPageCategory.Pages) {
				foreach (RibbonPageGroup group in page.Groups) {
					// Empty groups and groups that already have an icon are left unchanged. The
					// large glyph is preferred over the small one.
					if (group.ItemLinks.Count > 0 && group.Glyph == null) {
						BarItem firstItem = group.ItemLinks[0].Item;
						group.Glyph = firstItem.LargeGlyph ?? firstItem.Glyph;
					}
				}
			}
		}

		/// <summary>
		/// Gets the parent ribbon owner.
		/// </summary>
		public RibbonControl Ribbon {
			get { return ribbon; }
		}

		/// <summary>
		/// Gets the button with the specified name.
		/// </summary>
		/// <param name="elementName"></param>
		/// <returns>If no button found for the specified name, it raises a KeyNotFoundException.</returns>
		public BarItem GetElementByName(string elementName) {
			// Throws KeyNotFoundException for an unknown name, unlike
			// EnableDisplayCheckedSubItemIcon, which throws ArgumentException.
			return elements[elementName];
		}

		/// <summary>
		/// Adds (and returns) a new RibbonPageCategory to the ribbon with the specified color.
		/// </summary>
		public RibbonPageCategory AddRibbonPageCategory(string pageName, Color color) {
			var ribbonPageCategory = new RibbonPageCategory(getPageCategoryCaption(pageName), color) {
				AutoStretchPageHeaders = true,
				Name = pageName
			};
			ribbon.PageCategories.Add(ribbonPageCategory);
			return ribbonPageCategory;
		}

		/// <summary>
		/// Adds (and returns) a new RibbonPage to the specified category.
		/// </summary>
		public RibbonPage AddRibbonPage(RibbonPageCategory category, string pageName) {
			RibbonPage newPage = AddRibbonPage(pageName);
			category.Pages.Add(newPage);
			return newPage;
		}

		/// <summary>
		/// Adds (and returns) a new RibbonPage to the ribbon, and the page will be the lastUsedRibbonPage from now.
		/// </summary>
		public RibbonPage AddRibbonPage(string pageName) {
			var ribbonPage = new RibbonPage(getPageCaption(pageName)) { Name = pageName };
			lastUsedRibbonPage = ribbonPage;
			ribbon.Pages.Add(ribbonPage);
			return ribbonPage;
		}

		/// <summary>
		/// Adds (and returns) a new RibbonPageGroup to the specified parentPage.
		/// This page will be the lastUsedRibbonPage from now.
		/// </summary>
		public RibbonPageGroup AddRibbonPageGroup(RibbonPage parentPage, string groupName) {
			var page = new RibbonPageGroup(getPageGroupCaption(groupName)) {
				Name = groupName,
				AllowTextClipping = false,
				ShowCaptionButton = false,
			};
			parentPage.Groups.Add(page);
			// Groups added later make their page the default for command registration, even if it
			// was not the page added last.
			lastUsedRibbonPage = parentPage;
			return page;
		}

		/// <summary>
		/// Adds an existing RibbonPageGroup to the specified parentPage.
		/// </summary>
		public void AddRibbonPageGroup(RibbonPage parentPage, RibbonPageGroup group) {
			parentPage.Groups.Add(group);
		}

		/// <summary>
		/// Adds a new button to the ribbon.
		/// </summary>
		/// <param name="parentGroup">The parent group.</param>
		/// <param name="commandId">The id of the command the button will be associated with. <see cref="CommandManager"/></param>
		/// <param name="insertPosition">The position within the parent group. (-1 is the end of the list)</param>
		/// <returns>The created BarItem instance.</returns>
		public BarItem AddButton(RibbonPageGroup parentGroup, string commandId, bool large = true, int insertPosition = -1) {
			var button = createAndStoreButton(new CreateButtonParams { CommandId = commandId, LargeImage = large, InsertPosition = insertPosition });
			addItemToGroup(parentGroup, button, insertPosition);

			return button;
		}

		/// <summary>
		/// Adds a new button with a fixed name to the ribbon.
		/// </summary>
		/// <param name="parentGroup">The parent group.</param>
		/// <param name="commandId">The id of the command the button will be associated with. <see cref="CommandManager"/></param>
		/// <returns>The created BarItem instance.</returns>
		public BarItem AddButtonWithFixedName(RibbonPageGroup parentGroup, string commandId, string buttonName, bool large = true) {
			// Both a null and an empty name are rejected, because an empty name would not be a
			// usable lookup key.
			if (string.IsNullOrEmpty(buttonName)) {
				throw new ArgumentNullException("buttonName");
			}
			var button = createAndStoreButton(new CreateButtonParams {
				ButtonName = buttonName,
				CommandId = commandId,
				LargeImage = large
			});
			parentGroup.ItemLinks.Add(button);
			return button;
		}

		/// <summary>
		/// Adds a new toggle button to the ribbon.
		/// </summary>
		/// <param name="parentGroup">The parent group.</param>
		/// <param name="commandId">The id of the command the button will be associated with.</param>
		/// <returns>The created BarCheckItem instance.</returns>
		public BarCheckItem AddToggleButton(RibbonPageGroup parentGroup, string commandId, bool large = true) {
			var checkItem = new BarCheckItem();
			// The "r_" prefix matches the default naming, so AddLinkToCommand can find this item.
			checkItem.Name = string.Format("r_{0}", commandId);
			if (!large) {
				checkItem.RibbonStyle = RibbonItemStyles.SmallWithText | RibbonItemStyles.SmallWithoutText;
			}
			storeAndInitAppearance(checkItem, new CreateButtonParams(commandId, checkItem.Name));
			checkItem.AccessibleDescription = checkItem.Name;
			parentGroup.ItemLinks.Add(checkItem);
			return checkItem;
		}

		/// <summary>
		/// Adds a new dropdown button to the ribbon.
		/// </summary>
		/// <param name="parentGroup">The parent group.</param>
		/// <param name="param"></param>
		/// <returns>The created BarSubItem instance.</returns>
		public BarSubItem AddDropDownButton(RibbonPageGroup parentGroup, CreateDropDownButtonParams param) {
			// The drop-down is stored only after its sub-items are created, and after it is linked
			// into the group.
			var dropDownItem = (BarSubItem)createButton(param);
			foreach (var subCommand in param.SubCommands) {
				var subItem = createAndStoreButton(subCommand);
				dropDownItem.ItemLinks.Add(subItem);
			}

			parentGroup.ItemLinks.Add(dropDownItem);

			storeAndInitAppearance(dropDownItem, param);
			return dropDownItem;
		}

		/// <summary>
		/// Adds a new split button to the ribbon.
		/// </summary>
		/// <param name="parentGroup">The parent group.</param>
		/// <param name="param">The command, popup menu and subcommands of the split button.</param>
		/// <returns>The created BarButtonItem instance.</returns>
		public BarButtonItem AddSplitButton(RibbonPageGroup parentGroup, CreateSplitButtonParams param) {
			var splitButton = createAndStoreSplitButton(param, false);

			addItemToGroup(parentGroup, splitButton, param.InsertPosition);
			return splitButton;
		}

		/// <summary>
		/// Adds a new combobox to the ribbon.
		/// </summary>
		/// <param name="ribbonGroup">The parent group.</param>
		/// <param name="buttonName">The name of the combobox.</param>
		/// <param name="width">The fixed with of the combobox.</param>
		/// <returns>The created BarEditItem instance.</returns>
		public BarEditItem AddComboBox(RibbonPageGroup ribbonGroup, string buttonName, int width, bool showSelectButton) {
			var item = new BarEditItem();
			RepositoryItemComboBox editor = new RepositoryItemComboBox {
				AutoHeight = false,
				Name = string.Format("cmb{0}", buttonName),
			};

			// disable ctrl-wheel changing
			editor.UseCtrlScroll = false;

			if (showSelectButton) {
				var appearance = new SerializableAppearanceObject();
				// The select button is given an empty caption and no shortcut, so it shows only
				// the combo arrow.
				editor.Buttons.Add(new EditorButton(ButtonPredefines.Combo, "Select", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new KeyShortcut(System.Windows.Forms.Keys.None), appearance, "", null, null, true));
			}

			item.Edit = editor;
			item.Name = buttonName;
			item.Width = width;
			item.AccessibleDescription = item.Name;
			storeBarItem(item);
			ribbonGroup.ItemLinks.Add(item);
			return item;
		}

		/// <summary>
		/// Adds a new gallery with sub commands to the parent group.
		/// </summary>
		/// <param name="parentGroup">The parent group.</param>
		/// <param name="name">The name of the gallery.</param>
		/// <param name="subCommands">The sub commands of the gallery to create.</param>
		/// <returns>The create RibbonGalleryBarItem instance.</returns>
		public RibbonGalleryBarItem AddGallery(RibbonPageGroup parentGroup, string name, CreateButtonParams[] subCommands) {
			var galleryItem = new RibbonGalleryBarItem();
			galleryItem.Name = name;
			galleryItem.Gallery.ColumnCount = 2;
			galleryItem.Gallery.DrawImageBackground = false;
			galleryItem.Gallery.ItemImageLocation = Locations.Left;
			galleryItem.Gallery.MaxItemWidth = 200;
			galleryItem.Gallery.ShowItemText = true;
			var padding = new SkinPaddingEdges();
			var padding2 = new SkinPaddingEdges();
			// Negative padding tightens the spacing around item images and texts in the two-column
			// gallery.
			padding.Bottom = -3;
			padding.Top = -3;
			galleryItem.Gallery.ItemImagePadding = padding;
			padding2.Bottom = -1;
			padding2.Top = -1;
			galleryItem.Gallery.ItemTextPadding = padding2;
			setGalleryAppearance(galleryItem.Gallery.Appearance.ItemCaptionAppearance.Normal);
			setGalleryAppearance(galleryItem.Gallery.Appearance.ItemCaptionAppearance.Disabled);
			setGalleryAppearance(galleryItem.Gallery.Appearance.ItemCaptionAppearance.Hovered);
			setGalleryAppearance(galleryItem.Gallery.Appearance.ItemCaptionAppearance.Pressed);

			setGalleryAppearance(galleryItem.Gallery.Appearance.ItemDescriptionAppearance.Normal, false);
			setGalleryAppearance(galleryItem.Gallery.Appearance.ItemDescriptionAppearance.Disabled, false);
			setGalleryAppearance(galleryItem.Gallery.Appearance.ItemDescriptionAppearance.Hovered, false);
			setGalleryAppearance(galleryItem.Gallery.Appearance.ItemDescriptionAppearance.Pressed, false);

			List<BarItem> subElements = new List<BarItem>();
			foreach (var subCommand in subCommands) {
				var subItem = createAndStoreButton(subCommand);
				subElements.Add(subItem);
			}
			// Sub-items are linked into the popup gallery only when it first opens, since the
			// popup does not exist before then.
			galleryItem.GalleryInitDropDownGallery += (object sender, InplaceGalleryEventArgs args) => {
				foreach (var subItem in subElements) {
					args.PopupGallery.GalleryDropDown.ItemLinks.Add(subItem);
				}
				args.PopupGallery.SynchWithInRibbonGallery = true;
			};
			var group = new GalleryItemGroup();
			galleryItem.Gallery.Groups.AddRange(new GalleryItemGroup[] { group });

			storeBarItem(galleryItem);
			parentGroup.ItemLinks.Add(galleryItem);

			return galleryItem;
		}

		/// <summary>
		/// Adds a BarButtonItem link to the specified parent group, referring to the BarButtonItem with the specified buttonName.
		/// </summary>
		/// <param name="parentGroup">The parent group.</param>
		/// <param name="buttonName">The name of the BarButtonItem button to link to the specified parentGroup.</param>
		/// <param name="sizeStyle">The size of the image.</param>
		public void AddLink(RibbonPageGroup parentGroup, string buttonName, string commandId, RibbonItemStyles sizeStyle = RibbonItemStyles.Default) {
			addOrInsertLink(parentGroup, buttonName, commandId, sizeStyle);
		}

		private void addOrInsertLink(RibbonPageGroup parentGroup, string buttonName, string commandId, RibbonItemStyles sizeStyle, int insertionIx = -1) {
			// Only items already registered by name can be linked. The same item may be linked
			// into several groups.
			if (!elements.ContainsKey(buttonName)) {
				throw new ArgumentException(string.Format("No button found with the given name: {0}.", buttonName));
			}
			var button = elements[buttonName];
			// A negative index appends the link. Any other index is passed to Insert and must be
			// within range.
			var link = insertionIx < 0 ? parentGroup.ItemLinks.Add(button) : parentGroup.ItemLinks.Insert(insertionIx, button);
			link.UserRibbonStyle = sizeStyle;

			// add the comand to the newly created page group
			if (commandManager != null) {
				// The command is also registered for the group's page so it can be updated on that
				// page.
				commandManager.AddCommandToControlCollection(commandId, parentGroup.Page);
			}
		}

		public void AddLinkToCommand(RibbonPageGroup parentGroup, string commandId, RibbonItemStyles style = RibbonItemStyles.Default) {
			if (string.IsNullOrEmpty(commandId)) {
				throw new ArgumentNullException("commandId");
			}

			// Links by the default "r_{commandId}" name. It fails for buttons created with a fixed
			// name.
			addOrInsertLink(parentGroup, string.Format("r_{0}", commandId), commandId, style);
		}

		public void InsertLinkToCommand(RibbonPageGroup parentGroup, string commandId, int insertionIndex, RibbonItemStyles style = RibbonItemStyles.Default) {
			addOrInsertLink(parentGroup, string.Format("r_{0}", commandId), commandId, style, insertionIndex);
		}

		/// <summary>
		/// Clear the references this form holds to external objects after the form is closed.
		/// </summary>
		public void CleanUp() {
			// After cleanup, name lookups fail until Initialize runs again.
			this.elements.Clear();
			this.parentForm = null;
		}

		/// <summary>
		/// Enables displaying the icon of the checked submenu as the icon of the dropdown button.
		/// </summary>
		/// <param name="dropDownName">The name of the dropdown button.</param>
		public void EnableDisplayCheckedSubItemIcon(string dropDownName) {

			BarItem dropdown = null;
			if (elements.TryGetValue(dropDownName, out dropdown)) {
				EnableDisplayCheckedSubItemIcon(dropdown);
			}
			else {
				throw new ArgumentException("There is no element with the specified name (" + dropDownName + ").");
			}
		}

		public void EnableDisplayCheckedSubItemIcon(BarItem dropdownButton) {
			foreach (var bci in getChildren(dropdownButton)) {
				// Only checking a child updates the icon. Unchecking leaves the last icon in
				// place.
				bci.CheckedChanged += (sender, args) => {
					if (!bci.Checked) {
						return;
					}
					dropdownButton.LargeGlyph = bci.LargeGlyph;
					dropdownButton.Glyph = bci.Glyph;
				};
			}
		}

		/// <summary>
		/// Only checkable children are returned. An item that is neither a BarSubItem nor a
		/// BarButtonItem makes the cast null and the access to DropDownControl throw.
		/// </summary>
		private IEnumerable<BarCheckItem> getChildren(BarItem item) {
			BarItemLinkCollection links = null;
			BarSubItem subItem = item as BarSubItem;
			if (subItem != null) {
				links = subItem.ItemLinks;
			}
			else {
				BarButtonItem btnItem = item as BarButtonItem;
				PopupMenu popupMenu = btnItem.DropDownControl as PopupMenu;
				if (popupMenu != null) {
					links = popupMenu.ItemLinks;
				}
			}
			if (links == null)
				yield break;
			foreach (BarItemLink barItemLink in links) {
				BarCheckItem i = barItemLink.Item as BarCheckItem;
				if (i != null) {
					yield return i;
				}
			}
		}

		public void AddToQuickAccessToolbar(BarItem item) {
			ribbon.Toolbar.ItemLinks.Add(item);
		}

		/// <summary>
		/// Clones a barItem for the specified parent page within a Ribbon.
		/// </summary>
		/// <param name="originalItem">The original bar item to clone.</param>
		/// <param name="parentPage">The parent page of the new item.</param>
		public BarItem CloneBarItem(BarItem originalItem, RibbonPage parentPage) {
			// If an item with the same name is already known, that existing item is returned
			// instead of a clone. Its placement on parentPage is not changed.
			if (elements.ContainsKey(originalItem.Name)) {
				var barItem = elements[originalItem.Name];
				return barItem;
			}

			// Button groups hold no command of their own, so each member is cloned recursively and
			// then collected into a new group.
			if (originalItem is BarButtonGroup)
				return cloneBarButtonGroup(originalItem as BarButtonGroup, parentPage);

			string commandId = WindowCommandManager.GetCommandId(originalItem);
			CreateButtonParams createButtonParams = getSplitButtonCreateParams(originalItem, commandId);
			if (createButtonParams == null)
				createButtonParams = new CreateButtonParams(commandId, originalItem.Name);
			createButtonParams.OriginalParentPage = getResoureParentPage(originalItem);
			createButtonParams.ParentPageToAdd = parentPage;
			// Default counts as large here, so an item with the default style is cloned with the
			// large image.
			createButtonParams.LargeImage = (originalItem.RibbonStyle.HasAnyFlag(RibbonItemStyles.Default, RibbonItemStyles.Large));
			createButtonParams.IsCheckable = (originalItem is BarCheckItem || originalItem is CheckableBarButtonItem);
			BarItem newItem = null;
			if (createButtonParams is CreateSplitButtonParams) {
				newItem = createAndStoreSplitButton(createButtonParams as CreateSplitButtonParams, true);
			} else {
				newItem = createAndStoreButton(createButtonParams);
			}
			
			newItem.RibbonStyle = originalItem.RibbonStyle;
			// An item with no command id cannot get its look from resources, so it is copied by
			// hand and disabled because no command can drive it.
			if (string.IsNullOrEmpty(commandId)) {
				copyBarItem(originalItem, newItem);
				newItem.Enabled = false;
			}
			return newItem;
		}

		private BarButtonGroup cloneBarButtonGroup(BarButtonGroup originalItem, RibbonPage parentPage) {
			BarButtonGroup newGroup = new BarButtonGroup();
			newGroup.Name = originalItem.Name;
			newGroup.Caption = originalItem.Caption;
			newGroup.RibbonStyle = originalItem.RibbonStyle;
			if (originalItem.Glyph != null) {
				newGroup.Glyph = originalItem.Glyph.Clone() as Image;
			}
			if (originalItem.LargeGlyph != null) {
				newGroup.LargeGlyph = originalItem.LargeGlyph.Clone() as Image;
			}
			foreach (BarItemLink link in originalItem.ItemLinks) {
                BarItem clonedGroupItem = this.CloneBarItem(link.Item, parentPage);
				newGroup.ItemLinks.Add(clonedGroupItem);
			}

			return newGroup;
		}

		private CreateSplitButtonParams getSplitButtonCreateParams(BarItem originalItem, string commandId) {
			var buttonItem = originalItem as BarButtonItem;
			if (buttonItem == null || !(buttonItem.DropDownControl is PopupMenu) ||
				buttonItem.ButtonStyle != BarButtonStyle.DropDown) {
				return null;
			}
			
			PopupMenu popupMenu = (PopupMenu)buttonItem.DropDownControl;
			CreateSplitButtonParams result = new CreateSplitButtonParams(commandId, originalItem.Name, popupMenu.Name);
			List<CreateButtonParams> subCommands = new List<CreateButtonParams>();
			foreach (BarItemLink link in popupMenu.ItemLinks) {
				string commandIdOfSubItem = WindowCommandManager.GetCommandId(link.Item);
				CreateButtonParams subCommand = new CreateButtonParams(commandIdOfSubItem, link.Item.Name);
				subCommands.Add(subCommand);
			}
			result.SubCommands = subCommands.ToArray();
			return result;
		}


		private RibbonPage getResoureParentPage(BarItem originalItem) {
			var parentGroups = WindowCommandManager.GetParentRibbonPageGroup(originalItem);
			foreach (RibbonPageGroup parentGroup in parentGroups) {
				// Only the first parent group that sits on a resource page is used. If there is
				// none, the result is null and later lookups fall back to lastUsedRibbonPage.
				if (RibbonPageNames.IsResourcePage(parentGroup.Page.Name))
					return parentGroup.Page;
			}
			return null;
		}

		/// <summary>
		/// Copies the original bat item to the clone, except from the following properties:
		/// <list type="bullet">
		/// <item>Name</item>
		/// <item>ItemLinks</item>
		/// <item>BarManager</item>
		/// <item>FloatingLocation</item>
		/// <item>PaintAppearance</item>
		/// </list>
		/// </summary>
		private void copyBarItem(BarItem originalItem, BarItem clone) {
			clone.Caption = originalItem.Caption;
			if(originalItem.LargeGlyph != null) {
				clone.LargeGlyph = (Image)originalItem.LargeGlyph.Clone();
			}
			if (originalItem.Glyph != null) {
				clone.Glyph = (Image)originalItem.Glyph.Clone();
			}
			if (originalItem.SuperTip != null) {
				clone.SuperTip = cloneTooltip(originalItem.SuperTip);
			}
			if (originalItem.DropDownSuperTip != null) {
				clone.DropDownSuperTip = cloneTooltip(originalItem.DropDownSuperTip);
			}
			clone.RibbonStyle = originalItem.RibbonStyle;
		}
		
		private SuperToolTip cloneTooltip(SuperToolTip tooltip) {
			var cloned = new SuperToolTip();
			cloned.AllowHtmlText = DefaultBoolean.True;
			foreach (ToolTipItem item in tooltip.Items) {
				if (item is ToolTipTitleItem) {
					cloned.Items.AddTitle(item.Text);
				} else {
					cloned.Items.Add(item.Text);
				}
			}
			return cloned;
		}

		private void collectExistingElements() {
			foreach (BarItem item in this.ribbon.Items) {
				// Unnamed items are skipped because they cannot be looked up by name.
				if (!string.IsNullOrEmpty(item.Name) && !elements.ContainsKey(item.Name)) {
					elements.Add(item.Name, item);
				}
			}
		}

		private void addItemToGroup(RibbonPageGroup parentGroup, BarItem item, int insertPosition = -1) {
			if (insertPosition >= 0) {
				parentGroup.ItemLinks.Insert(insertPosition, item);
			} else {
				parentGroup.ItemLinks.Add(item);
			}
		}

		private void storeAndInitAppearance(BarItem button, CreateButtonParams param) {
			this.storeBarItem(button);
			if (!string.IsNullOrEmpty(param.CommandId)) {
				// Without an explicit page, the command is registered against the page most
				// recently added or given a group, so calling order matters when building a
				// layout.
				RibbonPage parentPageToAdd = param.ParentPageToAdd ?? lastUsedRibbonPage;
				RibbonPage originalParentPage = param.OriginalParentPage ?? lastUsedRibbonPage;
				if (commandManager != null) {
					commandManager.AddCommand(param.CommandId, button, parentPageToAdd, originalParentPage);
				}
				// init appearence only after the command has been registered because the command is needed to init the auto size
				initButtonAppearance(button, param);
			}
		}

		private void storeBarItem(BarItem button) {
			// Names must be unique across the ribbon, because lookups, links and clones all use
			// the name as the key.
			if (elements.ContainsKey(button.Name)) {
				throw new ArgumentException(string.Format(
					"BarItem with name {0} already exists.",
					button.Name));
			}
			this.ribbon.Items.Add(button);
			this.elements.Add(button.Name, button);
		}

		private BarItem createButton(CreateButtonParams param) {
			BarItem button = null;
			// The parameter type picks the item class. A checkable split button needs
			// CheckableBarButtonItem because BarCheckItem has no drop-down.
			if (param is CreateSplitButtonParams && param.IsCheckable) {
				button = new CheckableBarButtonItem();
			} else if (!(param is CreateSplitButtonParams) && param is CreateDropDownButtonParams) {
				button = new BarSubItem();
			} else if (param.IsCheckable) {
				button = new BarCheckItem();
			} else {
				button = new BarButtonItem();
			}
			button.Name = getButtonName(param);
			button.AccessibleDescription = button.Name;
			if (param.LargeImage) {
				// Both small styles are allowed so that the ribbon can shrink the item when space
				// runs short.
				button.RibbonStyle = RibbonItemStyles.Large | RibbonItemStyles.SmallWithText | RibbonItemStyles.SmallWithoutText;
			} else {
				button.RibbonStyle = RibbonItemStyles.SmallWithText | RibbonItemStyles.SmallWithoutText;
			}

			return button;
		}

		private string getButtonName(CreateButtonParams param) {
			if (!string.IsNullOrEmpty(param.ButtonName)) {
				return param.ButtonName;
			}
			return "r_" + param.CommandId;
		}

		private BarItem createAndStoreButton(CreateButtonParams param) {
			var button = createButton(param);
			storeAndInitAppearance(button, param);
			return button;
		}

		private BarButtonItem createAndStoreSplitButton(CreateSplitButtonParams param, bool cloning) {
			var splitButton = (BarButtonItem)createButton(param);
			splitButton.ButtonStyle = BarButtonStyle.DropDown;

			var popupMenu = createPopupMenu(param);
			splitButton.DropDownControl = popupMenu;

			foreach (var subCommand in param.SubCommands) {
				// A sub-command that reuses the split button's own command id would get the same
				// "r_" name as the split button and hit the duplicate-name check in storeBarItem,
				// so it is renamed with a capital "R_" prefix instead.
				if (string.IsNullOrEmpty(subCommand.ButtonName) && subCommand.CommandId == param.CommandId) {
					subCommand.ButtonName = string.Format("R_{0}", subCommand.CommandId);
				}
				BarItem subItem = null;
				// When cloning, sub-items that already exist under the same name are reused rather
				// than created again, because storeBarItem throws on a duplicate name.
				if (cloning) {
					string buttonName = getButtonName(subCommand);
					elements.TryGetValue(buttonName, out subItem);
				}
				if (subItem == null) {
					subItem = createAndStoreButton(subCommand);
				}
				popupMenu.ItemLinks.Add(subItem, subCommand.BeginGroup);
			}

			// The split button itself is stored only after its sub-items, so its command
			// registration and appearance come after theirs.
			storeAndInitAppearance(splitButton, param);
			return splitButton;
		}

		private PopupMenu createPopupMenu(CreateSplitButtonParams param) {
			PopupMenu popupMenu = new PopupMenu();
			popupMenu.Name = param.PopupMenuName;
			popupMenu.MenuDrawMode = param.MenuImageSize;
			popupMenu.Ribbon = this.ribbon;
			return popupMenu;
		}

		private void initButtonAppearance(BarItem barItem, CreateButtonParams param) {
			RibbonPage parentPage = param.OriginalParentPage ?? lastUsedRibbonPage;
			string resourcePostfix = getResourcePostfix(param.CommandId, parentPage);

			initButtonIcon(barItem, param.CommandId, resourcePostfix);
			// With an empty postfix the key is "Commands.{id}". Otherwise it is
			// "Commands.{id}.{postfix}".
			string basicResourceString = string.IsNullOrEmpty(resourcePostfix)
				? string.Format("Commands.{0}", param.CommandId)
				: string.Format("Commands.{0}.{1}", param.CommandId, resourcePostfix);
			bool isSplitButton = param is CreateSplitButtonParams;
			initButtonCaption(barItem, basicResourceString, isSplitButton);
			initButtonTooltip(barItem, basicResourceString, isSplitButton, param.CommandId);
		}

		private string getResourcePostfix(string commandId, RibbonPage parentPage) {
			string resourcePostfix = "";
			// The postfix applies only to commands shared across resource pages. It selects
			// page-specific captions and icons, for example "Commands.X.TM" on "rpTM". Any other
			// page gives an empty postfix.
			if (parentPage != null && HeavyResourceCommands.CommonResourceCommands.Contains(commandId)) {
				switch (parentPage.Name) {
					case "rpLiveDocs": resourcePostfix = "RD"; break;
					case "rpTM": resourcePostfix = "TM"; break;
					case "rpTB": resourcePostfix = "TB"; break;
					case "rpMuses": resourcePostfix = "Muse"; break;
                }
			}
			return resourcePostfix;
		}

		private void initButtonCaption(BarItem barItem, string basicResourceString, bool isSplitButton) {
			// try to get the caption with the dropdown extension first
			// String(name + ".DropDown")
			string captionDropDown = RentaZoResourceManager.Instance.GetTrickyString(string.Format("{0}.DropDown", basicResourceString));
			// try to get the simple caption
			// String(name)
			string caption = RentaZoResourceManager.Instance.GetTrickyString(basicResourceString);
			// remove the three dots from the end of the caption
			int threeDotIndex = caption.IndexOf("...");
			// Only a trailing "..." is removed. For example "Open..." becomes "Open", but "A...B"
			// is kept unchanged.
			if (threeDotIndex != -1 && threeDotIndex == caption.Length - 3) {
				
				caption = caption.Substring(0, caption.Length - 3);
			}
			// The resource lookup returns the key itself when no entry exists, so a result equal
			// to the key means "not found". The ".DropDown" caption is used only for split buttons
			// that actually have one.
			if (captionDropDown != string.Format("{0}.DropDown", basicResourceString) && isSplitButton) {
				barItem.Caption = captionDropDown;
			} else {
				barItem.Caption = caption;
			}
		}

		private void initButtonTooltip(BarItem barItem, string basicResourceString, bool isSplitButton, string commandId) {
            if(DesignHelper.IsDesigning()) {
                return;
            }
			// initialize tooltip texts from the resurce by the given resource's literal
			// name + ".Tooltip"
			string tooltipText = RentaZoResourceManager.Instance.GetTrickyString(string.Format("{0}.Tooltip", basicResourceString));
			// name + ".DropDown.UpperTooltip"
			string ddTooltipUpper = RentaZoResourceManager.Instance.GetTrickyString(string.Format("{0}.DropDown.UpperTooltip", basicResourceString));
			// name + ".DropDown.LowerTooltip"
			string ddTooltipBottom = RentaZoResourceManager.Instance.GetTrickyString(string.Format("{0}.DropDown.LowerTooltip", basicResourceString));
			SuperToolTip mainTooltip = new SuperToolTip();
			mainTooltip.AllowHtmlText = DefaultBoolean.True;
			barItem.SuperTip = mainTooltip;
			string mainTooltipTitle = barItem.Caption.Replace(Environment.NewLine, " ");
			// When no caption resource exists, the caption equals the key, and no title is added
			// in that case.
			if (mainTooltipTitle != basicResourceString) {
				mainTooltip.Items.AddTitle(mainTooltipTitle.TrimEnd(' '));
			}
			if (ddTooltipBottom != string.Format("{0}.DropDown.LowerTooltip", basicResourceString) && isSplitButton) {
				barItem.DropDownSuperTip = new SuperToolTip();
				barItem.DropDownSuperTip.AllowHtmlText = DefaultBoolean.True;
				barItem.DropDownSuperTip.Items.AddTitle(mainTooltipTitle);
				barItem.DropDownSuperTip.Items.Add(ddTooltipBottom);
			}
			// For split buttons the upper drop-down tooltip takes the place of the plain tooltip.
			// The two are never both added.
			if (ddTooltipUpper != string.Format("{0}.DropDown.UpperTooltip", basicResourceString) && isSplitButton) {
				barItem.SuperTip.Items.Add(ddTooltipUpper);
			} else if (tooltipText != string.Format("{0}.Tooltip", basicResourceString)) {
				barItem.SuperTip.Items.Add(tooltipText);
			}
			// setShortcutKeyText rebuilds the tooltip, so it must run after the text items above
			// have been added.
			ShortcutKey shortcut = CommandManager.Instance.CommandShortcutManager.GetShortcutForCommand(commandId);
			setShortcutKeyText(barItem, shortcut.ToString());
		}

		private void setShortcutKeyText(BarItem barItem, string shortcutKeyText) {
			string caption = barItem.Caption;
			// Anything from the first "(" onward is dropped so that a shortcut suffix is not
			// doubled. For example "Save (Ctrl+S)" becomes "Save" before the new suffix is added.
			int parIx = caption.IndexOf('(');
			if (parIx != -1) {
				caption = caption.Substring(0, parIx);
			}
			caption = caption.Replace(Environment.NewLine, " ");
			string newText;
			if (string.IsNullOrEmpty(shortcutKeyText)) {
				newText = caption.TrimEnd(' ');
			} else {
				newText = caption.TrimEnd(' ') + " (" + shortcutKeyText + ")";
			}
			string oldTooltipText = string.Empty;
			if (barItem.SuperTip == null) {
				barItem.SuperTip = new SuperToolTip();
			}
			barItem.SuperTip.AllowHtmlText = DefaultBoolean.True;
			// Only the last non-title item survives the rebuild. Earlier body lines are lost when
			// Items is cleared.
			foreach (ToolTipItem item in barItem.SuperTip.Items) {
				if (!(item is ToolTipTitleItem)) {
					oldTooltipText = item.Text;
				}
			}
			barItem.SuperTip.Items.Clear();
			if (!string.IsNullOrEmpty(newText)) {
				barItem.SuperTip.Items.AddTitle(newText);
			}
			if (!string.IsNullOrEmpty(oldTooltipText)) {
				barItem.SuperTip.Items.Add(oldTooltipText);
			}
			// An empty shortcut text clears the displayed shortcut.
			barItem.ShortcutKeyDisplayString = shortcutKeyText;
		}

		private void initButtonIcon(BarItem barItem, string commandId, string resourcePostFix) {
			// A missing icon must not stop the ribbon from being built, so lookup errors are
			// swallowed and the item keeps its current glyphs.
			try {
				Image largeImage = ImageProvider.GetImage(commandId, false, resourcePostFix);
				Image smallImage = ImageProvider.GetImage(commandId, true, resourcePostFix);
				if (largeImage != null) {
					barItem.LargeGlyph = largeImage;
				}
				if (smallImage != null) {
					barItem.Glyph = smallImage;
				}
			} catch { // icon not found
			}
		}

		/// <summary>
		/// The ribbon-type-specific key is tried first, then the common key. If neither exists, the
		/// caption is empty rather than the raw key.
		/// </summary>
		private string getPageCaption(string name) {
			string resourceString = string.Format("RibbonPage.{0}.{1}", ribbon.GetType().Name, name);
			string pageCaption = RentaZoResourceManager.Instance.GetTrickyString(resourceString);
			if (pageCaption != resourceString) {
				return pageCaption;
			}
			resourceString = string.Format("RibbonPage.Common.{0}", name);
			pageCaption = RentaZoResourceManager.Instance.GetTrickyString(resourceString);
			if (pageCaption != resourceString) {
				return pageCaption;
			}
			return string.Empty;
		}

		private string getPageGroupCaption(string name) {
			string resourceString = string.Format("RibbonPageGroup.{0}.{1}", ribbon.GetType().Name, name);
			string pageGroupCaption = RentaZoResourceManager.Instance.GetTrickyString(resourceString);
			if (pageGroupCaption != resourceString) {
				return pageGroupCaption;
			}
			resourceString = string.Format("RibbonPageGroup.Common.{0}", name);
			pageGroupCaption = RentaZoResourceManager.Instance.GetTrickyString(resourceString);
			if (pageGroupCaption != resourceString) {
				return pageGroupCaption;
			}
			return string.Empty;
		}

		private string getPageCategoryCaption(string name) {
			// Unlike page and group captions, this has no fallback, so a missing entry leaves the
			// raw resource key as the caption.
			return RentaZoResourceManager.Instance.GetTrickyString(string.Format("RibbonPageCategory.{0}", name));
		}

		private void setGalleryAppearance(AppearanceObject obj, bool useDefaultColor = true) {
			obj.Options.UseTextOptions = true;
			obj.TextOptions.HAlignment = HorzAlignment.Near;
			obj.TextOptions.Trimming = Trimming.EllipsisWord;
			if (!useDefaultColor) {
				obj.ForeColor = Color.Black;
				obj.Options.UseForeColor = true;
			}
		}
	}
}
