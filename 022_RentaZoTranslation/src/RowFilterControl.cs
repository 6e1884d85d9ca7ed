using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils.Delegates;
using RentaZo.Common;

namespace RentaZo.Translation
{
	/// <summary>
	/// Edits a row filter (RowFilterOptions): a check box for each of its yes/no conditions, the match rate
	/// range, the lock condition and the comment text. Settings the control does not show (user lists,
	/// dates, inline tag lists) are kept as they were given. Written from its callers (the dynamic filter
	/// dialog, the pre-translate-until-go-to-next settings, the project's filter view dialog).
	/// </summary>
	public class RowFilterControl : UserControl
	{
		private static readonly PropertyInfo[] flagProperties = typeof(RowFilterOptions).GetProperties()
			.Where(p => p.PropertyType == typeof(bool) && p.CanWrite && p.Name != nameof(RowFilterOptions.HasMatchrate)).ToArray();

		private readonly FlowLayoutPanel flags;
		private readonly CheckBox cbMatchrate;
		private readonly NumericUpDown numLower;
		private readonly NumericUpDown numUpper;
		private readonly ComboBox cbLocked;
		private readonly TextBox tbComment;
		private RowFilterOptions settings = new RowFilterOptions();
		private bool includeTopicsWithComments;
		private bool contentValid = true;

		/// <summary>Raised with the new state when the content becomes valid or invalid.</summary>
		public event SimpleDelegateBoolParam OnContentValidated;

		/// <param name="showUserNameFilters">The filters by editing user are offered (a user name provider is given).</param>
		public RowFilterControl(bool showUserNameFilters)
		{
			var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 3 };
			layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			flags = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true };
			foreach (PropertyInfo p in flagProperties)
			{
				if (!showUserNameFilters && (p.Name == nameof(RowFilterOptions.HasLastModifyingUserName) || p.Name == nameof(RowFilterOptions.HasModifyingTranslator)))
					continue;
				var cb = new CheckBox { Name = p.Name, Text = text(p.Name), AutoSize = true, Tag = p };
				flags.Controls.Add(cb);
			}
			layout.Controls.Add(flags, 0, 0);
			layout.SetColumnSpan(flags, 4);

			cbMatchrate = new CheckBox { Name = "cbMatchrate", Text = text(nameof(RowFilterOptions.HasMatchrate)), AutoSize = true };
			numLower = new NumericUpDown { Maximum = 102, Width = 60 };
			numUpper = new NumericUpDown { Maximum = 102, Width = 60, Value = 102 };
			cbMatchrate.CheckedChanged += (s, e) => { numLower.Enabled = numUpper.Enabled = cbMatchrate.Checked; validate(); };
			numLower.ValueChanged += (s, e) => validate();
			numUpper.ValueChanged += (s, e) => validate();
			cbLocked = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
			cbLocked.Items.AddRange(Enum.GetNames(typeof(RowFilterOptions.LockedMatchingOptions)).Select(text).ToArray());
			cbLocked.SelectedIndex = 0;
			layout.Controls.Add(cbMatchrate, 0, 1);
			layout.Controls.Add(numLower, 1, 1);
			layout.Controls.Add(numUpper, 2, 1);
			layout.Controls.Add(cbLocked, 3, 1);

			tbComment = new TextBox { Dock = DockStyle.Fill };
			layout.Controls.Add(new Label { Text = text(nameof(RowFilterOptions.CommentText)), AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
			layout.Controls.Add(tbComment, 1, 2);
			layout.SetColumnSpan(tbComment, 3);
			Controls.Add(layout);
			numLower.Enabled = numUpper.Enabled = false;
		}

		private static string text(string name) => RentaZoResourceManager.Instance.GetString("RowFilterControl." + name) ?? name;

		/// <summary>Where the document's editing user names come from; null offers no user names.</summary>
		public IDocumentEditingUsernamesProvider UserNameProvider { get; set; }

		/// <summary>The "has comment" condition also takes the rows that have a discussion topic.</summary>
		public void SetIncludeTopicsWithComments()
		{
			includeTopicsWithComments = true;
			Control topic = flags.Controls[nameof(RowFilterOptions.HasTopic)];
			if (topic != null)
				topic.Visible = false;
		}

		/// <summary>A copy of the filter as edited; setting it shows the given filter.</summary>
		public RowFilterOptions Settings
		{
			get
			{
				RowFilterOptions result = settingsClone(settings);
				foreach (CheckBox cb in flags.Controls)
					((PropertyInfo)cb.Tag).SetValue(result, cb.Checked);
				if (includeTopicsWithComments)
					result.HasTopic = result.HasComment;
				result.HasMatchrate = cbMatchrate.Checked;
				result.MatchrateLower = (int)numLower.Value;
				result.MatchrateUpper = (int)numUpper.Value;
				result.LockedMatching = (RowFilterOptions.LockedMatchingOptions)cbLocked.SelectedIndex;
				result.CommentText = tbComment.Text.Length == 0 ? null : tbComment.Text;
				return result;
			}
			set
			{
				settings = value ?? new RowFilterOptions();
				foreach (CheckBox cb in flags.Controls)
					cb.Checked = (bool)((PropertyInfo)cb.Tag).GetValue(settings);
				cbMatchrate.Checked = settings.HasMatchrate;
				numLower.Value = Math.Max(numLower.Minimum, Math.Min(numLower.Maximum, settings.MatchrateLower));
				numUpper.Value = Math.Max(numUpper.Minimum, Math.Min(numUpper.Maximum, settings.MatchrateUpper));
				cbLocked.SelectedIndex = (int)settings.LockedMatching;
				tbComment.Text = settings.CommentText ?? string.Empty;
				validate();
			}
		}

		private static RowFilterOptions settingsClone(RowFilterOptions options)
		{
			// A shallow copy: the lists and the time stamp the control does not edit stay shared.
			var copy = new RowFilterOptions();
			foreach (PropertyInfo p in typeof(RowFilterOptions).GetProperties().Where(p => p.CanRead && p.CanWrite))
				p.SetValue(copy, p.GetValue(options));
			return copy;
		}

		/// <summary>The match rate range must not be reversed.</summary>
		private void validate()
		{
			bool valid = !cbMatchrate.Checked || numLower.Value <= numUpper.Value;
			if (valid == contentValid)
				return;
			contentValid = valid;
			OnContentValidated?.Invoke(valid);
		}
	}
}
