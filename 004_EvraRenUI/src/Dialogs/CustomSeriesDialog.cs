/*
 * Hosts the editor for formula-based series, which are held by a CustomSeriesPresenter and listed
 * in a checked list box. Selecting another list item, creating, importing and closing first call
 * PromptToSaveChanges. It compares the editing fields with _selectedSeries and, if they differ,
 * saves them through the presenter. UpdateSelectedSeries then rebinds the list to the presenter's
 * CustomSeries and refills the fields. Most handlers run inside Link.RunEventHandler or
 * Link.RunBlocking. Double-clicking graph data or variables, and clicking calculator buttons,
 * paste escaped tokens into the expression box at the caret or over the selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.Computation.Expressions;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Controls.Properties;
using EvraRen.UI.Panels;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs
{
	/// <summary>
	///     Dialog to define custom graph series based on formula
	/// </summary>
	public partial class CustomSeriesDialog : Form, ICustomSeriesView
	{
		/// <summary>
		/// Series whose values were last loaded into the editing fields; null when nothing is
		/// selected, in which case CheckExpressionChanged reports no change.
		/// </summary>
		private ValueExpression _selectedSeries;
		/// <summary>
		/// Set while UpdateSeriesCheckedState writes check states, so ActiveSeries_ItemCheck lets
		/// those writes through instead of pinning Indeterminate items.
		/// </summary>
		private bool _updatingCheckedState;
		/// <summary>
		/// Assigned only by Reinitialize, which must run before any handler reaches
		/// _presenter.Value; the presenter itself is built on first access to Value.
		/// </summary>
		private Lazy<CustomSeriesPresenter> _presenter;
		/// <summary>
		/// Created on first read of CursorManager and reused afterwards.
		/// </summary>
		private ICursorManager _cursorManager;

		/// <summary>
		///     Initializes a new instance of the <see cref="CustomSeriesDialog" /> class.
		/// </summary>
		public CustomSeriesDialog()
		{
			InitializeComponent();
			if (DesignMode)
			{
				return;
			}

			// Set the icon
			Icon = RegistrationManager.Instance.CurrentMapper.GraphIcon;

			// Populate physical unit dropdown and trigger display of categories
			_unitCmb.DataSource = Enum.GetValues(typeof (GraphPhysicalUnit));
			// Setting DataSource happens before RegisterEventHandlers, so the handler is called
			// directly to fill the category list for the initially selected unit.
			UnitCmb_SelectedIndexChanged(this, EventArgs.Empty);

			var filePaths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
			_openFileDialog.DefaultExt = filePaths.ExpressionFileExtension;

			// Registering after the data binding above keeps the initial binding from triggering
			// the handlers.
			RegisterEventHandlers();
			ColorSetupFactory.SetFormColorSettings(this);
		}

		public EnhancedDialogResult ShowModal()
		{
			// The cast keeps the numeric value of the DialogResult returned by ShowDialog.
			return (EnhancedDialogResult)ShowDialog();
		}

		public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));
		public WindowId Id { get; set; }
		public IUserInterfaceLink Link { get; set; }
		public bool VetoWindowClose { get; set; }

		/// <summary>
		///     Called from the presenter factory to allow the view to be reinitialized after shutting down the graph controller
		///     and then restarting.
		/// </summary>
		/// <param name="factory">The factory.</param>
		public void Reinitialize(IPresenterFactory factory)
		{
			// Replaces the previous Lazy; a new presenter is built on the next access to Value.
			_presenter = factory.CreatePresenter<CustomSeriesPresenter>();
		}

		/// <summary>
		///     Releases the resources.
		/// </summary>
		public void ReleaseResources()
		{
		}

		/// <summary>
		///     Populates the series list
		/// </summary>
		public void PopulateExpressionList(IList<ValueExpression> exprs)
		{
			// The binding happens even when Link is null, but then check states and enabled states
			// are not refreshed.
			_activeSeriesList.DataSource = exprs;
			Link?.RunBlocking(() =>
			{
				UpdateSeriesCheckedState();
				UpdateUiStatus();
			});
		}

		/// <summary>
		///     Populates the graph data  dropdown
		/// </summary>
		public void PopulateGraphDataList(GraphDataUnitBase[] graphData)
		{
			Link?.RunBlocking(() => { _graphDataList.DataSource = graphData; });
		}

		private void RegisterEventHandlers()
		{
			// KeyPreview is enabled on the form, so Escape reaches this handler even when a child
			// control has focus; setting DialogResult closes the modal dialog.
			KeyDown += (s, e) =>
			{
				if (e.KeyCode == Keys.Escape)
				{
					DialogResult = DialogResult.Cancel;
				}
			};
			_activeSeriesList.ItemCheck += ActiveSeries_ItemCheck;
			_activeSeriesList.SelectedIndexChanged += ActiveSeries_SelectedIndexChanged;
			_createBtn.Click += CreateBtn_Click;
			_importBtn.Click += ImportBtn_Click;
			_deleteBtn.Click += DeleteBtn_Click;
			_validateAndSaveBtn.Click += ValidateAndSaveBtn_Click;
			_graphDataList.DoubleClick += GraphDataList_DoubleClick;
			_variableList.DoubleClick += VariableList_DoubleClick;
			// All three escape-mode radio buttons share one handler that enables the start value
			// only for the previous mode.
			_isReferenceBtn.CheckedChanged += IsSomething_CheckedChanged;
			_isDeformedBtn.CheckedChanged += IsSomething_CheckedChanged;
			_isPreviousBtn.CheckedChanged += IsSomething_CheckedChanged;
			// Each keystroke in the name revalidates it, which can lock most of the dialog until
			// the name is valid.
			_nameTxt.TextChanged += (s, e) => Link.RunEventHandler(ValidateExpressionName);
			// Any edit hides the check mark because the last validation no longer describes the
			// text.
			_expressionTxt.TextChanged += (s, e) => Link.RunEventHandler(() => { _validCheckMark.Visible = false; });
            _calculatorPanel.CalculatorClick += CalculatorPanel_CalculatorClick;
			_calculatorPanel.UndoClick += (s, e) => { _expressionTxt.Undo(); };
			_variableBtn.CheckedChanged += VariableBtn_CheckedChanged;
			_unitCmb.SelectedIndexChanged += UnitCmb_SelectedIndexChanged;
			FormClosing += CustomSeriesDialog_FormClosing;
		}

		/// <summary>
		/// Enables/Disables controls based on whether active series are available
		/// </summary>
		private void UpdateUiStatus()
		{
			// With an empty list every editing control is disabled; the list, create, import and
			// close buttons stay usable.
			var activeSeriesAvailable = _activeSeriesList.Items.Count > 0;

			_deleteBtn.Enabled = activeSeriesAvailable;
			_validateAndSaveBtn.Enabled = activeSeriesAvailable;
			_nameTxt.Enabled = activeSeriesAvailable;
			_isReferenceBtn.Enabled = activeSeriesAvailable;
			_isDeformedBtn.Enabled = activeSeriesAvailable;
			_isPreviousBtn.Enabled = activeSeriesAvailable;
			_graphDataList.Enabled = activeSeriesAvailable;
			_expressionTxt.Enabled = activeSeriesAvailable;
			_unitCmb.Enabled = activeSeriesAvailable;
			_categoryCmb.Enabled = activeSeriesAvailable;
			_calculatorPanel.Enabled = activeSeriesAvailable;
		}

		/// <summary>
		/// Returns the edge of the operand token around idx by walking over characters that pass
		/// IsFileSystemValidChar or are $ # &amp; @ or comma, while always stopping at '-' and '.'.
		/// Going backwards it starts one character left of idx and stops at an unmatched '(' or
		/// '['; going forwards it stops at an unmatched ')' or ']'. Example with letters that pass
		/// the test: "x-ab" backwards from 4 visits 3, 2, stops on '-' at 1, then steps to 2;
		/// forwards from 0 in "ab-x" stops on '-' and returns 2.
		/// </summary>
		private int SkipTokenSymbolsAtTextIndex(string text, int idx, bool backwards)
		{
			int bracket = 0;
			int sqrParentheses = 0;
			if (backwards && idx > 0)
			{
				idx--;
			}

			while ((!backwards || idx > 0) && idx < text.Length && text[idx] != '-' && text[idx] != '.' && (text[idx].IsFileSystemValidChar() || text[idx] == '$' || text[idx] == '#' || text[idx] == '&' || text[idx] == '@' || text[idx] == ','))
			{
				if (text[idx] == '(')
				{
					bracket++;
				}
				else if (text[idx] == ')')
				{
					bracket--;
				}

				if (text[idx] == '[')
				{
					sqrParentheses++;
				}
				else if (text[idx] == ']')
				{
					sqrParentheses--;
				}

				if ((backwards && bracket > 0) || (!backwards && bracket < 0) || (backwards && sqrParentheses > 0) || (!backwards && sqrParentheses < 0))
				{
					break;
				}

				if (backwards)
				{
					idx--;
				}
				else
				{
					idx++;
				}
			}

			// The loop leaves idx on the first rejected character, so moving one right returns the
			// first accepted one; when the scan ran down to 0, index 0 is kept and no step is
			// made.
			if (backwards && idx > 0 && idx < text.Length)
			{
				idx++;
			}
			return idx;
		}

		/// <summary>
		/// Widens the selection to the whole operand so an operator or function applies to it; a
		/// result that is empty or only whitespace leaves the selection unchanged.
		/// </summary>
		private void ExpandEditedExpressionTextSelection()
		{
			string text = _expressionTxt.Text;
			int selectionStart = _expressionTxt.SelectionStart;
			int selectionEnd = _expressionTxt.SelectionStart + _expressionTxt.SelectionLength;

			// Expand to include trailing numbers
			selectionStart = SkipTokenSymbolsAtTextIndex(text, selectionStart, true);
			selectionEnd = SkipTokenSymbolsAtTextIndex(text, selectionEnd, false);

			if (!string.IsNullOrWhiteSpace(text.Substring(selectionStart, selectionEnd - selectionStart)))
			{
				_expressionTxt.SelectionStart = selectionStart;
				_expressionTxt.SelectionLength = selectionEnd - selectionStart;
			}
		}

		private string EscapeToken(string token)
		{
			// The marker encodes the mode: '$' for reference, '#' for deformed, otherwise '&';
			// token "A" in deformed mode becomes "#A#".
			char escape = _isReferenceBtn.Checked ? '$' : _isDeformedBtn.Checked ? '#' : '&';
			return escape + token + escape;
		}

		/// <summary>
		///     Checks whether the values in the editing field are different to the currently selected series.
		/// </summary>
		/// <param name="expressionWasEmpty">Whether the current expression is empty (i.e. new).</param>
		/// <returns>Whether the editing field differs from the current expression.</returns>
		private bool CheckExpressionChanged(out bool expressionWasEmpty)
		{
			expressionWasEmpty = false;
			if (_selectedSeries == null)
			{
				return false;
			}
			// A stored empty or null expression marks a new series, which PromptToSaveChanges
			// saves without asking.
			if (string.IsNullOrEmpty(_selectedSeries.ExprStr))
			{
				expressionWasEmpty = true;
			}
			// The series counts as changed if any of the five edited values differs from the
			// stored one.
			if (
				_selectedSeries.Name != _nameTxt.Text ||
				_selectedSeries.ExprStr != _expressionTxt.Text ||
				_selectedSeries.IsVariable != _variableBtn.Checked ||
				_selectedSeries.Unit != (GraphPhysicalUnit) _unitCmb.SelectedItem ||
				_selectedSeries.Category != (GraphDataCategoryType) _categoryCmb.SelectedItem)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///     If the current series changed, asks the user whether the changes should be saved (Yes/No) and saves them.
		///     Changes to a series with an empty expression are saved without asking.
		/// </summary>
		private void PromptToSaveChanges()
		{
			bool expressionWasEmpty;
			if (!CheckExpressionChanged(out expressionWasEmpty))
			{
				return;
			}
			// Short-circuit evaluation means the message box is shown only for series whose stored
			// expression was not empty.
			if (expressionWasEmpty ||
			    MessageBox.Show(UiStrings.saveCustomSeries, UiStrings.saveCustomSeriesCaption, MessageBoxButtons.YesNo,
			        MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				_presenter.Value.UpdateExpression(_selectedSeries, _nameTxt.Text, _expressionTxt.Text,
					_variableBtn.Checked, (GraphPhysicalUnit) _unitCmb.SelectedItem, (GraphDataCategoryType) _categoryCmb.SelectedItem);
			}
		}

		/// <summary>
		///     Updates the selected series info based on the series active list index.
		/// </summary>
		/// <param name="series">The series.</param>
		private void UpdateSelectedSeries(ValueExpression series)
		{
			Link?.RunBlocking(() =>
			{
                // Rebinding to the presenter's list shows additions and removals made since the
                // last binding.
                var customSeries = _presenter.Value.CustomSeries;
				_activeSeriesList.DataSource = customSeries;
				_selectedSeries = series;
				_activeSeriesList.SelectedItem = _selectedSeries;
                // The variable list holds every other variable, compared by reference, so a
                // variable cannot be pasted into its own expression.
                _variableList.DataSource = customSeries.Where(item => item.IsVariable && !ReferenceEquals(item, series)).ToArray();
				if (_selectedSeries != null)
				{
					_nameTxt.Text = series.Name;
					_expressionTxt.Text = series.ExprStr;
					// Both radio buttons sit in one flow panel, so checking one clears the other
					// and VariableBtn_CheckedChanged updates dependent controls.
					if (series.IsVariable)
					{
						_variableBtn.Checked = true;
					}
					else
					{
						_graphDataSeriesBtn.Checked = true;
					}

					_unitCmb.SelectedItem = series.Unit;
					_categoryCmb.SelectedItem = series.Category;
				}
				// Freshly loaded values have not been validated yet, so the check mark is hidden.
				_validCheckMark.Visible = false;
				// Rebinding the DataSource resets check boxes, so the states are reapplied from
				// the series.
				UpdateSeriesCheckedState();
			});
		}

		private void UpdateSeriesCheckedState()
		{
			// set indeterminate state if the series is a variable
			_updatingCheckedState = true;
			for (var idx = 0; idx < _activeSeriesList.Items.Count; idx++)
			{
				var series = (ValueExpression)_activeSeriesList.Items[idx];
				if (series.IsVariable)
				{
					// Variables cannot be activated, so they are shown as Indeterminate;
					// ActiveSeries_ItemCheck keeps user clicks from changing that.
					_activeSeriesList.SetItemCheckState(idx, CheckState.Indeterminate);
				}
				else
				{
					_activeSeriesList.SetItemChecked(idx, series.IsActive);
				}
			}
			_updatingCheckedState = false;
		}

		/// <summary>
		/// Validates the name of the expression, enabling/disabling UI actions as necessary.
		/// </summary>
		private void ValidateExpressionName()
		{
			// A disabled name box counts as valid so an empty dialog never blocks closing.
			var isValid = !_nameTxt.Enabled || _nameTxt.Text.IsFileSystemValidName();
			_errorProvider.SetError(_nameTxt, isValid ? string.Empty : string.Format(UiControlsStrings.nameChangedErrorStr, _nameTxt.Text));

			// Disable other UI functionality
			_activeSeriesList.Enabled = isValid;
			_createBtn.Enabled = isValid;
			_importBtn.Enabled = isValid;
			_deleteBtn.Enabled = isValid;
			_validateAndSaveBtn.Enabled = isValid;
			_closeBtn.Enabled = isValid;
			// CustomSeriesDialog_FormClosing reads this right after calling the method and skips
			// the save prompt when it is set.
			VetoWindowClose = !isValid;
		}

		private void ActiveSeries_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// During programmatic updates the else branch runs; for a variable NewValue is
			// Indeterminate, so its IsActive becomes false.
			if (!_updatingCheckedState && e.CurrentValue == CheckState.Indeterminate)
			{
				// Prevent selection of variable
				e.NewValue = CheckState.Indeterminate;
			}
			else
			{
				Link.RunEventHandler(() =>
				{
					var selectedSeries = (ValueExpression) _activeSeriesList.Items[e.Index];
					selectedSeries.IsActive = e.NewValue == CheckState.Checked;
				});
			}
		}

		private void ActiveSeries_SelectedIndexChanged(object sender, EventArgs e)
		{
			Link.RunEventHandler(() =>
			{
				// Saving must come first, because UpdateSelectedSeries overwrites the editing
				// fields with the newly selected series.
				PromptToSaveChanges();
				UpdateSelectedSeries((ValueExpression) _activeSeriesList.SelectedItem);	
			});
		}

		private void CreateBtn_Click(object sender, EventArgs e)
		{
			Link.RunEventHandler(() =>
			{
				PromptToSaveChanges();
				var series = _presenter.Value.AddExpression("Default");
				UpdateSelectedSeries(series);
				UpdateUiStatus();
			});
		}

		private void ImportBtn_Click(object sender, EventArgs e)
		{
			Link.RunEventHandler(() =>
			{
				PromptToSaveChanges();
				// Cancelling the file dialog keeps the current selection, though pending changes
				// were already handled above.
				if (_openFileDialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				var series = _presenter.Value.ImportExpression(_openFileDialog.FileName);
				UpdateSelectedSeries(series);
				UpdateUiStatus();
			});
		}

		private void DeleteBtn_Click(object sender, EventArgs e)
		{
			Link.RunEventHandler(() =>
			{
				if (_selectedSeries == null)
				{
                	return;
                }
				
				// The index is captured before removal so a neighbour can be selected afterwards.
				var selectedIndex = _activeSeriesList.SelectedIndex;
				_presenter.Value.RemoveExpressionWithConfirmation(_selectedSeries);
                	
				if (_presenter.Value.CustomSeries.Count <= 0)
				{
					UpdateSelectedSeries(null);
					UpdateUiStatus();
					return;
				}
                
				// Deleting the last of three (index 2) leaves two items, so the index drops to 1;
				// deleting index 0 keeps 0, which now holds the next series. If the removal is
				// declined the count is unchanged and the same index is reselected.
				if (selectedIndex == _presenter.Value.CustomSeries.Count)
				{
					selectedIndex--;
				}
                UpdateSelectedSeries(_presenter.Value.CustomSeries[selectedIndex]);
			});
		}

		private void ValidateAndSaveBtn_Click(object sender, EventArgs e)
		{
			Link.RunEventHandler(() =>
			{
				// The series is updated and reloaded whatever the result; reloading hides the
				// check mark, so it is shown again only after the reload.
				var valid = _presenter.Value.UpdateExpression(_selectedSeries, _nameTxt.Text, _expressionTxt.Text,
					_variableBtn.Checked, (GraphPhysicalUnit) _unitCmb.SelectedItem, (GraphDataCategoryType) _categoryCmb.SelectedItem);
				UpdateSelectedSeries(_selectedSeries);
				if (valid)
				{
					_validCheckMark.Visible = true;
				}
			});
			
		}

		private void GraphDataList_DoubleClick(object sender, EventArgs e)
		{
			if (_graphDataList.SelectedItem == null)
			{
				return;
			}

			Link.RunEventHandler(() =>
			{
				var graphData = (GraphDataUnitBase) _graphDataList.SelectedItem;
				// Builds the text between escape markers from the selected graph data, optionally
				// prefixed by the start value and a comma in previous mode.
				GraphDataSeriesIdentifier seriesId = graphData.SeriesIdentifier;
				string series = string.Empty;
				if (_isPreviousBtn.Checked)
				{
					series += StringConversions.ToStringWithPoint(_initValueNum.Value);
					series += ",";
				}

				// A display name that differs from the identifier's original name is used as is,
				// trimmed, instead of the identifier parts.
				if (seriesId.OriginalName != graphData.SeriesName)
				{
					series += graphData.SeriesName.Trim();
				}
				else
				{
					// Primitive identifiers give name, value type, then selector type and
					// descriptor only when present; for example name P and value type V without a
					// selector give "P,V".
					var primitiveSeriesId = seriesId as PrimitiveGraphDataSeriesIdentifier;
					if (primitiveSeriesId != null)
					{
						series += primitiveSeriesId.PrimitiveName;
						series += ",";
						series += primitiveSeriesId.ValueType.ToString();
						if (primitiveSeriesId.SelectorType != GraphDataSelectorType.None)
						{
							series += ",";
							series += primitiveSeriesId.SelectorType.ToString();
							if (!string.IsNullOrEmpty(primitiveSeriesId.SelectorDescriptor))
							{
								series += ",";
								series += primitiveSeriesId.SelectorDescriptor;
							}
						}
					}
					// Checked separately from the primitive cast; an identifier of neither kind
					// adds nothing beyond the optional start value.
					var measuredSeriesId = seriesId as MeasuredGraphDataSeriesIdentifier;
					if (measuredSeriesId != null)
					{
						series += measuredSeriesId.Type.ToString();
					}
				}
				_expressionTxt.Paste(EscapeToken(series));
			});
		}

		private void VariableList_DoubleClick(object sender, EventArgs e)
		{
			if (_variableList.SelectedItem == null)
			{
				return;
			}

			Link.RunEventHandler(() =>
			{
				var variable = (ValueExpression) _variableList.SelectedItem;
				// Variables use '@' markers, distinct from the three graph data escape markers.
				var expressionText = "@" + variable.Name + "@";
				_expressionTxt.Paste(expressionText);
			});
		}

		private void IsSomething_CheckedChanged(object sender, EventArgs e)
		{
			// The start value is only part of previous-mode tokens, so the box is editable only
			// then.
			_initValueNum.Enabled = _isPreviousBtn.Checked;
		}

		private void CalculatorPanel_CalculatorClick(object sender, CalculatorClickEventArgs e)
		{
			switch (e.TokenType)
			{
				// Constants are pasted at the caret; operations are appended after the widened
				// operand, and functions wrap it. With letters passing the character test, caret
				// in "ab" of "x-ab" and a function token f gives "x-f(ab)".
				case CalculatorTokenType.Constant:
					_expressionTxt.Paste(e.TokenString);
					break;
				case CalculatorTokenType.Operation:
					ExpandEditedExpressionTextSelection();
					_expressionTxt.Paste(_expressionTxt.SelectedText + e.TokenString);
					break;
				case CalculatorTokenType.Function:
					ExpandEditedExpressionTextSelection();
					_expressionTxt.Paste(e.TokenString + "(" + _expressionTxt.SelectedText + ")");
					break;
			}
		}


		private void VariableBtn_CheckedChanged(object sender, EventArgs e)
		{
			// Variables do not take other variables, a unit or a category, so those controls are
			// disabled while the variable mode is checked.
			_variableList.Enabled = !_variableBtn.Checked;
			_unitCmb.Enabled = !_variableBtn.Checked;
			_categoryCmb.Enabled = !_variableBtn.Checked;
		}

		private void UnitCmb_SelectedIndexChanged(object sender, EventArgs e)
		{
			var unit = (GraphPhysicalUnit) _unitCmb.SelectedItem;
			// The lookup returns a flag set of categories allowed for the unit; HasFlag keeps each
			// category enum value whose bits are all in that set, and any zero-valued member
			// always passes.
			var availableCategories = CategorizedGraphPhysicalUnit.PhysicalUnitToCategories[unit];

			// create list of categories valid for the chosen physical unit
			var validCategories = Enum.GetValues(typeof (GraphDataCategoryType)).OfType<GraphDataCategoryType>()
				.Where(item => availableCategories.HasFlag(item)).ToList();
			_categoryCmb.DataSource = validCategories;
		}

		private void CustomSeriesDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			Link.RunEventHandler(() =>
			{
				// The name is revalidated first; an invalid name skips the save prompt, so invalid
				// values are never saved on close.
				ValidateExpressionName();
				if (VetoWindowClose)
				{
					return;
				}
				PromptToSaveChanges();
			});
		}
	}
}
