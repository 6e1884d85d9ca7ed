/*
 * Wraps either a directory path or a matched file model as a node of the hierarchical list view,
 * supplying its size, matching expression and full-name columns. Directory nodes carry no model
 * and return null, an empty string or zero, while file nodes read from the model passed to the
 * base constructor. Both sort keys place directories ahead of files.
 */
using RentaZo.Controls.WPF;
using System.IO;

namespace RentaZo.Networking.Client.Archiving
{
	public class ExpressionTestResultItemViewModel : HierarchicalListViewItemViewModelBase
	{
		/// <summary>
		/// Only the last path segment is displayed, e.g. "a\b" shows as "b".
		/// </summary>
		public ExpressionTestResultItemViewModel(string directoryName)
			: base(Path.GetFileName(directoryName), NodeTypeEnum.Directory, null, "")
		{
		}

		public ExpressionTestResultItemViewModel(ExpressionTestResultItemModel file)
			: base(Path.GetFileName(file.FileName), NodeTypeEnum.File, file, Path.GetExtension(file.FileName))
		{
		}

		public long? Size
		{
			get
			{
				if (NodeType == NodeTypeEnum.Directory)
				{
					return null;
				}
				else
				{
					var testResult = this.model as ExpressionTestResultItemModel;
					return testResult.Size;
				}
			}
		}


		public string MatchingExpression
		{
			get
			{
				if (NodeType == NodeTypeEnum.Directory)
				{
					return "";
				}
				else
				{
					var testResult = this.model as ExpressionTestResultItemModel;
					return testResult.MatchingSearchExpression;
				}
			}
		}

		public string FullName
		{
			get
			{
				if (NodeType == NodeTypeEnum.Directory)
				{
					return "";
				}
				else
				{
					var testResult = this.model as ExpressionTestResultItemModel;
					return testResult.FileName;
				}
			}
		}

		public override int MasterLevelSortKey
		{
			get
			{
				return (NodeType == NodeTypeEnum.Directory) ? 0 : 1;
			}
		}

		public override string SortableName
		{
			get
			{
				// The leading "0" or "1" makes plain string ordering group directories before
				// files, e.g. "0docs" sorts ahead of "1a.txt".
				return $"{((NodeType == NodeTypeEnum.Directory) ? 0 : 1)}{(ShowFullPath ? this.QualifiedName : this.Name)}";
			}
		}

		/// <summary>
		/// Directories give 0 instead of null so that size sorting always compares plain numbers.
		/// </summary>
		public long SortableSize
		{
			get
			{
				if (NodeType == NodeTypeEnum.Directory)
				{
					return 0;
				}
				else
				{
					var testResult = this.model as ExpressionTestResultItemModel;
					return testResult.Size;
				}
			}
		}
	}
}
