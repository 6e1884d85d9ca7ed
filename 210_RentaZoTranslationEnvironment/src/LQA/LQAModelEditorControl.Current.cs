/*
 * Edits a quality-assessment model that is owned by a container control and stored in its
 * BackgroundModel. Two checkboxes pick one of four modes, and each mode has its own binding list
 * of grid rows; switching modes converts the rows from the old list into the new one. SetModel
 * must run before anything else, because almost every handler reads containerControl and
 * displayInfo. Most edits end by building a fresh model with a new Guid and storing it back in the
 * container. Row validation rebuilds that model from the active list and reports the result
 * through ConsistencyProblem, combined with validity flags that sibling controls push in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils.GUI.CommonControls;
using Bridarix.Utils.Data;
using Bridarix.Utils.Delegates;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.Common.Data;
using LinkLabelEx = RentaZo.Utils.Gui.CommonControls.LinkLabelEx;

namespace RentaZo.TranslationEnvironment.LQA
{
	public class LQAModelEditorControl : UserControl
	{
		/// <summary>
		/// Rows shown in NoPenaltyPointsNoSeverityLevels mode. Only the list for the current mode
		/// is bound to the grid. The other lists keep their rows so convertAccordingToTheNewMode
		/// can copy them across when the mode changes.
		/// </summary>
		private SortableBindingList<LQAModelCategorysubCategoryDisplayInfo> catSubcatNoPPNoSLData = new SortableBindingList<LQAModelCategorysubCategoryDisplayInfo>();

		/// <summary>
		/// Rows shown in OnlyPenaltyPoints mode; each row carries one penalty value, held as a
		/// string and parsed with int.Parse or TryParse wherever it is read.
		/// </summary>
		private SortableBindingList<LQAModelCategorysubCategoryPenaltyPointsDisplayInfo> catSubcatPPOnlyData = new SortableBindingList<LQAModelCategorysubCategoryPenaltyPointsDisplayInfo>();

		/// <summary>
		/// Rows shown in OnlySeverityLevels mode; each row holds one bool per severity name, and
		/// the position in that list is the severity index.
		/// </summary>
		private SortableBindingList<LQAModelCategorySubCategorySeverityLevelsDisplayInfo> catSubcatSLOnlyData = new SortableBindingList<LQAModelCategorySubCategorySeverityLevelsDisplayInfo>();

		/// <summary>
		/// Rows shown in PenaltyPointsAndSeverityLevels mode; each row holds one
		/// SeverityWithPenalty per severity name, with -1 as the penalty for an unused level.
		/// </summary>
		private SortableBindingList<LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo> catSubcSLPPData = new SortableBindingList<LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo>();

		/// <summary>
		/// Choice list shared by every penalty combo column. SetModel seeds it with a hidden -1
		/// entry, 0, 1, 5, 10 and every penalty already in the model. CellValidating and the mode
		/// conversion add any new number the user enters, so the typed value is among the column's
		/// choices.
		/// </summary>
		private List<PenPointSevLevelDisplayInfo> bindingSourceForSevPens = new List<PenPointSevLevelDisplayInfo>();

		/// <summary>
		/// Current mode, recomputed from the two checkboxes by determineLQAMode; setEnabledControls
		/// compares the old and new values to decide whether rows need converting.
		/// </summary>
		private LQAMode mode;

		private DataGridViewRow actualRow;

		/// <summary>
		/// Tooltip text placed on rows that fail validation for a reason other than subcategory
		/// inconsistency.
		/// </summary>
		private string generalErrorDescriptor = RentaZoResourceManager.Instance.GetString("LQAModelEditor.GeneralError");

		/// <summary>
		/// Tooltip text placed on rows whose category appears both with and without a subcategory.
		/// </summary>
		private string inconsistentUseOfSubcategoriesErrorDescriptor = RentaZoResourceManager.Instance.GetString("LQAModelEditor.InconsistencyError");

		/// <summary>
		/// Control that owns BackgroundModel. This editor reads that model and repeatedly replaces
		/// it with rebuilt copies, so other controls always see the latest object through the
		/// container.
		/// </summary>
		private LQAResourceEditorControl containerControl;

		/// <summary>
		/// Flattened view of the model that most methods read and edit. It is replaced wholesale
		/// after validation, so code must not hold on to an old instance across a validateContent
		/// call.
		/// </summary>
		private LQADisplayInfo displayInfo;

		/// <summary>
		/// True only inside SetModel, so the mode checkbox handlers ignore the CheckedChanged
		/// events raised while the checkboxes are being loaded.
		/// </summary>
		private bool initMode;

		/// <summary>
		/// Severity names saved when leaving a severity mode (savePreviousSevLevels) and restored
		/// when entering one again from a mode without severities, so the names survive a round
		/// trip.
		/// </summary>
		private List<string> previousSeverityLevels = new List<string>();

		/// <summary>
		/// Model built by the last validateContent run; it becomes the container's model at the end
		/// of that run.
		/// </summary>
		private RentaZo.CoreStructures.LQAModel newModel;

		/// <summary>
		/// Arguments of the last validated row. Unchecking the severity checkbox uses them to rerun
		/// validation, but only if the row and column indices still fall inside the grid.
		/// </summary>
		private DataGridViewCellEventArgs lastValidatedCell;

		/// <summary>
		/// Validity reported by the pass/fail control; it is ANDed into every
		/// ConsistencyProblem(true) that this control raises after validation.
		/// </summary>
		private bool areEntriesValidOnPFCtrl = true;

		/// <summary>
		/// Validity reported by the mapping control; combined the same way as the pass/fail flag.
		/// </summary>
		private bool areEntriesValidOnMappingCtrl = true;

		/// <summary>
		/// Result of the last validateContent run for this grid alone, exposed through
		/// AllEntriesAreValidOnCtrl.
		/// </summary>
		private bool allValuesAreValidOnThisCtrl = true;

		private IContainer components;

		private LinkLabelEx linkLblRemoveCat;

		private DataGridView dgvCategories;

		private LinkLabelEx linkLblAddNewCat;

		private CheckBox cBoxUSeSeverityLevels;

		private CheckBox cBoxRequireCommentingOnErrors;

		private CheckBox cBoxUsePenaltyPoints;

		private GroupBox grBoxSettings;

		private Button btnMoveUp;

		private Button btnMoveDown;

		private ListBox lstBoxSeverities;

		private TextBox txtBNewSeverity;

		private Button btnAddSeverity;

		private Button btnRemove;

		private Label lblEnterSeverities;

		private GroupBox grBoxErrorSeverity;

		private Button btnUpdateSeverity;

		private TextBox txtBComment;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LQAMode ActualMode => mode;

		/// <summary>
		/// Builds a model snapshot from displayInfo instead of from the grid lists, so it reflects
		/// the last sync or validation, not edits that have not been validated yet.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RentaZo.CoreStructures.LQAModel ModifiedModel
		{
			get
			{
				// Each read uses Guid.NewGuid(), so two reads give models with different ids even
				// when their contents match.
				RentaZo.CoreStructures.LQAModel lQAModel = new RentaZo.CoreStructures.LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(), displayInfo.SeverityLevelsUsed, displayInfo.UsePenaltyPoints, displayInfo.SeverityLevelNames, displayInfo.RequiresReviewerCommenting);
				// A category with subcategories contributes one key per subcategory; a category
				// with none uses the key made of the category name and the separator alone, with
				// an empty subcategory.
				foreach (KeyValuePair<string, List<string>> categorySubcategory in displayInfo.CategorySubcategories)
				{
					if (categorySubcategory.Value.Count > 0)
					{
						foreach (string item3 in categorySubcategory.Value)
						{
							// Keys into CatSubcatInformation are category + separator character +
							// subcategory. Pairs with no stored information are skipped instead of
							// causing an error.
							if (displayInfo.CatSubcatInformation.ContainsKey(categorySubcategory.Key + "￼" + item3))
							{
								foreach (SeverityWithPenalty item4 in displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼" + item3].SeveritiesAndPenalties)
								{
									// One model entry per severity/penalty pair. For example, a
									// key holding (0,5) and (1,10) yields two entries with the
									// same category, subcategory and comment.
									lQAModel.AddModelEnrty(categorySubcategory.Key, item3, displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼" + item3].ErrorCategoryComment, item4.SeverityIdx, item4.PenaltyPoint);
								}
							}
						}
					}
					else if (displayInfo.CatSubcatInformation.ContainsKey(categorySubcategory.Key + "￼"))
					{
						foreach (SeverityWithPenalty item5 in displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼"].SeveritiesAndPenalties)
						{
							lQAModel.AddModelEnrty(categorySubcategory.Key, "", displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼"].ErrorCategoryComment, item5.SeverityIdx, item5.PenaltyPoint);
						}
					}
				}
				// Mapping and pass/fail criterion are not held in displayInfo, so they come from
				// the container's current model.
				lQAModel.QAtoLQAMapping = containerControl.BackgroundModel.QAtoLQAMapping;
				lQAModel.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
				return lQAModel;
			}
		}

		/// <summary>
		/// Setting this changes the checkbox and, outside SetModel, fires its CheckedChanged
		/// handler, which switches the mode and converts the rows.
		/// </summary>
		public bool UsePenaltyPoints
		{
			get
			{
				return cBoxUsePenaltyPoints.Checked;
			}
			set
			{
				cBoxUsePenaltyPoints.Checked = value;
			}
		}

		/// <summary>
		/// Like UsePenaltyPoints, assigning this runs the severity checkbox's CheckedChanged logic,
		/// including mode conversion and consistency reporting.
		/// </summary>
		public bool UseSeverityLevels
		{
			get
			{
				return cBoxUSeSeverityLevels.Checked;
			}
			set
			{
				cBoxUSeSeverityLevels.Checked = value;
			}
		}

		/// <summary>
		/// Raised with the overall validity: false as soon as an error is found, and otherwise this
		/// grid's result ANDed with the two sibling flags.
		/// </summary>
		public event SimpleDelegateBoolParam ConsistencyProblem;

		/// <summary>
		/// Raised after the remove link has deleted rows, whatever the mode.
		/// </summary>
		public event SimpleDelegate ModelEntryDeleted;

		/// <summary>
		/// Write-only; the pass/fail editor pushes its state in here, and it only takes effect the
		/// next time this control raises ConsistencyProblem.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool AreEntriesValidOnPFCtrl
		{
			set
			{
				areEntriesValidOnPFCtrl = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AreEntriesValidOnMappingCtrl
		{
			set
			{
				areEntriesValidOnMappingCtrl = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllEntriesAreValidOnCtrl => allValuesAreValidOnThisCtrl;

		public LQAModelEditorControl()
		{
			// The controls must exist before localization can set their texts, hence this order.
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Loads the container's model. Order matters: initMode silences the mode checkbox handlers
		/// while the checkboxes are set, displayInfo must exist before determineLQAMode reads it,
		/// and createInitialData fills the current mode's list before setEnabledControls binds it.
		/// Because the mode was just computed, setEnabledControls finds it unchanged and does no
		/// conversion.
		/// </summary>
		public void SetModel(LQAResourceEditorControl container)
		{
			// Enabling the list box first triggers lstBoxSeverities_EnabledChanged, which rebinds
			// the names once displayInfo exists.
			lstBoxSeverities.Enabled = true;
			initMode = true;
			containerControl = container;
			displayInfo = new LQADisplayInfo(containerControl.BackgroundModel);
			cBoxUsePenaltyPoints.Checked = displayInfo.UsePenaltyPoints;
			cBoxUSeSeverityLevels.Checked = displayInfo.SeverityLevelsUsed;
			// The commenting checkbox handler has no initMode guard, so if this changes the value
			// it rebuilds the container model at this point; containerControl and displayInfo are
			// already set for it.
			cBoxRequireCommentingOnErrors.Checked = displayInfo.RequiresReviewerCommenting;
			lstBoxSeverities.DataSource = displayInfo.SeverityLevelNames;
			determineLQAMode();
			createInitialData();
			setEnabledControls();
			initMode = false;
			bindingSourceForSevPens.Clear();
			// Default penalty choices. For example, a model using 3 and 5 gives 0,1,5,10,3,5,
			// which Distinct reduces to 0,1,5,10,3 before the entries are added and sorted with
			// the display type's own comparison.
			List<int> list = new List<int>();
			list.Add(0);
			list.Add(1);
			list.Add(5);
			list.Add(10);
			createPenPointsFromModel(list);
			// The hidden -1 entry is the unused-level value, and it sits in the choice list
			// without being shown. The combo columns built earlier in createInitialData hold this
			// same list object.
			bindingSourceForSevPens.Add(new PenPointSevLevelDisplayInfo(visible: false, -1));
			foreach (int item in list.Distinct().ToList())
			{
				bindingSourceForSevPens.Add(new PenPointSevLevelDisplayInfo(visible: true, item));
			}
			bindingSourceForSevPens.Sort();
		}

		/// <summary>
		/// Adds every penalty used by real severity levels in the container's model to allPoints.
		/// One StringBuilder is reused per category: each subcategory name is appended for its
		/// lookup and then cut off again. For example, category "Style" with subcategory "Tone"
		/// gives the key "Style"+separator+"Tone", and removing four characters brings the builder
		/// back to "Style"+separator.
		/// </summary>
		private void createPenPointsFromModel(List<int> allPoints)
		{
			foreach (string categoryName in containerControl.BackgroundModel.CategoryNames)
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(categoryName + "￼");
				if (containerControl.BackgroundModel.CategorySubcategories[categoryName].Count == 0)
				{
					// A category without subcategories is looked up under the category name
					// followed by the separator alone.
					fillAllPointsList(allPoints, stringBuilder.ToString());
					continue;
				}
				foreach (string item in containerControl.BackgroundModel.CategorySubcategories[categoryName])
				{
					stringBuilder.Append(item);
					fillAllPointsList(allPoints, stringBuilder.ToString());
					stringBuilder.Remove(stringBuilder.Length - item.Length, item.Length);
				}
			}
		}

		/// <summary>
		/// Pairs with SeverityIdx -1 do not stand for a real level, so their penalties are left out
		/// of the choice list.
		/// </summary>
		private void fillAllPointsList(List<int> allPoints, string s)
		{
			foreach (SeverityWithPenalty item in containerControl.BackgroundModel.CatSubcatInformation[s].SeveritiesAndPenalties)
			{
				if (item.SeverityIdx != -1)
				{
					allPoints.Add(item.PenaltyPoint);
				}
			}
		}

		/// <summary>
		/// Copies the names element by element, so later edits to displayInfo.SeverityLevelNames do
		/// not change the snapshot.
		/// </summary>
		private void savePreviousSevLevels()
		{
			previousSeverityLevels.Clear();
			foreach (string severityLevelName in displayInfo.SeverityLevelNames)
			{
				previousSeverityLevels.Add(severityLevelName);
			}
		}

		/// <summary>
		/// Assigns a new list built from the snapshot, so edits after restoring do not write back
		/// into previousSeverityLevels and a second restore still gives the saved names.
		/// </summary>
		private void restorePreviousSevLeves()
		{
			List<string> copyFromSeverityLevels = new List<string>(previousSeverityLevels);
			displayInfo.SeverityLevelNames = copyFromSeverityLevels;
		}

		/// <summary>
		/// Brings the grid in line with the checkboxes: it records the old mode, recomputes the
		/// mode, converts rows when the mode changed, sets which severity controls are enabled, and
		/// binds the list for the new mode. Each mode uses AutoGenerateColumns from its row type,
		/// except PenaltyPointsAndSeverityLevels, whose columns are built by hand to get
		/// per-severity combo boxes.
		/// </summary>
		private void setEnabledControls()
		{
			LQAMode lQAMode = mode;
			dgvCategories.Columns.Clear();
			determineLQAMode();
			if (mode != lQAMode)
			{
				// Must run before the binding below, because it refills the target list that gets
				// bound.
				convertAccordingToTheNewMode(lQAMode, mode);
			}
			if (cBoxUSeSeverityLevels.Checked)
			{
				setSeverityLevelControlsAcces(checkedP: true);
			}
			else
			{
				setSeverityLevelControlsAcces(checkedP: false);
			}
			if (mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
			{
				dgvCategories.AutoGenerateColumns = true;
				BindingSource dataSource = new BindingSource
				{
					AllowNew = true,
					DataSource = catSubcatNoPPNoSLData
				};
				dgvCategories.DataSource = dataSource;
			}
			else if (mode == LQAMode.OnlyPenaltyPoints)
			{
				dgvCategories.AutoGenerateColumns = true;
				BindingSource dataSource2 = new BindingSource
				{
					AllowNew = true,
					DataSource = catSubcatPPOnlyData
				};
				dgvCategories.DataSource = dataSource2;
			}
			else if (mode == LQAMode.OnlySeverityLevels)
			{
				// A null displayInfo leaves the grid with no columns and no data source in this
				// mode.
				if (displayInfo == null)
				{
					return;
				}
				dgvCategories.AutoGenerateColumns = true;
				BindingSource dataSource3 = new BindingSource
				{
					AllowNew = true,
					DataSource = catSubcatSLOnlyData
				};
				dgvCategories.DataSource = dataSource3;
			}
			else if (mode == LQAMode.PenaltyPointsAndSeverityLevels)
			{
				dgvCategories.AutoGenerateColumns = false;
				// Hand-made columns are needed because AutoGenerateColumns is off; they must exist
				// before the data source is set so their DataPropertyName bindings take effect.
				createDGVForSevLevPenpoints(displayInfo.SeverityLevelNames);
				BindingSource dataSource4 = new BindingSource
				{
					AllowNew = true,
					DataSource = catSubcSLPPData
				};
				dgvCategories.DataSource = dataSource4;
			}
		}

		/// <summary>
		/// Each name goes through updateSeverityNameList, so a name already present brings up the
		/// duplicate warning instead of being added twice.
		/// </summary>
		private void addPreviousSeverities(List<string> previousSevLevels)
		{
			foreach (string previousSevLevel in previousSevLevels)
			{
				updateSeverityNameList(previousSevLevel);
			}
		}

		/// <summary>
		/// Moves rows from the old mode's list into the new one's. Eight transitions are handled,
		/// each flipping exactly one of the two flags. A pair that flips both, such as no penalties
		/// and no severities straight to both, reaches the exception, so the checkboxes must change
		/// one at a time.
		/// </summary>
		private void convertAccordingToTheNewMode(LQAMode previousMode, LQAMode currentMode)
		{
			if (previousMode == LQAMode.NoPenaltyPointsNoSeverityLevels && currentMode == LQAMode.OnlyPenaltyPoints)
			{
				dgvCategories.AutoGenerateColumns = true;
				catSubcatPPOnlyData.Clear();
				foreach (LQAModelCategorysubCategoryDisplayInfo item in catSubcatNoPPNoSLData)
				{
					// Penalty points did not exist in the old mode, so every converted row starts
					// at 0.
					LQAModelCategorysubCategoryPenaltyPointsDisplayInfo item2 = new LQAModelCategorysubCategoryPenaltyPointsDisplayInfo(item.Category, item.Subcategory, 0, item.Comment);
					catSubcatPPOnlyData.Add(item2);
				}
			}
			else if (previousMode == LQAMode.NoPenaltyPointsNoSeverityLevels && currentMode == LQAMode.OnlySeverityLevels)
			{
				dgvCategories.AutoGenerateColumns = true;
				catSubcatSLOnlyData.Clear();
				// The severity names saved when the mode was last left come back, and every row
				// marks each restored level as used.
				restorePreviousSevLeves();
				foreach (LQAModelCategorysubCategoryDisplayInfo item3 in catSubcatNoPPNoSLData)
				{
					List<bool> list = new List<bool>();
					foreach (string severityLevelName in displayInfo.SeverityLevelNames)
					{
						list.Add(item: true);
					}
					LQAModelCategorySubCategorySeverityLevelsDisplayInfo lQAModelCategorySubCategorySeverityLevelsDisplayInfo = new LQAModelCategorySubCategorySeverityLevelsDisplayInfo(item3.Category, item3.Subcategory, list, item3.Comment);
					catSubcatSLOnlyData.Add(lQAModelCategorySubCategorySeverityLevelsDisplayInfo);
				}
			}
			else if (previousMode == LQAMode.OnlyPenaltyPoints && currentMode == LQAMode.NoPenaltyPointsNoSeverityLevels)
			{
				dgvCategories.AutoGenerateColumns = true;
				catSubcatNoPPNoSLData.Clear();
				foreach (LQAModelCategorysubCategoryPenaltyPointsDisplayInfo item4 in catSubcatPPOnlyData)
				{
					LQAModelCategorysubCategoryDisplayInfo item5 = new LQAModelCategorysubCategoryDisplayInfo(item4.Category, item4.Subcategory, item4.Comment);
					catSubcatNoPPNoSLData.Add(item5);
				}
			}
			else if (previousMode == LQAMode.OnlyPenaltyPoints && currentMode == LQAMode.PenaltyPointsAndSeverityLevels)
			{
				dgvCategories.AutoGenerateColumns = false;
				catSubcSLPPData.Clear();
				// Names saved when leaving severity mode come back before the columns are built,
				// so there is one combo column per restored name.
				restorePreviousSevLeves();
				createDGVForSevLevPenpoints(displayInfo.SeverityLevelNames);
				// Each row's single penalty is copied to every severity. For example, penalty "3"
				// with three names gives (0,3), (1,3), (2,3). A row whose text does not parse gets
				// -1 for every level, meaning unused.
				for (int k = 0; k < catSubcatPPOnlyData.Count; k++)
				{
					List<SeverityWithPenalty> list2 = new List<SeverityWithPenalty>();
					for (int j = 0; j < displayInfo.SeverityLevelNames.Count; j++)
					{
						int penPoint = 1;
						bool num = int.TryParse(catSubcatPPOnlyData[k].PenaltyPoints, out penPoint);
						if (num)
						{
							// A parsed penalty missing from the choice list is added so the combo
							// cells can show it. The list is then re-sorted and re-attached to the
							// column at 2+j, the first two columns being category and subcategory.
							PenPointSevLevelDisplayInfo item6 = bindingSourceForSevPens.Find((PenPointSevLevelDisplayInfo u) => u.Point == penPoint.ToString(CultureInfo.InvariantCulture));
							if (item6 == null)
							{
								bindingSourceForSevPens.Add(new PenPointSevLevelDisplayInfo(visible: true, penPoint));
							}
							bindingSourceForSevPens.Sort();
							DataGridViewColumn dataGridViewColumn = dgvCategories.Columns[2 + j];
							if (dataGridViewColumn is DataGridViewComboBoxColumn)
							{
								(dataGridViewColumn as DataGridViewComboBoxColumn).DataSource = bindingSourceForSevPens;
							}
						}
						if (num)
						{
							SeverityWithPenalty item7 = null;
							item7 = new SeverityWithPenalty(j, penPoint);
							list2.Add(item7);
							continue;
						}
						SeverityWithPenalty item8 = new SeverityWithPenalty(j, -1);
						list2.Add(item8);
					}
					LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo item9 = new LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo(catSubcatPPOnlyData[k].Category, catSubcatPPOnlyData[k].Subcategory, list2, displayInfo.SeverityLevelNames, catSubcatPPOnlyData[k].Comment);
					catSubcSLPPData.Add(item9);
				}
			}
			else if (previousMode == LQAMode.OnlySeverityLevels && currentMode == LQAMode.NoPenaltyPointsNoSeverityLevels)
			{
				dgvCategories.AutoGenerateColumns = true;
				catSubcatNoPPNoSLData.Clear();
				savePreviousSevLevels();
				foreach (LQAModelCategorySubCategorySeverityLevelsDisplayInfo item10 in catSubcatSLOnlyData)
				{
					LQAModelCategorysubCategoryDisplayInfo item11 = new LQAModelCategorysubCategoryDisplayInfo(item10.Category, item10.Subcategory, item10.Comment);
					catSubcatNoPPNoSLData.Add(item11);
				}
			}
			else if (previousMode == LQAMode.OnlySeverityLevels && currentMode == LQAMode.PenaltyPointsAndSeverityLevels)
			{
				// No name restore here, because the names from OnlySeverityLevels mode are still
				// present in displayInfo.
				dgvCategories.AutoGenerateColumns = false;
				catSubcSLPPData.Clear();
				createDGVForSevLevPenpoints(displayInfo.SeverityLevelNames);
				for (int m = 0; m < catSubcatSLOnlyData.Count; m++)
				{
					List<SeverityWithPenalty> list3 = new List<SeverityWithPenalty>();
					for (int l = 0; l < displayInfo.SeverityLevelNames.Count; l++)
					{
						if (catSubcatSLOnlyData[m].UsedSeverityLevels[l])
						{
							if (bindingSourceForSevPens.Find((PenPointSevLevelDisplayInfo u) => u.Point == "0") == null)
							{
								bindingSourceForSevPens.Add(new PenPointSevLevelDisplayInfo(visible: true, 1));
								bindingSourceForSevPens.Sort();
							}
							DataGridViewColumn dataGridViewColumn2 = dgvCategories.Columns[2 + l];
							if (dataGridViewColumn2 is DataGridViewComboBoxColumn)
							{
								(dataGridViewColumn2 as DataGridViewComboBoxColumn).DataSource = bindingSourceForSevPens;
							}
						}
						// Used levels start with penalty 0 and unused ones with -1. For example,
						// flags [true,false] become (0,0), (1,-1).
						if (catSubcatSLOnlyData[m].UsedSeverityLevels[l])
						{
							SeverityWithPenalty item12 = null;
							item12 = new SeverityWithPenalty(l, 0);
							list3.Add(item12);
						}
						else
						{
							SeverityWithPenalty item13 = new SeverityWithPenalty(l, -1);
							list3.Add(item13);
						}
					}
					LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo item14 = new LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo(catSubcatSLOnlyData[m].Category, catSubcatSLOnlyData[m].Subcategory, list3, displayInfo.SeverityLevelNames, catSubcatSLOnlyData[m].Comment);
					catSubcSLPPData.Add(item14);
				}
			}
			else if (previousMode == LQAMode.PenaltyPointsAndSeverityLevels && currentMode == LQAMode.OnlyPenaltyPoints)
			{
				dgvCategories.AutoGenerateColumns = true;
				catSubcatPPOnlyData.Clear();
				// Names are saved so they can be restored if severity levels are switched back on.
				savePreviousSevLevels();
				foreach (LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo item15 in catSubcSLPPData)
				{
					int penPoint2 = 0;
					// Only the first pair's penalty survives, and a negative value becomes -1. For
					// example, (0,5),(1,10) gives 5. A row with no pairs gets 0.
					if (item15.SeveritiesAndPenalites.Count > 0)
					{
						penPoint2 = ((item15.SeveritiesAndPenalites[0].PenaltyPoint < 0) ? (-1) : item15.SeveritiesAndPenalites[0].PenaltyPoint);
					}
					LQAModelCategorysubCategoryPenaltyPointsDisplayInfo item16 = new LQAModelCategorysubCategoryPenaltyPointsDisplayInfo(item15.Category, item15.Subcategory, penPoint2, item15.Comment);
					catSubcatPPOnlyData.Add(item16);
				}
			}
			else if (previousMode == LQAMode.PenaltyPointsAndSeverityLevels && currentMode == LQAMode.OnlySeverityLevels)
			{
				dgvCategories.AutoGenerateColumns = true;
				catSubcatSLOnlyData.Clear();
				// A level counts as used when its penalty is not -1. For example, (0,5),(1,-1)
				// becomes [true,false].
				foreach (LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo item17 in catSubcSLPPData)
				{
					List<bool> list4 = new List<bool>();
					foreach (SeverityWithPenalty item18 in item17.SeveritiesAndPenalites)
					{
						list4.Add(item18.PenaltyPoint != -1);
					}
					LQAModelCategorySubCategorySeverityLevelsDisplayInfo item19 = new LQAModelCategorySubCategorySeverityLevelsDisplayInfo(item17.Category, item17.Subcategory, list4, item17.Comment);
					catSubcatSLOnlyData.Add(item19);
				}
			}
			else
			{
				throw new ApplicationException("Impossible combinations");
			}
		}

		/// <summary>
		/// Fills the current mode's list from displayInfo, choosing the builder by mode; a mode
		/// outside the four known values does nothing.
		/// </summary>
		private void createInitialData()
		{
			if (mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
			{
				dgvCategories.AutoGenerateColumns = true;
				createInitialDataNoPenPointsNoSevLevels();
			}
			else if (mode == LQAMode.OnlyPenaltyPoints)
			{
				dgvCategories.AutoGenerateColumns = true;
				createInitialDataPenaltyPointsOnly();
			}
			else if (mode == LQAMode.OnlySeverityLevels)
			{
				dgvCategories.AutoGenerateColumns = true;
				createInitialDataSeverityLevelsOnly();
			}
			else
			{
				if (mode != LQAMode.PenaltyPointsAndSeverityLevels)
				{
					return;
				}
				dgvCategories.AutoGenerateColumns = false;
				createInitialDataPenPointsSevLevels();
			}
		}

		/// <summary>
		/// Builds rows only when the list is empty. Each subcategory gives one row, and a category
		/// without subcategories gives one row with an empty subcategory. When rows already exist
		/// nothing is rebuilt; the container's model is instead replaced by a copy with the same
		/// settings and no entries.
		/// </summary>
		private void createInitialDataNoPenPointsNoSevLevels()
		{
			if (catSubcatNoPPNoSLData.Count == 0)
			{
				catSubcatNoPPNoSLData.Clear();
				foreach (KeyValuePair<string, List<string>> categorySubcategory in displayInfo.CategorySubcategories)
				{
					if (categorySubcategory.Value != null && categorySubcategory.Value.Count > 0)
					{
						foreach (string item4 in categorySubcategory.Value)
						{
							LQAModelCategorysubCategoryDisplayInfo item3 = new LQAModelCategorysubCategoryDisplayInfo(categorySubcategory.Key, item4, displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼" + item4].ErrorCategoryComment);
							catSubcatNoPPNoSLData.Add(item3);
						}
						continue;
					}
					LQAModelCategorysubCategoryDisplayInfo item5 = new LQAModelCategorysubCategoryDisplayInfo(categorySubcategory.Key, "", displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼"].ErrorCategoryComment);
					catSubcatNoPPNoSLData.Add(item5);
				}
				// Sort mode is set on the columns present before the binding below, which are the
				// previous binding's generated columns, if any.
				setColumnsToAutoSortMode();
				BindingSource dataSource = new BindingSource
				{
					AllowNew = true,
					DataSource = catSubcatNoPPNoSLData
				};
				dgvCategories.DataSource = dataSource;
			}
			else
			{
				createModelWithoutModelEntries();
			}
		}

		/// <summary>
		/// One row per severity/penalty pair of each key. For example, a subcategory with pairs
		/// (0,2) and (1,5) gives two rows with penalties 2 and 5.
		/// </summary>
		private void createInitialDataPenaltyPointsOnly()
		{
			if (catSubcatPPOnlyData.Count == 0)
			{
				catSubcatPPOnlyData.Clear();
				foreach (KeyValuePair<string, List<string>> categorySubcategory in displayInfo.CategorySubcategories)
				{
					if (categorySubcategory.Value != null && categorySubcategory.Value.Count > 0)
					{
						foreach (string item2 in categorySubcategory.Value)
						{
							// Every key read here must exist in CatSubcatInformation, because the
							// indexer is used without a ContainsKey check.
							foreach (SeverityWithPenalty item4 in displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼" + item2].SeveritiesAndPenalties)
							{
								LQAModelCategorysubCategoryPenaltyPointsDisplayInfo item3 = new LQAModelCategorysubCategoryPenaltyPointsDisplayInfo(categorySubcategory.Key, item2, item4.PenaltyPoint, displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼" + item2].ErrorCategoryComment);
								catSubcatPPOnlyData.Add(item3);
							}
						}
						continue;
					}
					foreach (SeverityWithPenalty item5 in displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼"].SeveritiesAndPenalties)
					{
						LQAModelCategorysubCategoryPenaltyPointsDisplayInfo item6 = new LQAModelCategorysubCategoryPenaltyPointsDisplayInfo(categorySubcategory.Key, "", item5.PenaltyPoint, displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼"].ErrorCategoryComment);
						catSubcatPPOnlyData.Add(item6);
					}
				}
				BindingSource dataSource = new BindingSource
				{
					AllowNew = true,
					DataSource = catSubcatPPOnlyData
				};
				dgvCategories.DataSource = dataSource;
			}
			else
			{
				createModelWithoutModelEntries();
			}
		}

		/// <summary>
		/// Turns each key's pairs into one bool per severity name. For example, three names and
		/// pairs with indices 0 and 2 give [true,false,true]. Pairs with index -1 are ignored.
		/// </summary>
		private void createInitialDataSeverityLevelsOnly()
		{
			if (catSubcatSLOnlyData.Count == 0)
			{
				catSubcatSLOnlyData.Clear();
				foreach (KeyValuePair<string, List<string>> categorySubcategory in displayInfo.CategorySubcategories)
				{
					if (categorySubcategory.Value != null && categorySubcategory.Value.Count > 0)
					{
						foreach (string item2 in categorySubcategory.Value)
						{
							List<bool> list = new List<bool>();
							List<int> list2 = new List<int>();
							foreach (SeverityWithPenalty item3 in displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼" + item2].SeveritiesAndPenalties)
							{
								if (item3.SeverityIdx != -1)
								{
									list2.Add(item3.SeverityIdx);
								}
							}
							for (int k = 0; k < displayInfo.SeverityLevelNames.Count; k++)
							{
								list.Add(list2.Contains(k));
							}
							LQAModelCategorySubCategorySeverityLevelsDisplayInfo item4 = new LQAModelCategorySubCategorySeverityLevelsDisplayInfo(categorySubcategory.Key, item2, list, displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼" + item2].ErrorCategoryComment);
							catSubcatSLOnlyData.Add(item4);
						}
						continue;
					}
					List<bool> list3 = new List<bool>();
					for (int j = 0; j < displayInfo.SeverityLevelNames.Count; j++)
					{
						list3.Add(item: false);
					}
					foreach (SeverityWithPenalty item5 in displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼"].SeveritiesAndPenalties)
					{
						if (item5.SeverityIdx != -1)
						{
							// SeverityIdx indexes the flag list directly here, so it must be below
							// the number of severity names.
							list3[item5.SeverityIdx] = true;
						}
					}
					LQAModelCategorySubCategorySeverityLevelsDisplayInfo item6 = new LQAModelCategorySubCategorySeverityLevelsDisplayInfo(categorySubcategory.Key, "", list3, displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼"].ErrorCategoryComment);
					catSubcatSLOnlyData.Add(item6);
				}
				BindingSource dataSource = new BindingSource
				{
					AllowNew = true,
					DataSource = catSubcatSLOnlyData
				};
				dgvCategories.DataSource = dataSource;
			}
			else
			{
				createModelWithoutModelEntries();
			}
		}

		/// <summary>
		/// Builds one row per key with a pair for every severity index; missing indices are filled
		/// by complimentSevPenList. With no categories at all, a single blank row is added with
		/// every level at -1, so the grid has a row to edit.
		/// </summary>
		private void createInitialDataPenPointsSevLevels()
		{
			if (catSubcSLPPData.Count == 0)
			{
				catSubcSLPPData.Clear();
				if (displayInfo.CategorySubcategories.Count > 0)
				{
					foreach (KeyValuePair<string, List<string>> categorySubcategory in displayInfo.CategorySubcategories)
					{
						if (categorySubcategory.Value != null && categorySubcategory.Value.Count > 0)
						{
							foreach (string item2 in categorySubcategory.Value)
							{
								// The pair list is copied, so filling and sorting it does not
								// change the list stored in displayInfo.
								List<SeverityWithPenalty> list = new List<SeverityWithPenalty>(displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼" + item2].SeveritiesAndPenalties);
								complimentSevPenList(list);
								LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo item3 = new LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo(categorySubcategory.Key, item2, list, displayInfo.SeverityLevelNames, displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼" + item2].ErrorCategoryComment);
								catSubcSLPPData.Add(item3);
							}
							continue;
						}
						List<SeverityWithPenalty> list2 = new List<SeverityWithPenalty>(displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼"].SeveritiesAndPenalties);
						complimentSevPenList(list2);
						LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo item4 = new LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo(categorySubcategory.Key, "", list2, displayInfo.SeverityLevelNames, displayInfo.CatSubcatInformation[categorySubcategory.Key + "￼"].ErrorCategoryComment);
						catSubcSLPPData.Add(item4);
					}
				}
				else
				{
					List<SeverityWithPenalty> list3 = new List<SeverityWithPenalty>();
					for (int num3 = 0; num3 < displayInfo.SeverityLevelNames.Count; num3++)
					{
						SeverityWithPenalty item5 = new SeverityWithPenalty(num3, -1);
						list3.Add(item5);
					}
					LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo item6 = new LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo("", "", list3, displayInfo.SeverityLevelNames, "");
					catSubcSLPPData.Add(item6);
				}
				dgvCategories.AutoGenerateColumns = false;
				// The columns are named from the container model's severity list; displayInfo was
				// built from that model in SetModel, so the two normally hold the same names at
				// this point.
				createDGVForSevLevPenpoints(containerControl.BackgroundModel.SeverityLevelNames);
				BindingSource dataSource = new BindingSource
				{
					AllowNew = true,
					DataSource = catSubcSLPPData
				};
				dgvCategories.DataSource = dataSource;
			}
			else
			{
				createModelWithoutModelEntries();
			}
		}

		/// <summary>
		/// Keeps name, flags, severity names, commenting, pass/fail criterion and mapping, drops
		/// every entry, and gives the model a new Guid. Used when the displayed rows no longer
		/// match stored entries.
		/// </summary>
		private void createModelWithoutModelEntries()
		{
			RentaZo.CoreStructures.LQAModel lQAModel = new RentaZo.CoreStructures.LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(), containerControl.BackgroundModel.UseSeverityLevels, containerControl.BackgroundModel.UsePenaltyPoints, containerControl.BackgroundModel.SeverityLevelNames, containerControl.BackgroundModel.RequiresReviewerCommenting);
			lQAModel.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
			lQAModel.QAtoLQAMapping = containerControl.BackgroundModel.QAtoLQAMapping;
			containerControl.BackgroundModel = lQAModel;
		}

		/// <summary>
		/// Adds a (i,-1) pair for every severity index missing from the list, then sorts by index
		/// so position i holds severity i. For example, three names and only (2,4) give (0,-1),
		/// (1,-1), (2,4). The sort runs even when nothing was added.
		/// </summary>
		private void complimentSevPenList(List<SeverityWithPenalty> sevPen)
		{
			if (sevPen.Count < displayInfo.SeverityLevelNames.Count)
			{
				for (int i = 0; i < displayInfo.SeverityLevelNames.Count; i++)
				{
					if (sevPen.Find((SeverityWithPenalty u) => u.SeverityIdx == i) == null)
					{
						sevPen.Add(new SeverityWithPenalty(i, -1));
					}
				}
			}
			sevPen.Sort((SeverityWithPenalty a, SeverityWithPenalty b) => a.SeverityIdx.CompareTo(b.SeverityIdx));
		}

		/// <summary>
		/// With Programmatic sort mode, clicking a header does not sort the column automatically.
		/// </summary>
		private void setColumnsToAutoSortMode()
		{
			foreach (DataGridViewColumn column in dgvCategories.Columns)
			{
				column.SortMode = DataGridViewColumnSortMode.Programmatic;
			}
		}

		/// <summary>
		/// Copies the checkbox states into displayInfo and maps them to a mode: both checked gives
		/// PenaltyPointsAndSeverityLevels, and neither gives NoPenaltyPointsNoSeverityLevels. In
		/// the two severity modes the grid is read-only while no severity name exists. The
		/// container then gets a rebuilt model with the new flags and every old entry copied.
		/// </summary>
		private void determineLQAMode()
		{
			displayInfo.UsePenaltyPoints = cBoxUsePenaltyPoints.Checked;
			displayInfo.SeverityLevelsUsed = cBoxUSeSeverityLevels.Checked;
			displayInfo.RequiresReviewerCommenting = cBoxRequireCommentingOnErrors.Checked;
			if (cBoxUsePenaltyPoints.Checked && cBoxUSeSeverityLevels.Checked)
			{
				mode = LQAMode.PenaltyPointsAndSeverityLevels;
				// Read-only stops rows being edited before any severity column can exist;
				// dgvCategories_Click explains this to the user.
				dgvCategories.ReadOnly = displayInfo.SeverityLevelNames.Count == 0;
			}
			else if (!cBoxUsePenaltyPoints.Checked && cBoxUSeSeverityLevels.Checked)
			{
				mode = LQAMode.OnlySeverityLevels;
				dgvCategories.ReadOnly = displayInfo.SeverityLevelNames.Count == 0;
			}
			else if (cBoxUsePenaltyPoints.Checked && !cBoxUSeSeverityLevels.Checked)
			{
				mode = LQAMode.OnlyPenaltyPoints;
				dgvCategories.ReadOnly = false;
			}
			else
			{
				mode = LQAMode.NoPenaltyPointsNoSeverityLevels;
				dgvCategories.ReadOnly = false;
			}
			// Rebuilding is needed because the flags are passed to the model's constructor;
			// entries, mapping and criterion are carried across unchanged.
			RentaZo.CoreStructures.LQAModel lQAModel = new RentaZo.CoreStructures.LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(), displayInfo.SeverityLevelsUsed, displayInfo.UsePenaltyPoints, displayInfo.SeverityLevelNames, displayInfo.RequiresReviewerCommenting);
			foreach (ModelEntry modelEntry in containerControl.BackgroundModel.GetModelEntries())
			{
				foreach (SeverityWithPenalty item in modelEntry.CatSubcatDescriptor.SeveritiesAndPenalties)
				{
					lQAModel.AddModelEnrty(modelEntry.CategoryName, modelEntry.SubcategoryName, modelEntry.CatSubcatDescriptor.ErrorCategoryComment, item.SeverityIdx, item.PenaltyPoint);
				}
			}
			lQAModel.QAtoLQAMapping = containerControl.BackgroundModel.QAtoLQAMapping;
			lQAModel.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
			containerControl.BackgroundModel = lQAModel;
		}

		/// <summary>
		/// Turns the whole severity editing area on or off together, including the text box and the
		/// Add button, unlike SetEnableForSeverityNames.
		/// </summary>
		private void setSeverityLevelControlsAcces(bool checkedP)
		{
			txtBNewSeverity.Enabled = checkedP;
			btnAddSeverity.Enabled = checkedP;
			btnUpdateSeverity.Enabled = checkedP;
			lstBoxSeverities.Enabled = checkedP;
			btnMoveDown.Enabled = (btnMoveUp.Enabled = (btnRemove.Enabled = checkedP));
		}

		/// <summary>
		/// Adds a column titled after a new severity. OnlySeverityLevels mode gets a Yes/No combo
		/// column, PenaltyPointsAndSeverityLevels gets a text column, and the other modes get
		/// nothing. The column name is the severity plus "Column".
		/// </summary>
		private void addNewSeverityColumn(string newSeverity)
		{
			if (mode == LQAMode.OnlySeverityLevels)
			{
				DataGridViewComboBoxColumn dataGridViewComboBoxColumn = new DataGridViewComboBoxColumn();
				dataGridViewComboBoxColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
				dataGridViewComboBoxColumn.Name = newSeverity + "Column";
				dataGridViewComboBoxColumn.HeaderText = newSeverity;
				dataGridViewComboBoxColumn.Items.Add("Yes");
				dataGridViewComboBoxColumn.Items.Add("No");
				dgvCategories.Columns.Add(dataGridViewComboBoxColumn);
			}
			else if (mode == LQAMode.PenaltyPointsAndSeverityLevels)
			{
				DataGridViewTextBoxColumn dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
				dataGridViewTextBoxColumn.Name = newSeverity + "Column";
				dataGridViewTextBoxColumn.HeaderText = newSeverity;
				dgvCategories.Columns.Add(dataGridViewTextBoxColumn);
			}
		}

		/// <summary>
		/// Matches on header text, which holds the severity name, so renaming a severity through
		/// Update keeps this lookup in step.
		/// </summary>
		private void removeDGVColumn(string p)
		{
			for (int i = 0; i < dgvCategories.Columns.Count; i++)
			{
				if (dgvCategories.Columns[i].HeaderText == p)
				{
					dgvCategories.Columns.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Rebuilds every column for PenaltyPointsAndSeverityLevels mode: two text columns bound to
		/// Category and Subcategory, then one combo column per severity. The row type must expose
		/// properties with the generated binding names.
		/// </summary>
		private void createDGVForSevLevPenpoints(List<string> severities)
		{
			dgvCategories.Columns.Clear();
			DataGridViewTextBoxColumn dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
			dataGridViewTextBoxColumn.Name = "categoryColumn";
			dataGridViewTextBoxColumn.DataPropertyName = "Category";
			dataGridViewTextBoxColumn.Visible = true;
			dataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewTextBoxColumn.HeaderText = "Category";
			dataGridViewTextBoxColumn.Resizable = DataGridViewTriState.True;
			dataGridViewTextBoxColumn.SortMode = DataGridViewColumnSortMode.Automatic;
			DataGridViewTextBoxColumn dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
			dataGridViewTextBoxColumn2.Name = "subcategoryColumn";
			dataGridViewTextBoxColumn2.DataPropertyName = "Subcategory";
			dataGridViewTextBoxColumn2.Visible = true;
			dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewTextBoxColumn2.HeaderText = "Subcategory";
			dataGridViewTextBoxColumn2.Resizable = DataGridViewTriState.True;
			dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.Automatic;
			dgvCategories.Columns.Add(dataGridViewTextBoxColumn);
			dgvCategories.Columns.Add(dataGridViewTextBoxColumn2);
			for (int i = 0; i < severities.Count; i++)
			{
				DataGridViewComboBoxColumn dataGridViewComboBoxColumn = new DataGridViewComboBoxColumn();
				string text = "";
				// The property name is padded to two digits: index 3 binds to "PenaltyPoint03" and
				// index 12 to "PenaltyPoint12". The column name follows the same rule.
				text = ((i >= 10) ? ("PenaltyPoint" + i.ToString(CultureInfo.InvariantCulture)) : ("PenaltyPoint0" + i.ToString(CultureInfo.InvariantCulture)));
				dataGridViewComboBoxColumn.Name = ((i >= 10) ? ("PenaltyPointsForSeverityColumn" + i.ToString(CultureInfo.InvariantCulture)) : ("PenaltyPointsForSeverityColumn0" + i.ToString(CultureInfo.InvariantCulture)));
				// All combo columns share the one choice list, so a penalty added for one severity
				// is offered in every column.
				dataGridViewComboBoxColumn.DataSource = bindingSourceForSevPens;
				dataGridViewComboBoxColumn.DisplayMember = "Point";
				dataGridViewComboBoxColumn.ValueMember = "Point";
				dataGridViewComboBoxColumn.DataPropertyName = text;
				dataGridViewComboBoxColumn.Visible = true;
				dataGridViewComboBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				dataGridViewComboBoxColumn.HeaderText = severities[i];
				dataGridViewComboBoxColumn.Resizable = DataGridViewTriState.True;
				dataGridViewComboBoxColumn.FlatStyle = FlatStyle.Flat;
				dgvCategories.Columns.Add(dataGridViewComboBoxColumn);
			}
		}

		/// <summary>
		/// Colours one cell and sets its tooltip; passing white with empty text clears an earlier
		/// error.
		/// </summary>
		private void setErrorOnDGVCell(string p, Color color, int rowIndex, int columnIndex)
		{
			dgvCategories[columnIndex, rowIndex].Style.BackColor = color;
			dgvCategories[columnIndex, rowIndex].ToolTipText = p;
		}

		/// <summary>
		/// Marks the row and every visible cell in it, so the tooltip appears wherever the user
		/// hovers on that row.
		/// </summary>
		private void setErrorOnDGVRow(string p, Color color, int rowIndex)
		{
			dgvCategories.Rows[rowIndex].DefaultCellStyle.BackColor = color;
			foreach (DataGridViewColumn column in dgvCategories.Columns)
			{
				if (column.Visible)
				{
					setErrorOnDGVCell(p, color, rowIndex, column.Index);
				}
			}
		}

		/// <summary>
		/// Changes only the buttons that act on existing names;
		/// lstBoxSeverities_SelectedIndexChanged refines them again per selection.
		/// </summary>
		private void SetEnableForSeverityNames(bool enabled)
		{
			btnMoveDown.Enabled = enabled;
			btnMoveUp.Enabled = enabled;
			btnRemove.Enabled = enabled;
			btnUpdateSeverity.Enabled = enabled;
		}

		/// <summary>
		/// Removes rows in PenaltyPointsAndSeverityLevels mode. The indices must be sorted
		/// ascending, because the loop runs from the end so earlier indices stay valid. For
		/// example, [1,3] removes row 3 and then row 1. Indices outside the list are skipped.
		/// </summary>
		private void removeRowsPPSL(List<int> selectedRowIndices)
		{
			if (selectedRowIndices.Count <= 0)
			{
				return;
			}
			for (int num = selectedRowIndices.Count - 1; num >= 0; num--)
			{
				if (selectedRowIndices[num] >= 0 && selectedRowIndices[num] < catSubcSLPPData.Count)
				{
					catSubcSLPPData.RemoveAt(selectedRowIndices[num]);
				}
			}
			// Unbinding first makes the grid drop its old rows before the trimmed list is bound
			// again.
			dgvCategories.DataSource = null;
			BindingSource dataSource = new BindingSource
			{
				AllowNew = true,
				DataSource = catSubcSLPPData
			};
			dgvCategories.DataSource = dataSource;
			// When every row is gone, category data is wiped from both the model and displayInfo,
			// and the container gets an entry-free model; otherwise the selection moves near the
			// deleted rows.
			if (catSubcSLPPData.Count == 0)
			{
				clearCategorySubcategoryEntries();
			}
			if (catSubcSLPPData.Count > 0)
			{
				selectPreviousRow(selectedRowIndices);
			}
			else
			{
				createModelWithoutModelEntries();
			}
		}

		/// <summary>
		/// Same removal sequence as removeRowsPPSL, applied to the OnlySeverityLevels list.
		/// </summary>
		private void removeRowsSLOnly(List<int> selectedRowIndices)
		{
			if (selectedRowIndices.Count <= 0)
			{
				return;
			}
			for (int num = selectedRowIndices.Count - 1; num >= 0; num--)
			{
				if (selectedRowIndices[num] >= 0 && selectedRowIndices[num] < catSubcatSLOnlyData.Count)
				{
					catSubcatSLOnlyData.RemoveAt(selectedRowIndices[num]);
				}
			}
			dgvCategories.DataSource = null;
			BindingSource dataSource = new BindingSource
			{
				AllowNew = true,
				DataSource = catSubcatSLOnlyData
			};
			dgvCategories.DataSource = dataSource;
			if (catSubcatSLOnlyData.Count == 0)
			{
				clearCategorySubcategoryEntries();
			}
			if (catSubcatSLOnlyData.Count > 0)
			{
				selectPreviousRow(selectedRowIndices);
			}
			else
			{
				createModelWithoutModelEntries();
			}
		}

		/// <summary>
		/// Same removal sequence for OnlyPenaltyPoints rows, with the indices sorted ascending by
		/// the caller.
		/// </summary>
		private void removeRowsPPOnly(List<int> selectedRowIndices)
		{
			if (selectedRowIndices.Count <= 0)
			{
				return;
			}
			for (int num = selectedRowIndices.Count - 1; num >= 0; num--)
			{
				if (selectedRowIndices[num] >= 0 && selectedRowIndices[num] < catSubcatPPOnlyData.Count)
				{
					catSubcatPPOnlyData.RemoveAt(selectedRowIndices[num]);
				}
			}
			BindingSource dataSource = new BindingSource
			{
				AllowNew = true,
				DataSource = catSubcatPPOnlyData
			};
			dgvCategories.DataSource = dataSource;
			if (catSubcatPPOnlyData.Count == 0)
			{
				clearCategorySubcategoryEntries();
			}
			if (catSubcatPPOnlyData.Count > 0)
			{
				selectPreviousRow(selectedRowIndices);
			}
			else
			{
				createModelWithoutModelEntries();
			}
		}

		/// <summary>
		/// Same removal sequence for rows in the mode without penalties or severities.
		/// </summary>
		private void removeRowsNoPPNoSL(List<int> selectedRowIndices)
		{
			if (selectedRowIndices.Count <= 0)
			{
				return;
			}
			for (int num = selectedRowIndices.Count - 1; num >= 0; num--)
			{
				if (selectedRowIndices[num] >= 0 && selectedRowIndices[num] < catSubcatNoPPNoSLData.Count)
				{
					catSubcatNoPPNoSLData.RemoveAt(selectedRowIndices[num]);
				}
			}
			dgvCategories.DataSource = null;
			BindingSource dataSource = new BindingSource
			{
				AllowNew = true,
				DataSource = catSubcatNoPPNoSLData
			};
			dgvCategories.DataSource = dataSource;
			if (catSubcatNoPPNoSLData.Count == 0)
			{
				clearCategorySubcategoryEntries();
			}
			if (catSubcatNoPPNoSLData.Count > 0)
			{
				selectPreviousRow(selectedRowIndices);
			}
			else
			{
				createModelWithoutModelEntries();
			}
		}

		/// <summary>
		/// Clears categories, subcategory lists and per-pair information in both the container
		/// model and displayInfo, so neither keeps names that have no rows left.
		/// </summary>
		private void clearCategorySubcategoryEntries()
		{
			containerControl.BackgroundModel.CategoryNames.Clear();
			displayInfo.CategoryNames.Clear();
			containerControl.BackgroundModel.CategorySubcategories.Clear();
			displayInfo.CategorySubcategories.Clear();
			containerControl.BackgroundModel.CatSubcatInformation.Clear();
			displayInfo.CatSubcatInformation.Clear();
		}

		/// <summary>
		/// Finds the removed categories that no longer have any row in
		/// PenaltyPointsAndSeverityLevels data. For each one it records the category's index in the
		/// model and the indices of its removed non-empty subcategories, then lets
		/// commonOtherDelete renumber the mapping. Categories that still have rows are left to the
		/// subcategory renumbering.
		/// </summary>
		private void prepareDeleteEffectSLPP(Dictionary<string, List<string>> removedCategorySubcategoryIndeces, Dictionary<int, List<int>> vanishingCategorySubcategory)
		{
			foreach (KeyValuePair<string, List<string>> removedCategorySubcategoryIndece in removedCategorySubcategoryIndeces)
			{
				if (catSubcSLPPData.ToList().FindAll((LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo u) => u.Category == removedCategorySubcategoryIndece.Key).Count != 0)
				{
					continue;
				}
				List<int> list = new List<int>();
				// Indices come from the container model, which must still list the removed names
				// when this runs.
				int item = containerControl.BackgroundModel.CategoryNames.FindIndex((string u) => u == removedCategorySubcategoryIndece.Key);
				foreach (string subcategoryName in containerControl.BackgroundModel.CategorySubcategories[removedCategorySubcategoryIndece.Key])
				{
					if (subcategoryName != "" && removedCategorySubcategoryIndece.Value.Contains(subcategoryName))
					{
						list.Add(containerControl.BackgroundModel.CategorySubcategories[removedCategorySubcategoryIndece.Key].FindIndex((string u) => u == subcategoryName));
					}
				}
				vanishingCategorySubcategory.Add(item, list);
			}
			commonOtherDelete(removedCategorySubcategoryIndeces, vanishingCategorySubcategory);
		}

		/// <summary>
		/// Same preparation as prepareDeleteEffectSLPP, checked against the rows of the mode
		/// without penalties or severities.
		/// </summary>
		private void prepareDeleteEffectNoSLNoPP(Dictionary<string, List<string>> removedCategorySubcategoryIndeces, Dictionary<int, List<int>> vanishingCategorySubcategory)
		{
			foreach (KeyValuePair<string, List<string>> removedCategorySubcategoryIndece in removedCategorySubcategoryIndeces)
			{
				if (catSubcatNoPPNoSLData.ToList().FindAll((LQAModelCategorysubCategoryDisplayInfo u) => u.Category == removedCategorySubcategoryIndece.Key).Count != 0)
				{
					continue;
				}
				List<int> list = new List<int>();
				int item = containerControl.BackgroundModel.CategoryNames.FindIndex((string u) => u == removedCategorySubcategoryIndece.Key);
				foreach (string subcategoryName in containerControl.BackgroundModel.CategorySubcategories[removedCategorySubcategoryIndece.Key])
				{
					if (subcategoryName != "" && removedCategorySubcategoryIndece.Value.Contains(subcategoryName))
					{
						list.Add(containerControl.BackgroundModel.CategorySubcategories[removedCategorySubcategoryIndece.Key].FindIndex((string u) => u == subcategoryName));
					}
				}
				vanishingCategorySubcategory.Add(item, list);
			}
			commonOtherDelete(removedCategorySubcategoryIndeces, vanishingCategorySubcategory);
		}

		/// <summary>
		/// Keeps QAtoLQAMapping indices in line with the category and subcategory lists after
		/// removal. Mappings whose category index is in the vanished set are dropped first. Each
		/// vanished category then lowers by one the category index of the mappings above it.
		/// Example: removing category 1 turns index 3 into 2.
		/// </summary>
		private void commonOtherDelete(Dictionary<string, List<string>> removedCategorySubcategoryIndeces, Dictionary<int, List<int>> vanishingCategorySubcategory)
		{
			// Sorted keys of the vanished categories, used for the removal test and for counting
			// how many vanished indices lie below a surviving category.
			List<int> list = new List<int>(vanishingCategorySubcategory.Keys.ToList());
			list.Sort();
			// Walks backwards so RemoveAt does not shift mappings that are still to be checked.
			for (int num2 = containerControl.BackgroundModel.QAtoLQAMapping.Count - 1; num2 >= 0; num2--)
			{
				if (list.Contains(containerControl.BackgroundModel.QAtoLQAMapping[num2].CategoryIdx))
				{
					containerControl.BackgroundModel.QAtoLQAMapping.RemoveAt(num2);
				}
			}
			foreach (KeyValuePair<int, List<int>> item in vanishingCategorySubcategory)
			{
				for (int num = 0; num < containerControl.BackgroundModel.QAtoLQAMapping.Count; num++)
				{
					if (containerControl.BackgroundModel.QAtoLQAMapping[num].CategoryIdx > item.Key)
					{
						containerControl.BackgroundModel.QAtoLQAMapping[num].CategoryIdx = containerControl.BackgroundModel.QAtoLQAMapping[num].CategoryIdx - 1;
					}
				}
			}
			// Removed subcategories of surviving categories: mappings above a removed subcategory
			// move down by one within that category.
			foreach (KeyValuePair<string, List<string>> removedCategorySubcategoryIndece in removedCategorySubcategoryIndeces)
			{
				int catIdx = containerControl.BackgroundModel.CategoryNames.FindIndex((string u) => u == removedCategorySubcategoryIndece.Key);
				if (list.Contains(catIdx))
				{
					continue;
				}
				// The category's mapping index after vanished categories below it are gone. For
				// example, catIdx 4 with vanished [1] gives 3, so a removed subcategory at index 2
				// turns mapping (3,5) into (3,4).
				int shiftedCatIdx = catIdx - list.Count((int k) => k < catIdx);
				foreach (string item2 in removedCategorySubcategoryIndece.Value)
				{
					for (int num3 = 0; num3 < containerControl.BackgroundModel.QAtoLQAMapping.Count; num3++)
					{
						// The subcategory index comes from the model's list, which still holds the
						// removed name at this point.
						int subCatIdx = containerControl.BackgroundModel.CategorySubcategories[removedCategorySubcategoryIndece.Key].FindIndex((string u) => u == item2);
						if (containerControl.BackgroundModel.QAtoLQAMapping[num3].CategoryIdx == shiftedCatIdx && containerControl.BackgroundModel.QAtoLQAMapping[num3].SubcategoryIdx > subCatIdx)
						{
							containerControl.BackgroundModel.QAtoLQAMapping[num3].SubcategoryIdx = containerControl.BackgroundModel.QAtoLQAMapping[num3].SubcategoryIdx - 1;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same preparation as the other prepareDeleteEffect methods, for OnlyPenaltyPoints rows.
		/// </summary>
		private void prepareDeleteEffectPPOnly(Dictionary<string, List<string>> removedCategorySubcategoryIndeces, Dictionary<int, List<int>> vanishingCategorySubcategory)
		{
			foreach (KeyValuePair<string, List<string>> removedCategorySubcategoryIndece in removedCategorySubcategoryIndeces)
			{
				if (catSubcatPPOnlyData.ToList().FindAll((LQAModelCategorysubCategoryPenaltyPointsDisplayInfo u) => u.Category == removedCategorySubcategoryIndece.Key).Count != 0)
				{
					continue;
				}
				List<int> list = new List<int>();
				int item = containerControl.BackgroundModel.CategoryNames.FindIndex((string u) => u == removedCategorySubcategoryIndece.Key);
				foreach (string subcategoryName in containerControl.BackgroundModel.CategorySubcategories[removedCategorySubcategoryIndece.Key])
				{
					if (subcategoryName != "" && removedCategorySubcategoryIndece.Value.Contains(subcategoryName))
					{
						list.Add(containerControl.BackgroundModel.CategorySubcategories[removedCategorySubcategoryIndece.Key].FindIndex((string u) => u == subcategoryName));
					}
				}
				vanishingCategorySubcategory.Add(item, list);
			}
			commonOtherDelete(removedCategorySubcategoryIndeces, vanishingCategorySubcategory);
		}

		/// <summary>
		/// Same preparation, for OnlySeverityLevels rows.
		/// </summary>
		private void prepareDeleteEffectSLOnly(Dictionary<string, List<string>> removedCategorySubcategoryIndeces, Dictionary<int, List<int>> vanishingCategorySubcategory)
		{
			foreach (KeyValuePair<string, List<string>> removedCategorySubcategoryIndece in removedCategorySubcategoryIndeces)
			{
				if (catSubcatSLOnlyData.ToList().FindAll((LQAModelCategorySubCategorySeverityLevelsDisplayInfo u) => u.Category == removedCategorySubcategoryIndece.Key).Count != 0)
				{
					continue;
				}
				List<int> list = new List<int>();
				int item = containerControl.BackgroundModel.CategoryNames.FindIndex((string u) => u == removedCategorySubcategoryIndece.Key);
				foreach (string subcategoryName in containerControl.BackgroundModel.CategorySubcategories[removedCategorySubcategoryIndece.Key])
				{
					if (subcategoryName != "" && removedCategorySubcategoryIndece.Value.Contains(subcategoryName))
					{
						list.Add(containerControl.BackgroundModel.CategorySubcategories[removedCategorySubcategoryIndece.Key].FindIndex((string u) => u == subcategoryName));
					}
				}
				vanishingCategorySubcategory.Add(item, list);
			}
			commonOtherDelete(removedCategorySubcategoryIndeces, vanishingCategorySubcategory);
		}

		/// <summary>
		/// Works on a copy of the mapping: drops every mapping whose category and subcategory
		/// indices match a removed pair, then stores the filtered list in the container model.
		/// displayInfo is not touched. Categories no longer found in the model are skipped.
		/// </summary>
		private void syncDisplayInfoAfterRemoveNoPPNoSL(Dictionary<string, List<string>> removedCatSubCats)
		{
			List<QALQAMappingItem> list = new List<QALQAMappingItem>(containerControl.BackgroundModel.QAtoLQAMapping);
			foreach (KeyValuePair<string, List<string>> removedCatSubCat in removedCatSubCats)
			{
				foreach (string subcat in removedCatSubCat.Value)
				{
					int catIdx = containerControl.BackgroundModel.CategoryNames.FindIndex((string i) => i == removedCatSubCat.Key);
					if (catIdx == -1)
					{
						continue;
					}
					int subCatIdx = containerControl.BackgroundModel.CategorySubcategories[removedCatSubCat.Key].FindIndex((string i) => i == subcat);
					foreach (QALQAMappingItem item in (from i in list.Where((QALQAMappingItem i) => i.CategoryIdx == catIdx)
						where i.SubcategoryIdx == subCatIdx
						select i).ToList())
					{
						list.Remove(item);
					}
				}
			}
			containerControl.BackgroundModel.QAtoLQAMapping = list;
		}

		/// <summary>
		/// Rebuilds displayInfo from the OnlyPenaltyPoints rows, each with severity -1 and its
		/// parsed penalty. The container model is left as it is. A row whose penalty text is not an
		/// integer makes int.Parse throw.
		/// </summary>
		private void syncDisplayInfoAfterRemovePPNoSL()
		{
			RentaZo.CoreStructures.LQAModel lQAModel = new RentaZo.CoreStructures.LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(), containerControl.BackgroundModel.UseSeverityLevels, containerControl.BackgroundModel.UsePenaltyPoints, containerControl.BackgroundModel.SeverityLevelNames, containerControl.BackgroundModel.RequiresReviewerCommenting);
			foreach (LQAModelCategorysubCategoryPenaltyPointsDisplayInfo item in catSubcatPPOnlyData)
			{
				lQAModel.AddModelEnrty(item.Category, item.Subcategory, item.Comment, -1, int.Parse(item.PenaltyPoints));
			}
			lQAModel.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
			displayInfo = new LQADisplayInfo(lQAModel);
		}

		/// <summary>
		/// Rebuilds displayInfo from the OnlySeverityLevels rows, adding one entry per flag slot
		/// with penalty -1. A used slot passes its index and an unused one passes -1. For example,
		/// [true,false] gives severities 0 and -1.
		/// </summary>
		private void syncDisplayInfoAfterRemoveNOPPSL()
		{
			RentaZo.CoreStructures.LQAModel lQAModel = new RentaZo.CoreStructures.LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(), containerControl.BackgroundModel.UseSeverityLevels, containerControl.BackgroundModel.UsePenaltyPoints, containerControl.BackgroundModel.SeverityLevelNames, containerControl.BackgroundModel.RequiresReviewerCommenting);
			foreach (LQAModelCategorySubCategorySeverityLevelsDisplayInfo item in catSubcatSLOnlyData)
			{
				for (int i = 0; i < item.UsedSeverityLevels.Count; i++)
				{
					lQAModel.AddModelEnrty(item.Category, item.Subcategory, item.Comment, item.UsedSeverityLevels[i] ? i : (-1), -1);
				}
			}
			lQAModel.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
			displayInfo = new LQADisplayInfo(lQAModel);
		}

		/// <summary>
		/// Rebuilds displayInfo from the PenaltyPointsAndSeverityLevels rows, passing every pair
		/// through unchanged, including -1 penalties for unused levels.
		/// </summary>
		private void syncDisplayInfoAfterRemovePPSL()
		{
			RentaZo.CoreStructures.LQAModel lQAModel = new RentaZo.CoreStructures.LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(), containerControl.BackgroundModel.UseSeverityLevels, containerControl.BackgroundModel.UsePenaltyPoints, containerControl.BackgroundModel.SeverityLevelNames, containerControl.BackgroundModel.RequiresReviewerCommenting);
			foreach (LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo item in catSubcSLPPData)
			{
				for (int i = 0; i < item.SeveritiesAndPenalites.Count; i++)
				{
					lQAModel.AddModelEnrty(item.Category, item.Subcategory, item.Comment, item.SeveritiesAndPenalites[i].SeverityIdx, item.SeveritiesAndPenalites[i].PenaltyPoint);
				}
			}
			lQAModel.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
			displayInfo = new LQADisplayInfo(lQAModel);
		}

		/// <summary>
		/// Selects the row at the smallest removed index, which now holds the first row after the
		/// deleted block; index 0 selects the first row. The caller's list is sorted in place.
		/// </summary>
		private void selectPreviousRow(List<int> selectedRowIndices)
		{
			int num = 0;
			selectedRowIndices.Sort();
			if (selectedRowIndices.Count > 0)
			{
				num = selectedRowIndices[0];
				dgvCategories.ClearSelection();
				if (num > 0)
				{
					dgvCategories.Rows[num].Selected = true;
				}
				else
				{
					dgvCategories.Rows[0].Selected = true;
				}
			}
		}

		/// <summary>
		/// Clearing and restoring CurrentCell makes the grid leave and re-enter the cell, which
		/// ends a pending edit. The selection then moves to the last data row, the one just above
		/// the new-row placeholder, or to row 0. For example, NewRowIndex 5 selects row 4.
		/// </summary>
		public void SetLastRowAsSelected()
		{
			DataGridViewCell currentCell = dgvCategories.CurrentCell;
			dgvCategories.CurrentCell = null;
			dgvCategories.CurrentCell = currentCell;
			dgvCategories.ClearSelection();
			int num = 0;
			if (dgvCategories.NewRowIndex > 0)
			{
				num = dgvCategories.NewRowIndex - 1;
			}
			dgvCategories.Rows[num].Selected = true;
		}

		/// <summary>
		/// Both mode checkboxes have AutoCheck off, so their state changes only here. Unchecking
		/// asks for OK/Cancel confirmation, while checking needs no prompt. Setting Checked raises
		/// CheckedChanged, which performs the mode switch and row conversion.
		/// </summary>
		private void warnBeforeChangeChecked(CheckBox chkBox)
		{
			if (chkBox.Checked)
			{
				string string2 = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.ChangeLQAModelWarningText");
				string string3 = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.ChangeLQAModelWarningCaption");
				if (MessageBox.Show(this, string2, string3, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
				{
					chkBox.Checked = false;
				}
			}
			else
			{
				chkBox.Checked = true;
			}
		}

		/// <summary>
		/// Runs after the severity checkbox changed state outside SetModel: it switches mode and
		/// converts rows, then reports consistency. With severities on, the control is consistent
		/// only if at least one name exists. With severities off, the last validated row is checked
		/// again if it still exists; otherwise true is reported.
		/// </summary>
		private void cBoxUSeSeverityLevels_CheckedChanged(object sender, EventArgs e)
		{
			if (initMode)
			{
				return;
			}
			setEnabledControls();
			if (cBoxUSeSeverityLevels.Checked)
			{
				if (displayInfo.SeverityLevelNames.Count == 0)
				{
					SetEnableForSeverityNames(false);
					if (this.ConsistencyProblem != null)
					{
						// Reported false because no row can be valid in a severity mode that has
						// no severity names.
						this.ConsistencyProblem(false);
					}
				}
				else
				{
					SetEnableForSeverityNames(true);
					if (this.ConsistencyProblem != null)
					{
						this.ConsistencyProblem(true);
					}
				}
			}
			else if (lastValidatedCell != null && lastValidatedCell.RowIndex >= 0 && lastValidatedCell.RowIndex < dgvCategories.RowCount && lastValidatedCell.ColumnIndex >= 0 && lastValidatedCell.ColumnIndex < dgvCategories.ColumnCount)
			{
				validateContent(lastValidatedCell);
			}
			else if (this.ConsistencyProblem != null)
			{
				this.ConsistencyProblem(true);
			}
		}

		/// <summary>
		/// Switches mode, then sets the pass/fail criterion type: PenaltyPoint when penalty points
		/// are on, ErrorNumber when they are off.
		/// </summary>
		private void cBoxUsePenaltyPoints_CheckedChanged(object sender, EventArgs e)
		{
			if (!initMode)
			{
				setEnabledControls();
				displayInfo.UsePenaltyPoints = cBoxUsePenaltyPoints.Checked;
				containerControl.BackgroundModel.PassFailCriterion.CritDefType = (cBoxUsePenaltyPoints.Checked ? CriteriaDefinitionType.PenaltyPoint : CriteriaDefinitionType.ErrorNumber);
			}
		}

		/// <summary>
		/// Blank input is ignored and the name is trimmed. The last grid row is selected afterwards
		/// in either case.
		/// </summary>
		private void btnAddSeverity_Click(object sender, EventArgs e)
		{
			if (txtBNewSeverity.Text.Trim() != "")
			{
				updateSeverityNameList(txtBNewSeverity.Text.Trim());
			}
			SetLastRowAsSelected();
		}

		/// <summary>
		/// Adds a severity name, rejecting exact duplicates. The list box is rebound through null
		/// so it shows the grown list. Grid rows then gain a slot for the new level: in
		/// OnlySeverityLevels mode each row gets a true flag, and in PenaltyPointsAndSeverityLevels
		/// mode the columns are rebuilt and each row gets a pair for every index.
		/// </summary>
		private void updateSeverityNameList(string newSevLevel)
		{
			if (!displayInfo.SeverityLevelNames.Contains(newSevLevel))
			{
				displayInfo.SeverityLevelNames.Add(newSevLevel);
				lstBoxSeverities.DataSource = null;
				lstBoxSeverities.DataSource = displayInfo.SeverityLevelNames;
				if (mode == LQAMode.OnlySeverityLevels)
				{
					List<LQAModelCategorySubCategorySeverityLevelsDisplayInfo> list = new List<LQAModelCategorySubCategorySeverityLevelsDisplayInfo>();
					foreach (LQAModelCategorySubCategorySeverityLevelsDisplayInfo item in catSubcatSLOnlyData)
					{
						string category = item.Category;
						string subcategory2 = item.Subcategory;
						// Rows created by the grid can have a null flag list, so one is created
						// before the new flag is added.
						if (item.UsedSeverityLevels == null)
						{
							item.UsedSeverityLevels = new List<bool>();
						}
						item.UsedSeverityLevels.Add(item: true);
						list.Add(new LQAModelCategorySubCategorySeverityLevelsDisplayInfo(category, subcategory2 ?? "", item.UsedSeverityLevels, item.Comment));
					}
					catSubcatSLOnlyData.Clear();
					// The field now points to a new list, so the grid is rebound below to show it;
					// the old list was emptied first.
					catSubcatSLOnlyData = new SortableBindingList<LQAModelCategorySubCategorySeverityLevelsDisplayInfo>(list);
					BindingSource dataSource = new BindingSource
					{
						AllowNew = true,
						DataSource = catSubcatSLOnlyData
					};
					dgvCategories.DataSource = dataSource;
				}
				else if (mode == LQAMode.PenaltyPointsAndSeverityLevels)
				{
					// Columns are rebuilt first so there is a combo column for the new severity
					// before the rows are rebound.
					createDGVForSevLevPenpoints(displayInfo.SeverityLevelNames);
					List<LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo> list2 = new List<LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo>();
					foreach (LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo item2 in catSubcSLPPData)
					{
						string category2 = item2.Category;
						string subcategory3 = item2.Subcategory;
						// A row whose category/subcategory key is not in the pair information gets
						// an empty comment.
						string text = (displayInfo.CatSubcatInformation.ContainsKey(category2 + "￼" + subcategory3) ? displayInfo.CatSubcatInformation[category2 + "￼" + subcategory3].ErrorCategoryComment : "");
						List<SeverityWithPenalty> list3 = new List<SeverityWithPenalty>();
						// Existing penalties keep their severity index and any missing index gets
						// 0. For example, a row with (0,5) and two names becomes (0,5), (1,0).
						for (int i = 0; i < displayInfo.SeverityLevelNames.Count; i++)
						{
							int penaltyPoint = 0;
							SeverityWithPenalty severityWithPenalty = item2.SeveritiesAndPenalites.Find((SeverityWithPenalty u) => u.SeverityIdx == i);
							if (severityWithPenalty != null)
							{
								penaltyPoint = severityWithPenalty.PenaltyPoint;
							}
							SeverityWithPenalty item3 = new SeverityWithPenalty(i, penaltyPoint);
							list3.Add(item3);
						}
						item2.SeveritiesAndPenalites = list3;
						list2.Add(new LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo(category2, subcategory3, list3, displayInfo.SeverityLevelNames, text));
					}
					catSubcSLPPData.Clear();
					catSubcSLPPData = new SortableBindingList<LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo>(list2);
					BindingSource dataSource2 = new BindingSource
					{
						AllowNew = true,
						DataSource = catSubcSLPPData
					};
					dgvCategories.DataSource = dataSource2;
				}
				txtBNewSeverity.Text = "";
			}
			else
			{
				// The red background stays until the text changes, when
				// txtBNewSeverity_TextChanged resets it.
				txtBNewSeverity.BackColor = Color.PaleVioletRed;
				string string2 = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.SeverityAlreadyExists.Text");
				string string3 = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.SeverityAlreadyExists.Caption");
				MessageBox.Show(this, string2, string3, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Removes the selected severity names, working from the last selected index back so
		/// earlier removals do not shift later ones. For example, with indices 1 and 3 selected, 3
		/// goes first and then 1. In OnlySeverityLevels mode each row's flag at the same index is
		/// removed too. In PenaltyPointsAndSeverityLevels mode the grid column with that header is
		/// dropped.
		/// </summary>
		private void btnRemove_Click(object sender, EventArgs e)
		{
			for (int num = lstBoxSeverities.SelectedIndices.Count - 1; num >= 0; num--)
			{
				if (mode == LQAMode.PenaltyPointsAndSeverityLevels)
				{
					removeDGVColumn(displayInfo.SeverityLevelNames[lstBoxSeverities.SelectedIndices[num]]);
				}
				if (mode == LQAMode.OnlySeverityLevels)
				{
					for (int i = 0; i < catSubcatSLOnlyData.Count; i++)
					{
						catSubcatSLOnlyData[i].UsedSeverityLevels.RemoveAt(lstBoxSeverities.SelectedIndices[num]);
					}
				}
				displayInfo.SeverityLevelNames.RemoveAt(lstBoxSeverities.SelectedIndices[num]);
			}
			lstBoxSeverities.DataSource = null;
			lstBoxSeverities.DataSource = displayInfo.SeverityLevelNames;
			// Called directly, with null arguments, to reapply severity column headers and
			// visibility after the change.
			dgvCategories_DataBindingComplete(sender, null);
		}

		/// <summary>
		/// Swaps the selected name with the one above, reselects it at its new position and swaps
		/// the matching row data. Only a single selection that is not the first item qualifies. For
		/// example, [Minor, Major] with Major selected becomes [Major, Minor] with index 0
		/// selected.
		/// </summary>
		private void btnMoveUp_Click(object sender, EventArgs e)
		{
			if (lstBoxSeverities.SelectedIndices.Count == 1 && lstBoxSeverities.SelectedIndex > 0)
			{
				int selectedIndex = lstBoxSeverities.SelectedIndex;
				string text = displayInfo.SeverityLevelNames[selectedIndex];
				displayInfo.SeverityLevelNames[selectedIndex] = displayInfo.SeverityLevelNames[selectedIndex - 1];
				displayInfo.SeverityLevelNames[selectedIndex - 1] = text;
				lstBoxSeverities.DataSource = null;
				lstBoxSeverities.DataSource = displayInfo.SeverityLevelNames;
				lstBoxSeverities.SelectedIndices.Clear();
				lstBoxSeverities.SelectedIndex = selectedIndex - 1;
				dgvCategories_DataBindingComplete(sender, null);
				changeTheSelectedSeverities(selectedIndex, selectedIndex - 1);
			}
		}

		/// <summary>
		/// Mirror of btnMoveUp_Click: swaps with the name below, allowed only for a single
		/// selection that is not the last item.
		/// </summary>
		private void btnMoveDown_Click(object sender, EventArgs e)
		{
			if (lstBoxSeverities.SelectedIndices.Count == 1 && lstBoxSeverities.SelectedIndex < lstBoxSeverities.Items.Count - 1)
			{
				int selectedIndex = lstBoxSeverities.SelectedIndex;
				string text = displayInfo.SeverityLevelNames[selectedIndex];
				displayInfo.SeverityLevelNames[selectedIndex] = displayInfo.SeverityLevelNames[selectedIndex + 1];
				displayInfo.SeverityLevelNames[selectedIndex + 1] = text;
				lstBoxSeverities.DataSource = null;
				lstBoxSeverities.DataSource = displayInfo.SeverityLevelNames;
				lstBoxSeverities.SelectedIndices.Clear();
				lstBoxSeverities.SelectedIndex = selectedIndex + 1;
				dgvCategories_DataBindingComplete(sender, null);
				changeTheSelectedSeverities(selectedIndex, selectedIndex + 1);
			}
		}

		/// <summary>
		/// Swaps positions idx and p in every row's flags or pairs, keeping row data in the same
		/// order as the reordered names, then rebinds. Modes without severities are left unchanged.
		/// </summary>
		private void changeTheSelectedSeverities(int idx, int p)
		{
			if (mode == LQAMode.OnlySeverityLevels)
			{
				for (int i = 0; i < catSubcatSLOnlyData.Count; i++)
				{
					bool flag5 = catSubcatSLOnlyData[i].UsedSeverityLevels[idx];
					catSubcatSLOnlyData[i].UsedSeverityLevels[idx] = catSubcatSLOnlyData[i].UsedSeverityLevels[p];
					catSubcatSLOnlyData[i].UsedSeverityLevels[p] = flag5;
				}
				BindingSource dataSource = new BindingSource
				{
					AllowNew = true,
					DataSource = catSubcatSLOnlyData
				};
				dgvCategories.DataSource = dataSource;
			}
			else
			{
				if (mode != LQAMode.PenaltyPointsAndSeverityLevels)
				{
					return;
				}
				for (int j = 0; j < catSubcSLPPData.Count; j++)
				{
					SeverityWithPenalty severityWithPenalty = catSubcSLPPData[j].SeveritiesAndPenalites[idx];
					catSubcSLPPData[j].SeveritiesAndPenalites[idx] = catSubcSLPPData[j].SeveritiesAndPenalites[p];
					catSubcSLPPData[j].SeveritiesAndPenalites[p] = severityWithPenalty;
				}
				BindingSource dataSource2 = new BindingSource
				{
					AllowNew = true,
					DataSource = catSubcSLPPData
				};
				dgvCategories.DataSource = dataSource2;
			}
		}

		/// <summary>
		/// Renames the single selected severity to the trimmed text and retitles its grid column at
		/// 2+index, the first two columns being category and subcategory. The selection is restored
		/// after the list box is rebound.
		/// </summary>
		private void btnUpdateSeverity_Click(object sender, EventArgs e)
		{
			if (lstBoxSeverities.SelectedIndices.Count == 1)
			{
				int selectedIndex = lstBoxSeverities.SelectedIndex;
				displayInfo.SeverityLevelNames[selectedIndex] = txtBNewSeverity.Text.Trim();
				lstBoxSeverities.DataSource = null;
				lstBoxSeverities.DataSource = displayInfo.SeverityLevelNames;
				dgvCategories.Columns[2 + selectedIndex].HeaderText = displayInfo.SeverityLevelNames[selectedIndex];
				dgvCategories_DataBindingComplete(sender, null);
				lstBoxSeverities.ClearSelected();
				lstBoxSeverities.SelectedIndex = selectedIndex;
			}
		}

		/// <summary>
		/// Highlights the placeholder row for a new entry and scrolls to the last row so it is
		/// visible.
		/// </summary>
		private void linkLblAddNewCat_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			dgvCategories.Rows[dgvCategories.NewRowIndex].DefaultCellStyle.BackColor = Color.Yellow;
			dgvCategories.FirstDisplayedScrollingRowIndex = dgvCategories.RowCount - 1;
		}

		/// <summary>
		/// Gathers the distinct rows of the selected cells, leaving out the new-row placeholder,
		/// and sorts them ascending, as the removeRows methods require. It then removes them
		/// through the current mode's method and raises ModelEntryDeleted.
		/// </summary>
		private void linkLblRemoveCat_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			List<int> list = new List<int>();
			foreach (DataGridViewCell selectedCell in dgvCategories.SelectedCells)
			{
				if (selectedCell.RowIndex != dgvCategories.NewRowIndex && !list.Contains(selectedCell.RowIndex))
				{
					list.Add(selectedCell.RowIndex);
				}
			}
			list.Sort();
			if (mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
			{
				removeRowsNoPPNoSL(list);
			}
			else if (mode == LQAMode.OnlyPenaltyPoints)
			{
				removeRowsPPOnly(list);
			}
			else if (mode == LQAMode.OnlySeverityLevels)
			{
				removeRowsSLOnly(list);
			}
			else
			{
				removeRowsPPSL(list);
			}
			if (this.ModelEntryDeleted != null)
			{
				this.ModelEntryDeleted();
			}
		}

		/// <summary>
		/// Enables buttons by selection: Move up for a single item that is not first, Move down for
		/// a single item that is not last, Remove for any selection, and Update for exactly one
		/// item. A single selection also copies its name into the text box for editing.
		/// </summary>
		private void lstBoxSeverities_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lstBoxSeverities.SelectedIndices.Count == 1)
			{
				if (lstBoxSeverities.SelectedIndex > 0)
				{
					btnMoveUp.Enabled = true;
				}
				else
				{
					btnMoveUp.Enabled = false;
				}
				if (lstBoxSeverities.SelectedIndex < lstBoxSeverities.Items.Count - 1)
				{
					btnMoveDown.Enabled = true;
				}
				else
				{
					btnMoveDown.Enabled = false;
				}
			}
			else
			{
				btnMoveDown.Enabled = (btnMoveUp.Enabled = false);
			}
			if (lstBoxSeverities.SelectedIndices.Count > 0)
			{
				btnRemove.Enabled = true;
			}
			else
			{
				btnRemove.Enabled = false;
			}
			if (lstBoxSeverities.SelectedIndices.Count == 1)
			{
				btnUpdateSeverity.Enabled = true;
			}
			else
			{
				btnUpdateSeverity.Enabled = false;
			}
			if (lstBoxSeverities.SelectedIndices.Count == 1)
			{
				txtBNewSeverity.Text = (string)lstBoxSeverities.SelectedValue;
			}
			else
			{
				txtBNewSeverity.Text = "";
			}
		}

		/// <summary>
		/// Disabling the list box unbinds it so it shows no names; enabling it rebinds
		/// displayInfo's list.
		/// </summary>
		private void lstBoxSeverities_EnabledChanged(object sender, EventArgs e)
		{
			if (lstBoxSeverities.Enabled && displayInfo != null)
			{
				lstBoxSeverities.DataSource = displayInfo.SeverityLevelNames;
			}
			else
			{
				lstBoxSeverities.DataSource = null;
			}
		}

		/// <summary>
		/// Runs on every rebind, including the null step. In a severity mode the grid is read-only
		/// while no name exists, and the name-editing buttons follow whether any name exists.
		/// </summary>
		private void lstBoxSeverities_DataSourceChanged(object sender, EventArgs e)
		{
			if (mode == LQAMode.OnlySeverityLevels || mode == LQAMode.PenaltyPointsAndSeverityLevels)
			{
				dgvCategories.ReadOnly = displayInfo.SeverityLevelNames.Count == 0;
			}
			if (displayInfo.SeverityLevelNames.Count > 0)
			{
				SetEnableForSeverityNames(true);
			}
			else
			{
				SetEnableForSeverityNames(false);
			}
		}

		/// <summary>
		/// Shows placeholders for empty penalty cells on existing rows: "---" in
		/// PenaltyPointsAndSeverityLevels mode and "0" in OnlyPenaltyPoints mode. CellValidating
		/// skips "---", so the placeholder is never parsed as a number.
		/// </summary>
		private void dgvCategories_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (mode == LQAMode.PenaltyPointsAndSeverityLevels)
			{
				if (e.ColumnIndex >= 2 && e.RowIndex < dgvCategories.NewRowIndex && e.Value == null)
				{
					e.Value = "---";
				}
			}
			else if (mode == LQAMode.OnlyPenaltyPoints && e.ColumnIndex >= 2 && e.RowIndex < dgvCategories.NewRowIndex && e.Value == null)
			{
				e.Value = "0";
			}
		}

		/// <summary>
		/// In OnlySeverityLevels mode the generated severity columns begin at index 2 and run up to
		/// MaximalNrOfSeverities. The first columns are shown and titled with the names, and the
		/// rest are hidden. For example, three names and a maximum of 10 show columns 2 to 4 and
		/// hide 5 to 11. Other modes are left as they are.
		/// </summary>
		private void dgvCategories_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
		{
			if (mode == LQAMode.OnlySeverityLevels)
			{
				for (int i = 2; i < 2 + displayInfo.SeverityLevelNames.Count; i++)
				{
					dgvCategories.Columns[i].Visible = true;
					dgvCategories.Columns[i].HeaderText = displayInfo.SeverityLevelNames[i - 2];
				}
				for (int j = 2 + displayInfo.SeverityLevelNames.Count; j < 2 + LQAModelCategorySubCategorySeverityLevelsDisplayInfo.MaximalNrOfSeverities; j++)
				{
					dgvCategories.Columns[j].Visible = false;
				}
			}
		}

		/// <summary>
		/// An empty handler keeps the grid from showing its default error dialog when a cell value
		/// cannot be converted or formatted.
		/// </summary>
		private void dgvCategories_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
		}

		/// <summary>
		/// In OnlySeverityLevels mode, makes sure the entered row has a flag list. When the list
		/// has no rows yet, a blank row with every level marked used is added so the grid has data
		/// to edit.
		/// </summary>
		private void dgvCategories_RowEnter(object sender, DataGridViewCellEventArgs e)
		{
			actualRow = dgvCategories.Rows[e.RowIndex];
			if (mode == LQAMode.OnlySeverityLevels)
			{
				if (catSubcatSLOnlyData.Count > 0)
				{
					if (e.RowIndex >= 0 && e.RowIndex < catSubcatSLOnlyData.Count)
					{
						if (catSubcatSLOnlyData[e.RowIndex].UsedSeverityLevels == null)
						{
							catSubcatSLOnlyData[e.RowIndex].UsedSeverityLevels = new List<bool>();
						}
						if (e.RowIndex == dgvCategories.NewRowIndex)
						{
							foreach (string severityLevelName in displayInfo.SeverityLevelNames)
							{
								catSubcatSLOnlyData[e.RowIndex].UsedSeverityLevels.Add(item: true);
							}
						}
					}
				}
				else
				{
					List<bool> list = new List<bool>();
					foreach (string severityLevelName2 in displayInfo.SeverityLevelNames)
					{
						list.Add(item: true);
					}
					catSubcatSLOnlyData.Add(new LQAModelCategorySubCategorySeverityLevelsDisplayInfo("", "", list, ""));
				}
			}
		}

		/// <summary>
		/// Every committed row triggers a full revalidation of all rows through validateContent.
		/// </summary>
		private void dgvCategories_RowValidated(object sender, DataGridViewCellEventArgs e)
		{
			validateContent(e);
		}

		/// <summary>
		/// Validates every row of the current mode, except that OnlySeverityLevels mode validates
		/// only when the row being left has a category. Rows are marked red or white, and valid
		/// entries are added to a fresh model. At the end that model becomes both displayInfo and
		/// the container's model. Rows with errors do not add entries, so they are missing from the
		/// stored model until fixed.
		/// </summary>
		private void validateContent(DataGridViewCellEventArgs e)
		{
			lastValidatedCell = e;
			// Nothing is checked or rebuilt while the first column of the validated row is empty.
			if (dgvCategories[0, e.RowIndex].Value == null || !(dgvCategories[0, e.RowIndex].Value.ToString() != ""))
			{
				return;
			}
			newModel = new RentaZo.CoreStructures.LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(), displayInfo.SeverityLevelsUsed, displayInfo.UsePenaltyPoints, displayInfo.SeverityLevelNames, displayInfo.RequiresReviewerCommenting);
			if (mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
			{
				// The comment box holds the comment of the row being left, so it is saved into
				// that row before the check.
				if (e.RowIndex < catSubcatNoPPNoSLData.Count)
				{
					catSubcatNoPPNoSLData[e.RowIndex].Comment = txtBComment.Text;
				}
				bool flag = false;
				List<string> list = new List<string>();
				// Categories that appear both with and without a subcategory; their rows without a
				// subcategory are the ones flagged.
				list = problematicCategoriesNoPPNoSL();
				for (int i = 0; i < catSubcatNoPPNoSLData.Count; i++)
				{
					if (i >= dgvCategories.NewRowIndex || catSubcatNoPPNoSLData[i].Category == null)
					{
						continue;
					}
					if (list.Contains(catSubcatNoPPNoSLData[i].Category) && (catSubcatNoPPNoSLData[i].Subcategory == null || catSubcatNoPPNoSLData[i].Subcategory == ""))
					{
						setErrorOnDGVRow(inconsistentUseOfSubcategoriesErrorDescriptor, Color.PaleVioletRed, i);
						// AddModelEnrty returning false is treated as a duplicate
						// category/subcategory pair.
						flag = true;
					}
					else if (!newModel.AddModelEnrty(catSubcatNoPPNoSLData[i].Category, catSubcatNoPPNoSLData[i].Subcategory, catSubcatNoPPNoSLData[i].Comment, -1, -1))
					{
						string p = RentaZoResourceManager.Instance.GetString("LQAModelEditor.SameEntryExists");
						setErrorOnDGVRow(p, Color.PaleVioletRed, i);
						flag = true;
					}
					else
					{
						setErrorOnDGVRow("", Color.White, i);
					}
				}
				allValuesAreValidOnThisCtrl = !flag;
				if (this.ConsistencyProblem != null)
				{
					this.ConsistencyProblem(allValuesAreValidOnThisCtrl && areEntriesValidOnMappingCtrl && areEntriesValidOnPFCtrl);
				}
			}
			else if (mode == LQAMode.OnlyPenaltyPoints)
			{
				if (e.RowIndex < catSubcatPPOnlyData.Count)
				{
					catSubcatPPOnlyData[e.RowIndex].Comment = txtBComment.Text;
				}
				bool flag2 = false;
				List<string> list2 = problematicCategoriesPPOnly();
				for (int j = 0; j < catSubcatPPOnlyData.Count; j++)
				{
					if (catSubcatPPOnlyData[j].Category == null || catSubcatPPOnlyData[j].Category == "")
					{
						setErrorOnDGVRow(generalErrorDescriptor, Color.PaleVioletRed, j);
						flag2 = true;
					}
					else if (list2.Contains(catSubcatPPOnlyData[j].Category) && (catSubcatPPOnlyData[j].Subcategory == null || catSubcatPPOnlyData[j].Subcategory == ""))
					{
						setErrorOnDGVRow(inconsistentUseOfSubcategoriesErrorDescriptor, Color.PaleVioletRed, j);
						flag2 = true;
					}
					else if (!newModel.AddModelEnrty(catSubcatPPOnlyData[j].Category, catSubcatPPOnlyData[j].Subcategory, catSubcatPPOnlyData[j].Comment, -1, int.Parse(catSubcatPPOnlyData[j].PenaltyPoints)))
					{
						string p2 = RentaZoResourceManager.Instance.GetString("LQAModelEditor.CannotSaveErrorText");
						setErrorOnDGVRow(p2, Color.PaleVioletRed, j);
						flag2 = true;
					}
					else
					{
						setErrorOnDGVRow("", Color.White, j);
					}
				}
				allValuesAreValidOnThisCtrl = !flag2;
				if (this.ConsistencyProblem != null)
				{
					this.ConsistencyProblem(!flag2 && areEntriesValidOnMappingCtrl && areEntriesValidOnPFCtrl);
				}
			}
			else if (mode == LQAMode.OnlySeverityLevels)
			{
				bool flag3 = true;
				if (e.RowIndex < catSubcatSLOnlyData.Count && catSubcatSLOnlyData[e.RowIndex].Category != null)
				{
					catSubcatSLOnlyData[e.RowIndex].Comment = txtBComment.Text;
					bool flag4 = true;
					List<string> list3 = new List<string>();
					list3 = problematicCategoriesSLOnly();
					for (int k = 0; k < catSubcatSLOnlyData.Count; k++)
					{
						if (list3.Contains(catSubcatSLOnlyData[k].Category) && (catSubcatSLOnlyData[k].Subcategory == null || catSubcatSLOnlyData[k].Subcategory == ""))
						{
							setErrorOnDGVRow(inconsistentUseOfSubcategoriesErrorDescriptor, Color.PaleVioletRed, k);
							flag4 = false;
						}
						else
						{
							flag4 = true;
							int num = 0;
							for (int l = 0; l < catSubcatSLOnlyData[k].UsedSeverityLevels.Count; l++)
							{
								if (catSubcatSLOnlyData[k].UsedSeverityLevels[l])
								{
									num++;
									// Each used level adds its own entry. For example, flags
									// [true,false,true] add entries with indices 0 and 2. A row
									// with no used level is an error.
									flag4 = flag4 && newModel.AddModelEnrty(catSubcatSLOnlyData[k].Category, catSubcatSLOnlyData[k].Subcategory, catSubcatSLOnlyData[k].Comment, l, -1);
								}
							}
							if (num == 0)
							{
								flag4 = false;
							}
						}
						// flag3 stays true only if every row passes; the per-row marking follows
						// in the next step.
						flag3 &= flag4;
						if (!flag4)
						{
							setErrorOnDGVRow(generalErrorDescriptor, Color.PaleVioletRed, k);
						}
						else
						{
							setErrorOnDGVRow("", Color.White, k);
						}
					}
					allValuesAreValidOnThisCtrl = flag3;
					if (this.ConsistencyProblem != null)
					{
						this.ConsistencyProblem(flag3 && areEntriesValidOnMappingCtrl && areEntriesValidOnPFCtrl);
					}
				}
			}
			else
			{
				if (e.RowIndex < catSubcSLPPData.Count)
				{
					catSubcSLPPData[e.RowIndex].Comment = txtBComment.Text;
				}
				bool flag5 = false;
				List<string> list4 = new List<string>();
				list4 = problematicCategoriesPPSL();
				for (int m = 0; m < catSubcSLPPData.Count; m++)
				{
					// Rows with no category, subcategory or pair list are skipped; these are blank
					// rows the grid created.
					if (catSubcSLPPData[m].Category == null && catSubcSLPPData[m].Subcategory == null && catSubcSLPPData[m].SeveritiesAndPenalites == null)
					{
						continue;
					}
					if (catSubcSLPPData[m].Category == null || catSubcSLPPData[m].Category == "")
					{
						setErrorOnDGVRow(generalErrorDescriptor, Color.PaleVioletRed, m);
						flag5 = true;
					}
					else if (list4.Contains(catSubcSLPPData[m].Category) && (catSubcSLPPData[m].Subcategory == null || catSubcSLPPData[m].Subcategory == ""))
					{
						setErrorOnDGVRow(inconsistentUseOfSubcategoriesErrorDescriptor, Color.PaleVioletRed, m);
						flag5 = true;
					}
					else
					{
						int num2 = 0;
						for (int n = 0; n < catSubcSLPPData[m].SeveritiesAndPenalites.Count; n++)
						{
							int num3 = -1;
							int num4 = -1;
							if (catSubcSLPPData[m].SeveritiesAndPenalites[n].SeverityIdx != -1)
							{
								num3 = catSubcSLPPData[m].SeveritiesAndPenalites[n].SeverityIdx;
								num4 = catSubcSLPPData[m].SeveritiesAndPenalites[n].PenaltyPoint;
							}
							// Pairs whose penalty is -1 are unused levels and are skipped without
							// counting; a pair with severity index -1 marks the row as an error.
							if (num3 != -1 && catSubcSLPPData[m].Category != null)
							{
								if (num4 != -1)
								{
									num2++;
									if (!newModel.AddModelEnrty(catSubcSLPPData[m].Category, catSubcSLPPData[m].Subcategory, catSubcSLPPData[m].Comment, num3, num4))
									{
										setErrorOnDGVRow(generalErrorDescriptor, Color.PaleVioletRed, m);
										flag5 = true;
									}
									else
									{
										setErrorOnDGVRow("", Color.White, m);
									}
								}
							}
							else
							{
								setErrorOnDGVRow(generalErrorDescriptor, Color.PaleVioletRed, m);
								flag5 = true;
							}
						}
						// A row where every level is unused adds nothing to the model, so it is
						// flagged.
						if (num2 == 0)
						{
							setErrorOnDGVRow(generalErrorDescriptor, Color.PaleVioletRed, m);
							flag5 = true;
						}
					}
				}
				allValuesAreValidOnThisCtrl = !flag5;
				if (this.ConsistencyProblem != null)
				{
					this.ConsistencyProblem(!flag5 && areEntriesValidOnMappingCtrl && areEntriesValidOnPFCtrl);
				}
			}
			// Mapping and pass/fail criterion come from the model being replaced, as validation
			// builds only the entries.
			newModel.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
			newModel.QAtoLQAMapping = containerControl.BackgroundModel.QAtoLQAMapping;
			displayInfo = new LQADisplayInfo(newModel);
			containerControl.BackgroundModel = newModel;
		}

		/// <summary>
		/// Returns the categories that appear both with and without a subcategory, once per row
		/// that has a subcategory, so names can repeat; callers only use Contains. For example,
		/// rows (A,""), (A,"x"), (B,"") give [A].
		/// </summary>
		private List<string> problematicCategoriesNoPPNoSL()
		{
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			foreach (LQAModelCategorysubCategoryDisplayInfo item in catSubcatNoPPNoSLData)
			{
				if (item.Category != null && item.Category != "" && (item.Subcategory == null || item.Subcategory == ""))
				{
					list.Add(item.Category);
				}
			}
			list = list.Distinct().ToList();
			foreach (LQAModelCategorysubCategoryDisplayInfo item2 in catSubcatNoPPNoSLData)
			{
				if (list.Contains(item2.Category) && item2.Subcategory != null && item2.Subcategory != "")
				{
					list2.Add(item2.Category);
				}
			}
			return list2;
		}

		/// <summary>
		/// Same rule as problematicCategoriesNoPPNoSL, applied to OnlyPenaltyPoints rows.
		/// </summary>
		private List<string> problematicCategoriesPPOnly()
		{
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			foreach (LQAModelCategorysubCategoryPenaltyPointsDisplayInfo item in catSubcatPPOnlyData)
			{
				if (item.Category != null && item.Category != "" && (item.Subcategory == null || item.Subcategory == ""))
				{
					list.Add(item.Category);
				}
			}
			list = list.Distinct().ToList();
			foreach (LQAModelCategorysubCategoryPenaltyPointsDisplayInfo item2 in catSubcatPPOnlyData)
			{
				if (list.Contains(item2.Category) && item2.Subcategory != null && item2.Subcategory != "")
				{
					list2.Add(item2.Category);
				}
			}
			return list2;
		}

		/// <summary>
		/// Rebuilds the container's model with the new commenting flag, because the flag is a
		/// constructor argument; entries, mapping and criterion are copied over.
		/// </summary>
		private void cBoxRequireCommentingOnErrors_CheckedChanged(object sender, EventArgs e)
		{
			displayInfo.RequiresReviewerCommenting = cBoxRequireCommentingOnErrors.Checked;
			RentaZo.CoreStructures.LQAModel lQAModel = new RentaZo.CoreStructures.LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(), displayInfo.SeverityLevelsUsed, displayInfo.UsePenaltyPoints, displayInfo.SeverityLevelNames, displayInfo.RequiresReviewerCommenting);
			foreach (ModelEntry modelEntry in containerControl.BackgroundModel.GetModelEntries())
			{
				foreach (SeverityWithPenalty item in modelEntry.CatSubcatDescriptor.SeveritiesAndPenalties)
				{
					lQAModel.AddModelEnrty(modelEntry.CategoryName, modelEntry.SubcategoryName, modelEntry.CatSubcatDescriptor.ErrorCategoryComment, item.SeverityIdx, item.PenaltyPoint);
				}
			}
			lQAModel.QAtoLQAMapping = containerControl.BackgroundModel.QAtoLQAMapping;
			lQAModel.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
			containerControl.BackgroundModel = lQAModel;
		}

		/// <summary>
		/// Same rule as problematicCategoriesNoPPNoSL, applied to OnlySeverityLevels rows.
		/// </summary>
		private List<string> problematicCategoriesSLOnly()
		{
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			foreach (LQAModelCategorySubCategorySeverityLevelsDisplayInfo item in catSubcatSLOnlyData)
			{
				if (item.Category != null && item.Category != "" && (item.Subcategory == null || item.Subcategory == ""))
				{
					list.Add(item.Category);
				}
			}
			list = list.Distinct().ToList();
			foreach (LQAModelCategorySubCategorySeverityLevelsDisplayInfo item2 in catSubcatSLOnlyData)
			{
				if (list.Contains(item2.Category) && item2.Subcategory != null && item2.Subcategory != "")
				{
					list2.Add(item2.Category);
				}
			}
			return list2;
		}

		/// <summary>
		/// Same rule, applied to PenaltyPointsAndSeverityLevels rows.
		/// </summary>
		private List<string> problematicCategoriesPPSL()
		{
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			foreach (LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo item in catSubcSLPPData)
			{
				if (item.Category != null && item.Category != "" && (item.Subcategory == null || item.Subcategory == ""))
				{
					list.Add(item.Category);
				}
			}
			list = list.Distinct().ToList();
			foreach (LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo item2 in catSubcSLPPData)
			{
				if (list.Contains(item2.Category) && item2.Subcategory != null && item2.Subcategory != "")
				{
					list2.Add(item2.Category);
				}
			}
			return list2;
		}

		/// <summary>
		/// In OnlySeverityLevels mode a click on a severity cell flips it at once. If the clicked
		/// row below the first has no category, it takes the category of the row above, so
		/// subcategories can be added under the same category quickly.
		/// </summary>
		private void dgvCategories_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (mode == LQAMode.OnlySeverityLevels && e.ColumnIndex >= 2 && e.RowIndex >= 0)
			{
				oneClickOnly(e.ColumnIndex, e.RowIndex);
				if (e.RowIndex > 0 && (dgvCategories[0, e.RowIndex].EditedFormattedValue == null || !(dgvCategories[0, e.RowIndex].EditedFormattedValue.ToString() != "")) && e.RowIndex > 0)
				{
					dgvCategories[0, e.RowIndex].Value = dgvCategories[0, e.RowIndex - 1].Value;
				}
			}
		}

		/// <summary>
		/// With exactly one cell selected, the comment box shows that row's comment from the
		/// current mode's list. With several cells selected the box is left as it is.
		/// </summary>
		private void dgvCategories_SelectionChanged(object sender, EventArgs e)
		{
			int num = -1;
			if (dgvCategories.SelectedCells.Count != 1)
			{
				return;
			}
			num = dgvCategories.SelectedCells[0].RowIndex;
			if (mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
			{
				if (num >= 0 && num < catSubcatNoPPNoSLData.Count)
				{
					txtBComment.Text = catSubcatNoPPNoSLData[num].Comment;
				}
				return;
			}
			if (mode == LQAMode.OnlyPenaltyPoints)
			{
				if (num >= 0 && num < catSubcatPPOnlyData.Count)
				{
					txtBComment.Text = catSubcatPPOnlyData[num].Comment;
				}
				return;
			}
			if (mode == LQAMode.OnlySeverityLevels)
			{
				if (num >= 0 && num < catSubcatSLOnlyData.Count)
				{
					txtBComment.Text = catSubcatSLOnlyData[num].Comment;
				}
				return;
			}
			if (num >= 0 && num < catSubcSLPPData.Count)
			{
				txtBComment.Text = catSubcSLPPData[num].Comment;
			}
		}

		/// <summary>
		/// Clears the comment box and fills it from the first added row when that row has data in
		/// the current mode's list.
		/// </summary>
		private void dgvCategories_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			txtBComment.Clear();
			if (mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
			{
				if (e.RowIndex >= 0 && e.RowIndex < catSubcatNoPPNoSLData.Count)
				{
					txtBComment.Text = catSubcatNoPPNoSLData[e.RowIndex].Comment;
				}
			}
			else if (mode == LQAMode.OnlyPenaltyPoints)
			{
				if (e.RowIndex >= 0 && e.RowIndex < catSubcatPPOnlyData.Count)
				{
					txtBComment.Text = catSubcatPPOnlyData[e.RowIndex].Comment;
				}
			}
			else if (mode == LQAMode.OnlySeverityLevels)
			{
				if (e.RowIndex >= 0 && e.RowIndex < catSubcatSLOnlyData.Count)
				{
					txtBComment.Text = catSubcatSLOnlyData[e.RowIndex].Comment;
				}
			}
			else if (e.RowIndex >= 0 && e.RowIndex < catSubcSLPPData.Count)
			{
				txtBComment.Text = catSubcSLPPData[e.RowIndex].Comment;
			}
		}

		/// <summary>
		/// For the subcategory column, focus and text handlers are detached before being attached
		/// again, so the grid's reused editing control never carries duplicate handlers. In
		/// PenaltyPointsAndSeverityLevels mode a row without pairs gets (i,0) for every name.
		/// Penalty combos switch to DropDown so the user can type numbers that are not in the list
		/// yet.
		/// </summary>
		private void dgvCategories_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			if (dgvCategories.CurrentCell.ColumnIndex == 1)
			{
				e.CellStyle.BackColor = Color.White;
				TextBox textBox = e.Control as TextBox;
				textBox.GotFocus -= tb_FocusColor;
				textBox.GotFocus += tb_FocusColor;
				textBox.LostFocus -= tb_FocusColor;
				textBox.LostFocus += tb_FocusColor;
				textBox.TextChanged -= LQAModelEditorControl_TextChanged;
				textBox.TextChanged += LQAModelEditorControl_TextChanged;
			}
			if (mode == LQAMode.PenaltyPointsAndSeverityLevels)
			{
				if (catSubcSLPPData[dgvCategories.CurrentCell.RowIndex].SeveritiesAndPenalites == null)
				{
					catSubcSLPPData[dgvCategories.CurrentCell.RowIndex].SeveritiesAndPenalites = new List<SeverityWithPenalty>();
					int num = 0;
					foreach (string severityLevelName in displayInfo.SeverityLevelNames)
					{
						catSubcSLPPData[dgvCategories.CurrentCell.RowIndex].SeveritiesAndPenalites.Add(new SeverityWithPenalty(num++, 0));
					}
				}
				if (dgvCategories.CurrentCell.ColumnIndex >= 2 && e.Control is ComboBox comboBox)
				{
					comboBox.DropDownStyle = ComboBoxStyle.DropDown;
				}
			}
		}

		/// <summary>
		/// Trims category and subcategory text as it is committed. Penalty cells must hold
		/// non-negative integers: an invalid value in PenaltyPointsAndSeverityLevels mode shows a
		/// message, marks the row, cancels the edit and reports inconsistency. The
		/// OnlyPenaltyPoints penalty column at index 2 is checked the same way, without the message
		/// box.
		/// </summary>
		private void dgvCategories_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			if (e.ColumnIndex == 0 || e.ColumnIndex == 1)
			{
				if (dgvCategories.EditingControl != null)
				{
					dgvCategories.EditingControl.Text = e.FormattedValue.ToString().Trim();
				}
			}
			if (mode == LQAMode.PenaltyPointsAndSeverityLevels && e.RowIndex < dgvCategories.NewRowIndex && displayInfo.SeverityLevelNames.Count > 0 && dgvCategories.CurrentCell.ColumnIndex >= 2 && e.FormattedValue.ToString() != "---")
			{
				int newPenValue = -1;
				if (!int.TryParse(e.FormattedValue.ToString(), out newPenValue) || newPenValue < 0)
				{
					string p = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.InvalidNumber.Text");
					string caption = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.InvalidNumber.Caption");
					MessageBox.Show(this, p, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					setErrorOnDGVRow(p, Color.PaleVioletRed, e.RowIndex);
					e.Cancel = true;
					if (this.ConsistencyProblem != null)
					{
						this.ConsistencyProblem(false);
					}
				}
				else
				{
					dgvCategories[e.ColumnIndex, e.RowIndex].Style.BackColor = Color.White;
					DataGridViewComboBoxColumn dataGridViewComboBoxColumn = dgvCategories.Columns[e.ColumnIndex] as DataGridViewComboBoxColumn;
					// A new valid number is added to the shared choices and the column is rebound
					// before the value is committed, so the combo cell can hold it.
					if (bindingSourceForSevPens.FindAll((PenPointSevLevelDisplayInfo element) => element.Point == newPenValue.ToString(CultureInfo.InvariantCulture)).Count == 0)
					{
						bindingSourceForSevPens.Add(new PenPointSevLevelDisplayInfo(visible: true, newPenValue));
						bindingSourceForSevPens.Sort();
						dataGridViewComboBoxColumn.DataSource = bindingSourceForSevPens;
						dgvCategories.CommitEdit(DataGridViewDataErrorContexts.Commit);
						dgvCategories[e.ColumnIndex, e.RowIndex].Value = e.FormattedValue;
					}
					// Stores the value in the row's pair for this column. For example, typing 7 in
					// column 3 sets pair 1 to (1,7).
					SeverityWithPenalty item = new SeverityWithPenalty(e.ColumnIndex - 2, int.Parse(e.FormattedValue.ToString(), CultureInfo.InvariantCulture));
					catSubcSLPPData[e.RowIndex].SeveritiesAndPenalites[e.ColumnIndex - 2] = item;
					if (this.ConsistencyProblem != null)
					{
						// Only the sibling controls' flags are combined here; the rows of this
						// grid are checked again on RowValidated.
						this.ConsistencyProblem(areEntriesValidOnMappingCtrl && areEntriesValidOnPFCtrl);
					}
				}
			}
			if (mode != LQAMode.OnlyPenaltyPoints || e.ColumnIndex != 2 || e.RowIndex == dgvCategories.NewRowIndex)
			{
				return;
			}
			int num = -1;
			if (!int.TryParse(dgvCategories[e.ColumnIndex, e.RowIndex].EditedFormattedValue.ToString(), out num) || num < 0)
			{
				e.Cancel = true;
				string string2 = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.InvalidNumericValueForPenaltyPoint");
				setErrorOnDGVRow(string2, Color.PaleVioletRed, e.RowIndex);
			}
			else
			{
				setErrorOnDGVRow("", Color.White, e.RowIndex);
			}
		}

		/// <summary>
		/// Marks an existing row with a missing category, or in OnlyPenaltyPoints mode a missing
		/// penalty, and reports inconsistency. The row change is not cancelled, so the user can
		/// still move on.
		/// </summary>
		private void dgvCategories_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
		{
			if (mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
			{
				if (e.RowIndex != dgvCategories.NewRowIndex && e.RowIndex < catSubcatNoPPNoSLData.Count && (catSubcatNoPPNoSLData[e.RowIndex].Category == null || catSubcatNoPPNoSLData[e.RowIndex].Category == ""))
				{
					string p = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.MissingCategory");
					setErrorOnDGVRow(p, Color.PaleVioletRed, e.RowIndex);
					if (this.ConsistencyProblem != null)
					{
						this.ConsistencyProblem(false);
					}
				}
			}
			else if (mode == LQAMode.OnlyPenaltyPoints)
			{
				if (e.RowIndex != dgvCategories.NewRowIndex && e.RowIndex < catSubcatPPOnlyData.Count && (catSubcatPPOnlyData[e.RowIndex].Category == null || catSubcatPPOnlyData[e.RowIndex].Category == "" || catSubcatPPOnlyData[e.RowIndex].PenaltyPoints == null))
				{
					string p2 = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.CatPPMissing");
					setErrorOnDGVRow(p2, Color.PaleVioletRed, e.RowIndex);
					if (this.ConsistencyProblem != null)
					{
						this.ConsistencyProblem(false);
					}
				}
			}
		}

		/// <summary>
		/// Leaving an empty category cell on an existing row marks the row and reports
		/// inconsistency at once, before row validation.
		/// </summary>
		private void dgvCategories_CellLeave(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex == 0 && e.RowIndex < dgvCategories.NewRowIndex && (dgvCategories[e.ColumnIndex, e.RowIndex].EditedFormattedValue == null || !(dgvCategories[e.ColumnIndex, e.RowIndex].EditedFormattedValue.ToString() != "")))
			{
				string p = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.CellLeaveEmptyCategory");
				setErrorOnDGVRow(p, Color.PaleVioletRed, e.RowIndex);
				if (this.ConsistencyProblem != null)
				{
					this.ConsistencyProblem(false);
				}
			}
		}

		/// <summary>
		/// Routes content clicks in OnlySeverityLevels mode through the same one-click toggle logic
		/// as dgvCategories_CellClick.
		/// </summary>
		private void dgvCategories_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if (mode == LQAMode.OnlySeverityLevels)
			{
				dgvCategories_CellClick(sender, e);
			}
		}

		/// <summary>
		/// Clears the red duplicate-name highlight as soon as the user edits the text.
		/// </summary>
		private void txtBNewSeverity_TextChanged(object sender, EventArgs e)
		{
			txtBNewSeverity.BackColor = Color.White;
		}

		/// <summary>
		/// Keeps the subcategory editor white on focus changes, hiding any error colour on that
		/// cell while it is being edited.
		/// </summary>
		private void tb_FocusColor(object sender, EventArgs e)
		{
			(sender as TextBox).BackColor = Color.White;
		}

		/// <summary>
		/// Clears the error colour of the cell being edited. When a subcategory is typed on a row
		/// with no category, the category of the row above is copied in, if that row has one. For
		/// example, typing in row 3 with row 2 set to "Style" gives row 3 the category "Style".
		/// </summary>
		private void LQAModelEditorControl_TextChanged(object sender, EventArgs e)
		{
			dgvCategories.CurrentCell.Style.BackColor = Color.White;
			int rowIndex = dgvCategories.CurrentCell.RowIndex;
			int columnIndex = dgvCategories.CurrentCell.ColumnIndex;
			if (rowIndex <= dgvCategories.NewRowIndex && columnIndex == 1 && dgvCategories[columnIndex, rowIndex].EditedFormattedValue.ToString() != "" && (dgvCategories[0, rowIndex].Value == null || !(dgvCategories[0, rowIndex].Value.ToString() != "")) && rowIndex > 0 && dgvCategories[0, rowIndex - 1].Value != null && dgvCategories[0, rowIndex - 1].Value.ToString() != "")
			{
				dgvCategories[0, rowIndex].Value = dgvCategories[0, rowIndex - 1].Value;
			}
		}

		/// <summary>
		/// Reads the checkbox's current edited value and writes the opposite, so a single click
		/// flips the flag without first entering edit mode.
		/// </summary>
		private void oneClickOnly(int columnIdx, int rowIdx)
		{
			if (mode == LQAMode.OnlySeverityLevels && columnIdx >= 2)
			{
				DataGridViewCheckBoxCell dataGridViewCheckBoxCell = dgvCategories[columnIdx, rowIdx] as DataGridViewCheckBoxCell;
				bool flag5 = (bool)dataGridViewCheckBoxCell.EditingCellFormattedValue;
				dgvCategories[columnIdx, rowIdx].Value = !flag5;
			}
		}

		/// <summary>
		/// Acts only when the grid is read-only because a severity mode has no names yet; it then
		/// explains why and moves focus to the new-severity text box.
		/// </summary>
		private void dgvCategories_Click(object sender, EventArgs e)
		{
			if (!dgvCategories.ReadOnly || displayInfo.SeverityLevelNames.Count != 0)
			{
				return;
			}
			if ((mode == LQAMode.OnlySeverityLevels || mode == LQAMode.PenaltyPointsAndSeverityLevels) && displayInfo.SeverityLevelNames.Count == 0)
			{
				string p = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.MissingSeverities.Text");
				string caption = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.MissingSeverities.Caption");
				MessageBox.Show(this, p, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				txtBNewSeverity.Focus();
			}
		}

		/// <summary>
		/// With AutoCheck off, a click does nothing by itself; the checkbox changes state only
		/// through warnBeforeChangeChecked.
		/// </summary>
		private void cBoxUsePenaltyPoints_Click(object sender, EventArgs e)
		{
			warnBeforeChangeChecked(cBoxUsePenaltyPoints);
		}

		private void cBoxUSeSeverityLevels_Click(object sender, EventArgs e)
		{
			warnBeforeChangeChecked(cBoxUSeSeverityLevels);
		}

		/// <summary>
		/// Lays the controls out from the current client size. The severity group sits 8 pixels
		/// right of the settings group, the links sit in the bottom corners, and the comment box
		/// sits above the links. The grid fills the space between the settings group and the
		/// comment box. The anchors then make each control follow resizing.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			grBoxErrorSeverity.Location = new Point(grBoxSettings.Right + 8, grBoxSettings.Top);
			grBoxErrorSeverity.Size = new Size(ClientRectangle.Width - grBoxErrorSeverity.Left, grBoxSettings.Height);
			grBoxErrorSeverity.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			linkLblAddNewCat.Location = new Point(4, ClientRectangle.Height - linkLblAddNewCat.Height - 4);
			linkLblAddNewCat.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
			linkLblRemoveCat.Location = new Point(ClientRectangle.Width - linkLblRemoveCat.Width - 4, ClientRectangle.Height - linkLblRemoveCat.Height - 4);
			linkLblRemoveCat.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			txtBComment.Location = new Point(0, linkLblAddNewCat.Top - txtBComment.Height - 4);
			txtBComment.Size = new Size(ClientRectangle.Width, txtBComment.Height);
			txtBComment.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
			dgvCategories.Location = new Point(0, grBoxSettings.Bottom + 4);
			dgvCategories.Size = new Size(ClientRectangle.Width, txtBComment.Top - dgvCategories.Top - 8);
			dgvCategories.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Top;
		}

		/// <summary>
		/// Standard pattern: designer components are disposed only on explicit disposal, before the
		/// base class cleans up.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer setup. The two mode checkboxes have AutoCheck off so clicks go through
		/// warnBeforeChangeChecked. The grid enters edit mode on cell entry, which lets the
		/// editing-control handlers run on the first click. The list box allows multiple selection,
		/// which the multi-index loops in btnRemove_Click rely on.
		/// </summary>
		private void InitializeComponent()
		{
			dgvCategories = new DataGridView();
			cBoxUSeSeverityLevels = new CheckBox();
			cBoxRequireCommentingOnErrors = new CheckBox();
			cBoxUsePenaltyPoints = new CheckBox();
			grBoxSettings = new GroupBox();
			btnMoveUp = new Button();
			btnMoveDown = new Button();
			lstBoxSeverities = new ListBox();
			txtBNewSeverity = new TextBox();
			btnAddSeverity = new Button();
			btnRemove = new Button();
			lblEnterSeverities = new Label();
			grBoxErrorSeverity = new GroupBox();
			btnUpdateSeverity = new Button();
			txtBComment = new TextBox();
			linkLblRemoveCat = new LinkLabelEx();
			linkLblAddNewCat = new LinkLabelEx();
			((ISupportInitialize)dgvCategories).BeginInit();
			grBoxSettings.SuspendLayout();
			grBoxErrorSeverity.SuspendLayout();
			SuspendLayout();
			dgvCategories.AllowUserToDeleteRows = false;
			dgvCategories.AllowUserToResizeRows = false;
			dgvCategories.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			dgvCategories.BackgroundColor = SystemColors.Window;
			dgvCategories.BorderStyle = BorderStyle.Fixed3D;
			dgvCategories.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dgvCategories.EditMode = DataGridViewEditMode.EditOnEnter;
			dgvCategories.Location = new Point(0, 201);
			dgvCategories.Margin = new Padding(0);
			dgvCategories.Name = "dgvCategories";
			dgvCategories.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			dgvCategories.ShowEditingIcon = false;
			dgvCategories.Size = new Size(610, 154);
			dgvCategories.TabIndex = 11;
			dgvCategories.CellClick += dgvCategories_CellClick;
			dgvCategories.CellContentClick += dgvCategories_CellContentClick;
			dgvCategories.CellFormatting += dgvCategories_CellFormatting;
			dgvCategories.CellLeave += dgvCategories_CellLeave;
			dgvCategories.CellValidating += dgvCategories_CellValidating;
			dgvCategories.DataBindingComplete += dgvCategories_DataBindingComplete;
			dgvCategories.DataError += dgvCategories_DataError;
			dgvCategories.EditingControlShowing += dgvCategories_EditingControlShowing;
			dgvCategories.RowEnter += dgvCategories_RowEnter;
			dgvCategories.RowsAdded += dgvCategories_RowsAdded;
			dgvCategories.RowValidated += dgvCategories_RowValidated;
			dgvCategories.RowValidating += dgvCategories_RowValidating;
			dgvCategories.SelectionChanged += dgvCategories_SelectionChanged;
			dgvCategories.Click += dgvCategories_Click;
			cBoxUSeSeverityLevels.AutoCheck = false;
			cBoxUSeSeverityLevels.AutoSize = true;
			cBoxUSeSeverityLevels.Location = new Point(8, 130);
			cBoxUSeSeverityLevels.Name = "cBoxUSeSeverityLevels";
			cBoxUSeSeverityLevels.Size = new Size(188, 17);
			cBoxUSeSeverityLevels.TabIndex = 3;
			cBoxUSeSeverityLevels.Text = "The QA model uses severity levels";
			cBoxUSeSeverityLevels.UseVisualStyleBackColor = true;
			cBoxUSeSeverityLevels.CheckedChanged += cBoxUSeSeverityLevels_CheckedChanged;
			cBoxUSeSeverityLevels.Click += cBoxUSeSeverityLevels_Click;
			cBoxRequireCommentingOnErrors.AutoSize = true;
			cBoxRequireCommentingOnErrors.Location = new Point(8, 86);
			cBoxRequireCommentingOnErrors.Name = "cBoxRequireCommentingOnErrors";
			cBoxRequireCommentingOnErrors.Size = new Size(167, 17);
			cBoxRequireCommentingOnErrors.TabIndex = 2;
			cBoxRequireCommentingOnErrors.Text = "Require commenting on errors";
			cBoxRequireCommentingOnErrors.UseVisualStyleBackColor = true;
			cBoxRequireCommentingOnErrors.CheckedChanged += cBoxRequireCommentingOnErrors_CheckedChanged;
			cBoxUsePenaltyPoints.AutoCheck = false;
			cBoxUsePenaltyPoints.AutoSize = true;
			cBoxUsePenaltyPoints.Location = new Point(8, 46);
			cBoxUsePenaltyPoints.Name = "cBoxUsePenaltyPoints";
			cBoxUsePenaltyPoints.Size = new Size(187, 17);
			cBoxUsePenaltyPoints.TabIndex = 1;
			cBoxUsePenaltyPoints.Text = "The QA model uses penalty points";
			cBoxUsePenaltyPoints.UseVisualStyleBackColor = true;
			cBoxUsePenaltyPoints.CheckedChanged += cBoxUsePenaltyPoints_CheckedChanged;
			cBoxUsePenaltyPoints.Click += cBoxUsePenaltyPoints_Click;
			grBoxSettings.Controls.Add(cBoxUsePenaltyPoints);
			grBoxSettings.Controls.Add(cBoxRequireCommentingOnErrors);
			grBoxSettings.Controls.Add(cBoxUSeSeverityLevels);
			grBoxSettings.Location = new Point(0, 6);
			grBoxSettings.Margin = new Padding(0);
			grBoxSettings.Name = "grBoxSettings";
			grBoxSettings.Padding = new Padding(0);
			grBoxSettings.Size = new Size(262, 195);
			grBoxSettings.TabIndex = 0;
			grBoxSettings.TabStop = false;
			grBoxSettings.Text = "Settings";
			btnMoveUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnMoveUp.Location = new Point(220, 40);
			btnMoveUp.Name = "btnMoveUp";
			btnMoveUp.Size = new Size(104, 23);
			btnMoveUp.TabIndex = 9;
			btnMoveUp.Text = "Move up";
			btnMoveUp.UseVisualStyleBackColor = true;
			btnMoveUp.Click += btnMoveUp_Click;
			btnMoveDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnMoveDown.Location = new Point(220, 69);
			btnMoveDown.Name = "btnMoveDown";
			btnMoveDown.Size = new Size(104, 23);
			btnMoveDown.TabIndex = 8;
			btnMoveDown.Text = "Move down";
			btnMoveDown.UseVisualStyleBackColor = true;
			btnMoveDown.Click += btnMoveDown_Click;
			lstBoxSeverities.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			lstBoxSeverities.FormattingEnabled = true;
			lstBoxSeverities.Location = new Point(9, 40);
			lstBoxSeverities.Name = "lstBoxSeverities";
			lstBoxSeverities.SelectionMode = SelectionMode.MultiExtended;
			lstBoxSeverities.Size = new Size(202, 108);
			lstBoxSeverities.TabIndex = 10;
			lstBoxSeverities.SelectedIndexChanged += lstBoxSeverities_SelectedIndexChanged;
			lstBoxSeverities.DataSourceChanged += lstBoxSeverities_DataSourceChanged;
			lstBoxSeverities.EnabledChanged += lstBoxSeverities_EnabledChanged;
			txtBNewSeverity.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtBNewSeverity.Location = new Point(9, 158);
			txtBNewSeverity.Name = "txtBNewSeverity";
			txtBNewSeverity.Size = new Size(202, 20);
			txtBNewSeverity.TabIndex = 4;
			txtBNewSeverity.TextChanged += txtBNewSeverity_TextChanged;
			btnAddSeverity.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnAddSeverity.Location = new Point(220, 155);
			btnAddSeverity.Name = "btnAddSeverity";
			btnAddSeverity.Size = new Size(104, 23);
			btnAddSeverity.TabIndex = 5;
			btnAddSeverity.Text = "Add";
			btnAddSeverity.UseVisualStyleBackColor = true;
			btnAddSeverity.Click += btnAddSeverity_Click;
			btnRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnRemove.Location = new Point(220, 98);
			btnRemove.Name = "btnRemove";
			btnRemove.Size = new Size(104, 23);
			btnRemove.TabIndex = 7;
			btnRemove.Text = "Remove";
			btnRemove.UseVisualStyleBackColor = true;
			btnRemove.Click += btnRemove_Click;
			lblEnterSeverities.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			lblEnterSeverities.AutoSize = true;
			lblEnterSeverities.Location = new Point(3, 20);
			lblEnterSeverities.Name = "lblEnterSeverities";
			lblEnterSeverities.Size = new Size(163, 13);
			lblEnterSeverities.TabIndex = 11;
			lblEnterSeverities.Text = "Enter the levels in the box below:";
			grBoxErrorSeverity.Controls.Add(btnUpdateSeverity);
			grBoxErrorSeverity.Controls.Add(lblEnterSeverities);
			grBoxErrorSeverity.Controls.Add(btnRemove);
			grBoxErrorSeverity.Controls.Add(btnAddSeverity);
			grBoxErrorSeverity.Controls.Add(txtBNewSeverity);
			grBoxErrorSeverity.Controls.Add(lstBoxSeverities);
			grBoxErrorSeverity.Controls.Add(btnMoveDown);
			grBoxErrorSeverity.Controls.Add(btnMoveUp);
			grBoxErrorSeverity.Location = new Point(278, 6);
			grBoxErrorSeverity.Margin = new Padding(0);
			grBoxErrorSeverity.Name = "grBoxErrorSeverity";
			grBoxErrorSeverity.Padding = new Padding(0);
			grBoxErrorSeverity.Size = new Size(332, 195);
			grBoxErrorSeverity.TabIndex = 15;
			grBoxErrorSeverity.TabStop = false;
			grBoxErrorSeverity.Text = "Error severity";
			btnUpdateSeverity.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnUpdateSeverity.Location = new Point(220, 127);
			btnUpdateSeverity.Name = "btnUpdateSeverity";
			btnUpdateSeverity.Size = new Size(104, 23);
			btnUpdateSeverity.TabIndex = 6;
			btnUpdateSeverity.Text = "Update";
			btnUpdateSeverity.UseVisualStyleBackColor = true;
			btnUpdateSeverity.Click += btnUpdateSeverity_Click;
			txtBComment.Location = new Point(0, 361);
			txtBComment.Margin = new Padding(0);
			txtBComment.Multiline = true;
			txtBComment.Name = "txtBComment";
			txtBComment.Size = new Size(610, 38);
			txtBComment.TabIndex = 12;
			linkLblRemoveCat.AutoSize = true;
			linkLblRemoveCat.Font = new Font("Verdana", 8.25f);
			linkLblRemoveCat.ForeColor = Color.FromArgb(0, 0, 192);
			linkLblRemoveCat.LinkBehavior = LinkBehavior.NeverUnderline;
			linkLblRemoveCat.LinkColor = Color.FromArgb(0, 0, 192);
			linkLblRemoveCat.Location = new Point(553, 408);
			linkLblRemoveCat.Name = "linkLblRemoveCat";
			linkLblRemoveCat.Size = new Size(54, 13);
			linkLblRemoveCat.TabIndex = 14;
			linkLblRemoveCat.TabStop = true;
			linkLblRemoveCat.Text = "Remove";
			linkLblRemoveCat.LinkClicked += linkLblRemoveCat_LinkClicked;
			linkLblAddNewCat.AutoSize = true;
			linkLblAddNewCat.Font = new Font("Verdana", 8.25f);
			linkLblAddNewCat.ForeColor = Color.FromArgb(0, 0, 192);
			linkLblAddNewCat.LinkBehavior = LinkBehavior.NeverUnderline;
			linkLblAddNewCat.LinkColor = Color.FromArgb(0, 0, 192);
			linkLblAddNewCat.Location = new Point(4, 408);
			linkLblAddNewCat.Name = "linkLblAddNewCat";
			linkLblAddNewCat.Size = new Size(29, 13);
			linkLblAddNewCat.TabIndex = 13;
			linkLblAddNewCat.TabStop = true;
			linkLblAddNewCat.Text = "Add";
			linkLblAddNewCat.LinkClicked += linkLblAddNewCat_LinkClicked;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(txtBComment);
			Controls.Add(grBoxErrorSeverity);
			Controls.Add(grBoxSettings);
			Controls.Add(linkLblRemoveCat);
			Controls.Add(linkLblAddNewCat);
			Controls.Add(dgvCategories);
			Name = "LQAModelEditorControl";
			Size = new Size(610, 427);
			((ISupportInitialize)dgvCategories).EndInit();
			grBoxSettings.ResumeLayout(false);
			grBoxSettings.PerformLayout();
			grBoxErrorSeverity.ResumeLayout(false);
			grBoxErrorSeverity.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
