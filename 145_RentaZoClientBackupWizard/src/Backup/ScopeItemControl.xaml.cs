/*
 * User control whose state is seven dependency properties (title, placeholder, selected-item
 * count, has-items flag, backup choice, sub-content and customize command), so its XAML and the
 * code using it can bind to them. Its code only registers these properties and loads the XAML.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.ClientBackup.Wizard.Backup;

[NonLocalized]
internal partial class ScopeItemControl : UserControl, System.Windows.Markup.IComponentConnector
{
	/// <summary>
	/// Registered with no metadata, so each property here defaults to its type's default: 0, false,
	/// or null for the nullable and reference types, and no change callback runs.
	/// </summary>
	public static readonly DependencyProperty SelectedItemsCountProperty = DependencyProperty.Register("SelectedItemsCount", typeof(int), typeof(ScopeItemControl));

	public static readonly DependencyProperty HasItemsProperty = DependencyProperty.Register("HasItems", typeof(bool), typeof(ScopeItemControl));

	/// <summary>
	/// Nullable so it can hold a third state besides true and false; its default is null.
	/// </summary>
	public static readonly DependencyProperty BackUpProperty = DependencyProperty.Register("BackUp", typeof(bool?), typeof(ScopeItemControl));

	public static readonly DependencyProperty SubContentProperty = DependencyProperty.Register("SubContent", typeof(ContentControl), typeof(ScopeItemControl));

	public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ScopeItemControl));

	public static readonly DependencyProperty PlaceHolderProperty = DependencyProperty.Register("PlaceHolder", typeof(string), typeof(ScopeItemControl));

	public static readonly DependencyProperty CustomizeCommandProperty = DependencyProperty.Register("CustomizeCommand", typeof(RelayCommand), typeof(ScopeItemControl));

	/// <summary>
	/// The CLR wrappers only call GetValue and SetValue; bindings and styles set the value
	/// directly, so logic added to a setter would be skipped.
	/// </summary>
	public int SelectedItemsCount
	{
		get
		{
			return (int)GetValue(SelectedItemsCountProperty);
		}
		set
		{
			SetValue(SelectedItemsCountProperty, value);
		}
	}

	public bool HasItems
	{
		get
		{
			return (bool)GetValue(HasItemsProperty);
		}
		set
		{
			SetValue(HasItemsProperty, value);
		}
	}

	public bool? BackUp
	{
		get
		{
			return (bool?)GetValue(BackUpProperty);
		}
		set
		{
			SetValue(BackUpProperty, value);
		}
	}

	public ContentControl SubContent
	{
		get
		{
			return (ContentControl)GetValue(SubContentProperty);
		}
		set
		{
			SetValue(SubContentProperty, value);
		}
	}

	public string Title
	{
		get
		{
			return (string)GetValue(TitleProperty);
		}
		set
		{
			SetValue(TitleProperty, value);
		}
	}

	public string PlaceHolder
	{
		get
		{
			return (string)GetValue(PlaceHolderProperty);
		}
		set
		{
			SetValue(PlaceHolderProperty, value);
		}
	}

	public RelayCommand CustomizeCommand
	{
		get
		{
			return (RelayCommand)GetValue(CustomizeCommandProperty);
		}
		set
		{
			SetValue(CustomizeCommandProperty, value);
		}
	}

	public ScopeItemControl()
	{
		InitializeComponent();
	}
}
