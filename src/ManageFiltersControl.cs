/*
 * Edits one filter of a filter reference dataset: its display name, its source (only when internal
 * use is on) and a stack of criteria lines, each shown by a ManageFiltersCriteriaControl. The host
 * builds it with its form, then calls Initialize, which stores the session objects, starts the
 * validation and control-initialization agents and shows a blank state. DisplayRow looks up the
 * filter by ID, and DisplayFilter fills in the name and reuses or creates one criteria control per
 * term. ValidateAndGetChanges checks name, source and criteria in that order and writes accepted
 * values back into the current filter row. CancelChanges rolls the dataset back and redisplays the
 * filter, and user edits raise DataChanged.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

using Sage.AOF;
using Sage.Data;
using Sage.Data.AOF;
using Sage.Data.MetaData;
using Sage.Diagnostics;
using Sage.Formatting;
using Sage.Windows.Forms.AOF;
using Sage.Windows.Forms.Controls;
using Sage.Windows.Forms.CompositeControls;
using Sage.LS1.QueryBuilder;

namespace Sage.Windows.Forms.FilterAndSearchControls
{
	internal class ManageFiltersControl : System.Windows.Forms.UserControl, IDetails, IEditableDetails
	{
		private Sage.AOF.TaskSession _taskSession;
		private Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterReferenceRow _filterReference;
		/// <summary>
		/// Null after DisplayBlank; CriteriaCount, FilterIsReadOnly, DisplayFilter and the
		/// validation methods dereference it, so a filter must have been displayed first.
		/// </summary>
		private Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterRow _currentFilter;

		private IStringFormatter _stringFormatter;
		private IMetaDataLoader _metaDataLoader;

		private System.Windows.Forms.Form _parentForm;
		
		/// <summary>
		/// Caps both the criteria controls GetCriteriaControl will hand out (index 20 and up
		/// returns null) and the enabling of the add-condition link.
		/// </summary>
		private const int MaximumNumberOfCriteriaTerms = 20;

		/// <summary>
		/// When false, the source label and combo are hidden, the source is never written back, and
		/// System filters become read-only.
		/// </summary>
		private bool _bInternalUse;

		private System.Windows.Forms.Label labelFilterName;
		private System.Windows.Forms.TextBox textBoxFilterName;
		private System.Windows.Forms.Panel panelHeader;
		private System.Windows.Forms.Label labelInstructionalText;
		private System.Windows.Forms.LinkLabel linkLabelAddCondition;
		private System.Windows.Forms.Panel panelCriteriaLines;
		private System.Windows.Forms.Panel panelFooter;
		private System.Windows.Forms.ComboBox comboBoxSource;
		private System.Windows.Forms.Label labelSource;
		private System.Windows.Forms.Label labelPleaseWait;
		private Sage.Windows.Forms.AOF.AgentControlExtender agentControlExtender;
		private Sage.Windows.Forms.AOF.FormValidationManagerAgent formValidationManagerAgent;
		private Sage.Windows.Forms.AOF.BaseControlInitializationAgent controlInitializationAgent;
		private System.Windows.Forms.ToolTip toolTip1; 

		private System.ComponentModel.IContainer components;

		public ManageFiltersControl(Form parentForm)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Save a reference to the form.
			_parentForm = parentForm;

			// Initialize the combo box items.
			comboBoxSource.Items.Add(Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterSource.System);
			// The items are enum values; DisplayFilter sets the combo's Text from the enum with
			// EnumUtils.GetString and ValidateAndGetChanges_FilterSource parses Text back with
			// GetEnum.
			comboBoxSource.Items.Add(Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterSource.User);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Sage.Windows.Forms.FilterAndSearchControls.ManageFiltersControl"/> class.
		/// </summary>
		/// <param name="fr">The filter reference.</param>
		/// <param name="taskSession">The task session.</param>
		/// <param name="stringFormatter">The string formatter.</param>
		/// <param name="metaDataLoader">The meta data loader.</param>
		/// <param name="bInternalUse">if set to <c>true</c> [b internal use].</param>
		public void Initialize(Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterReferenceRow fr, TaskSession taskSession,
			IStringFormatter stringFormatter, IMetaDataLoader metaDataLoader, bool bInternalUse)
		{
			// Save information.
			_filterReference = fr;
			_taskSession = taskSession;
			_stringFormatter = stringFormatter;
			_metaDataLoader = metaDataLoader;
			_bInternalUse = bInternalUse;

			// Initialize form validation and control initialization agents.
			InitializeFormValidationAgent();
			// The fields are assigned before the agents start because
			// InitializeControlInitializationAgent reads _filterReference, _stringFormatter and
			// _metaDataLoader.
			InitializeControlInitializationAgent();

			// Set the display name.
			string entityDescription = "items";
			// An empty EntityDescription keeps the default "items"; otherwise tokens are replaced
			// when a formatter was supplied.
			if ( _filterReference.EntityDescription.Length > 0 )
			{
				entityDescription = _stringFormatter == null ? _filterReference.EntityDescription : _stringFormatter.ReplaceTokens(_filterReference.EntityDescription);
			}
	
			// The label is filled here but DisplayBlank hides it until a filter is displayed.
			labelInstructionalText.Text = string.Format(CultureInfo.CurrentCulture, Strings.Label_InstructionalText, entityDescription);

			// Hide/show, include/exclude fields, controls, etc. that are for internal use only.
			if ( !_bInternalUse )
			{
				labelSource.Hide();
				comboBoxSource.Hide();
			}

			// Display blank, initially.
			DisplayBlank();
		}


		private void InitializeFormValidationAgent()
		{
			// Stores the extender in the task session under the key named by the agent's
			// ControlExtender property before activating the agent against that session.
			_taskSession.SetValue(formValidationManagerAgent.ControlExtender, agentControlExtender);
			formValidationManagerAgent.ParentContainer = this;
			formValidationManagerAgent.Activate(_taskSession);
		}

		private void InitializeControlInitializationAgent()
		{
			_taskSession.SetValue(controlInitializationAgent.ControlContainer, this.Controls);
			// Without both a formatter and a metadata loader only the control container is stored
			// and the control initialization agent is never activated.
			if ( _stringFormatter != null && _metaDataLoader != null )
			{
				StringCollection tableNames = new StringCollection();
				// Collects distinct non-empty DataSourceTableName values in first-seen order;
				// columns from tables A, B and A again give "A,B".
				foreach ( Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterableColumnRow filterableColumnRow in _filterReference.GetFilterableColumnRows() )
				{
					if ( filterableColumnRow.DataSourceTableName != null && filterableColumnRow.DataSourceTableName.Length > 0 )
					{
						if ( !tableNames.Contains(filterableColumnRow.DataSourceTableName) )
						{
							tableNames.Add(filterableColumnRow.DataSourceTableName);
						}
					}
				}

				string[] names = new string[tableNames.Count];
				tableNames.CopyTo(names, 0);
				string commaSeparatedNames = string.Join(",", names);
				agentControlExtender.SetSourceTableName(this, commaSeparatedNames);

				_taskSession.SetValue(controlInitializationAgent.ControlExtender, agentControlExtender);
				_taskSession.SetValue(controlInitializationAgent.FormattingServiceWorkingSetId, _stringFormatter);
				_taskSession.SetValue(controlInitializationAgent.MetaDataLoaderWorkingSetId, _metaDataLoader);
				controlInitializationAgent.Activate(_taskSession);
			}
		}

		public Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterReferenceRow FilterReference
		{
			get 
			{
				return _filterReference; 
			}
		}

		public int CriteriaCount 
		{
			get 
			{ 
				// Counts term rows in the data, not criteria controls on screen.
				return _currentFilter.GetFilterCriteriaTermRows().Length; 
			}
		}

		public bool FilterIsReadOnly 
		{
			get 
			{ 
				// User filters are always editable here; System filters are read-only only when
				// not in internal use.
				return _currentFilter.FilterSource == Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterSource.System && !_bInternalUse;
			}
		}

		internal TaskSession TaskSession 
		{
			get 
			{ 
				return _taskSession; 
			}
		}

		internal AgentControlExtender AgentControlExtender 
		{
			get 
			{ 
				return agentControlExtender; 
			}
		}

		internal System.Windows.Forms.ToolTip ToolTip
		{
			get 
			{ 
				return toolTip1; 
			} 
		}
		
		/// <summary>
		/// Displays the row.
		/// </summary>
		/// <param name="row">The row.</param>
		public void DisplayRow(DataRow row)
		{
			// Validate.
			ArgumentValidator.ValidateNonNullReference(row, "row", this.GetType().ToString());

			// Display the filter.
			Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterRow filterRow = row as Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterRow;
			// The filter is fetched again from _filterReference by its FilterId, so _currentFilter
			// is a row of this control's own filter reference.
			_currentFilter = _filterReference.GetFilterRowByID(filterRow.FilterId);
			DisplayFilter();
		}

		public void DisplayBlank()
		{
			// Criteria controls are kept in the panel and only given null, so later displays can
			// reuse them instead of creating new ones.
			_currentFilter = null;

			textBoxFilterName.Text = String.Empty;
			labelInstructionalText.Visible = false;
			linkLabelAddCondition.Visible = false;

			foreach ( ManageFiltersCriteriaControl control in panelCriteriaLines.Controls )
			{
				control.DisplayCriteria(null);
			}
		}

		public event System.EventHandler DataChanged;

		/// <summary>
		/// RejectChanges acts on the whole DataSet behind the filter reference, so edits to any
		/// filter in it are rolled back, then the current filter is shown again.
		/// </summary>
		public void CancelChanges()
		{
			// Reject all changes.
			_filterReference.Table.DataSet.RejectChanges();

			// Display the existing filter again.
			DisplayRow(_currentFilter);
		}

		/// <summary>
		/// Each later check runs only if the earlier ones passed; the out value is the current
		/// filter row even when validation fails.
		/// </summary>
		public bool ValidateAndGetChanges(out object data)
		{
			// Do validation/processing for the control sections.
			bool bIsValid = ValidateAndGetChanges_FilterName();
			if ( bIsValid )
			{
				bIsValid = ValidateAndGetChanges_FilterSource();
			}

			if ( bIsValid )
			{
				bIsValid = ValidateAndGetChanges_CriteriaControls();
			}

			// Set the out argument.
			data = _currentFilter;

			return bIsValid;
		}

		public void FireDataChangedEvent()
		{
			// Skips raising when nothing has subscribed.
			if ( DataChanged != null )
			{
				DataChanged(this, new EventArgs());
			}
		}

		internal void DisplayFilter()
		{
			// Determine whether we are going to have to add more criteria controls 
			// (than the minimal three).  This determines whether the pleaseWait
			// label should be made visible.
			bool bPleaseWaitVisible = (_currentFilter.GetFilterCriteriaTermRows().Length - panelCriteriaLines.Controls.Count) >= 3;

			// Shows the wait label only when at least three new controls must be created; a filter
			// with 5 terms shown over 2 existing controls gives 5 - 2 = 3, so the panel is hidden
			// and the label shown.
			if ( bPleaseWaitVisible )
			{
				// Only panelHeader is visible at this point.
				panelCriteriaLines.Visible = false;
				labelInstructionalText.Visible = false;
				linkLabelAddCondition.Visible = false;
				labelPleaseWait.Visible = true;
			}

			// Change the mouse cursor to a waiting cursor.
			_parentForm.Cursor = Cursors.WaitCursor;
			// Forces a repaint now so the wait label and cursor appear before the slow control
			// creation begins.
			this.Update();

			// Suspend layout.
			this.SuspendLayout();

			// General information.
			textBoxFilterName.Text = _currentFilter.DisplayName;
			// The name box follows FilterIsReadOnly, so non-internal users cannot rename System
			// filters.
			textBoxFilterName.ReadOnly = FilterIsReadOnly;
			
			comboBoxSource.Text = EnumUtils<Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterSource>.GetString(_currentFilter.FilterSource);
			
			// Existing criteria lines.
			int i = 0;
			ManageFiltersCriteriaControl control;
			foreach ( Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterCriteriaTermRow filterCriteriaTermRow in _currentFilter.GetFilterCriteriaTermRows() )
			{
				// Add or retrieve a control.  The important thing is that we are probably getting back an existing,
				// already-instantiated control, instead of waiting for the actual control to be instantiated by the
				// CLR.
				control = GetCriteriaControl(i++);

				// Display the filter criteria term row.
				if ( control != null )
				{
					// GetCriteriaControl returns null from index 20 on, so terms beyond the
					// maximum get no line.
					control.DisplayCriteria(filterCriteriaTermRow);
				}
			}

			// Remove any remaining criteria lines.
			while ( i < panelCriteriaLines.Controls.Count )
			{
				// Retrieve the control, but don't add a new one.
				control = GetCriteriaControl(i++);

				// Take it out of the equation.
				if ( control != null )
				{
					// Controls left over from a longer filter are given null; after showing 6
					// terms and then 2, indices 2 to 5 are passed null here.
					control.DisplayCriteria(null);
				}
			}

			// The add link is disabled once the filter holds 20 or more terms, and hidden
			// altogether for read-only filters.
			linkLabelAddCondition.Enabled = _currentFilter.GetFilterCriteriaTermRows().Length < MaximumNumberOfCriteriaTerms;
			linkLabelAddCondition.Visible = !FilterIsReadOnly;

			// "Please wait" only displayed if we had to show it.
			if ( bPleaseWaitVisible )
			{
				labelPleaseWait.Visible = false;
				panelCriteriaLines.Visible = true;
			}

			// Minimal checking...
			labelInstructionalText.Visible = true;

			// Change the mouse cursor to the original cursor.
			_parentForm.Cursor = Cursors.Default;

			// Resume layout.
			this.ResumeLayout();
		}

		/// <summary>
		/// Maps a logical line index to a control: index 20 or more returns null, an index past the
		/// end returns null, an existing index is reused, and an index equal to the count creates
		/// one new control, so lines can only grow one at a time.
		/// </summary>
		internal ManageFiltersCriteriaControl GetCriteriaControl(int controlIndex)
		{
			// Create and add a new control if it doesn't already exist.
			if ( controlIndex >= MaximumNumberOfCriteriaTerms ) 
			{
				return null;
			}

			if ( controlIndex > panelCriteriaLines.Controls.Count )
			{
				return null;
			}

			if ( controlIndex < panelCriteriaLines.Controls.Count )
			{
				int controlCollectionIndex = panelCriteriaLines.Controls.Count - 1 - controlIndex;
				return panelCriteriaLines.Controls[controlCollectionIndex] as ManageFiltersCriteriaControl;
			}

			ManageFiltersCriteriaControl newControl = new ManageFiltersCriteriaControl(this);
			newControl.Dock = DockStyle.Top;
			panelCriteriaLines.Controls.Add(newControl);
			// With top docking the highest collection index docks first, so moving the newest
			// control to index 0 makes it dock last and appear below the existing lines.
			newControl.BringToFront();

			return newControl;
		}


		/// <summary>
		/// The blank line is the control at index CriteriaCount; a term row is added only when such
		/// a control is available, so nothing is added at the 20-term limit.
		/// </summary>
		private void linkLabelAddCondition_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.SuspendLayout();

			// Get a reference to the blank line.
			int criteriaCount = CriteriaCount;
			ManageFiltersCriteriaControl criteriaControl = GetCriteriaControl(criteriaCount);
			if ( criteriaControl != null )
			{
				// Add a new criteria line.
				Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterCriteriaTermRow newFilterCriteriaTermRow = _currentFilter.AddFilterCriteriaTerm(true);

				criteriaControl.DisplayCriteria(newFilterCriteriaTermRow);

				// If the previous count was 1, we need to prepare the first line to allow for deletion.
				if ( criteriaCount == 1 )
				{
					// Going from one term to two gives the first line a remove link.
					GetCriteriaControl(0).PrepareLinkLabelRemove();
				}

				criteriaControl.Focus();
			}

			this.ResumeLayout();

			// Re-evaluated after the add so the link disables as soon as the 20th term exists.
			linkLabelAddCondition.Enabled = _currentFilter.GetFilterCriteriaTermRows().Length < MaximumNumberOfCriteriaTerms;
		}

		private void textBoxFilterName_TextChanged(object sender, System.EventArgs e)
		{
			FireDataChangedEvent();
		}

		private void textBoxFilterName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling keeps focus in the name box while the name is empty or taken; a valid
			// name is also written into the current filter row at this point.
			e.Cancel = !ValidateAndGetChanges_FilterName();
		}

		private void comboBoxSource_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			FireDataChangedEvent();
		}

		private void ManageFiltersControl_Resize(object sender, System.EventArgs e)
		{
			this.SuspendLayout();

			// Set the maximum height of the criteria lines panel.
			int controlHeightsExcludingCriteria = 0;
			foreach ( Control control in this.Controls )
			{
				if ( control != panelCriteriaLines )
				{
					controlHeightsExcludingCriteria += control.Height;
				}
			}
			// The criteria panel may use only the height left by the header and footer panels; at
			// the designer size that is 208 - 84 - 26 = 98, and a width of 0 sets no width limit.
			panelCriteriaLines.MaximumSize = new Size(0, this.Height - controlHeightsExcludingCriteria);

			this.ResumeLayout();
		}


		private bool ValidateAndGetChanges_FilterName()
		{
			// Leading and trailing spaces are trimmed before the checks, and the trimmed name is
			// what gets stored.
			string filterName = textBoxFilterName.Text.Trim();

			// Cannot be empty.
			if ( string.IsNullOrEmpty(filterName) )
			{
				string warningMessage = string.Format(CultureInfo.CurrentCulture, Strings.Error_FilterNameIsRequired, filterName);
				RowColumnException rowColumnException = new RowColumnException(null, "DisplayName", warningMessage, DataRowAction.Nothing, RowColumnException.MessageType.UI);
				formValidationManagerAgent.Warning(null, rowColumnException);

				return false;
			}

			// Must be unique.
			Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterRow filterToCheckUniqueness = _filterReference.GetFilterRow(filterName);
			// A match on the filter's own FilterId is allowed, so saving an unchanged name passes
			// the uniqueness check.
			if ( filterToCheckUniqueness != null )
			{
				if ( filterToCheckUniqueness.FilterId != _currentFilter.FilterId )
				{
					string warningMessage = string.Format(CultureInfo.CurrentCulture, Strings.Error_FilterNameMustBeUnique, filterName);
					RowColumnException rowColumnException = new RowColumnException(null, "DisplayName", warningMessage, DataRowAction.Nothing, RowColumnException.MessageType.UI);
					formValidationManagerAgent.Warning(null, rowColumnException);

					return false;
				}
			}

			// Set the new display name.
			_currentFilter.DisplayName = filterName;

			return true;
		}

		private bool ValidateAndGetChanges_FilterSource()
		{
			// We don't check this if it wasn't made accessible for editing.
			if ( _bInternalUse )
			{
				// Parses the combo text back into the enum; for non-internal callers the source is
				// left unchanged and the step always passes.
				_currentFilter.FilterSource = EnumUtils<Sage.LS1.QueryBuilder.FilterReferenceDataSet.FilterSource>.GetEnum(comboBoxSource.Text);		
			}

			return true;
		}

		internal bool ValidateAndGetChanges_CriteriaControls()
		{
			// Make sure criteria controls are OK.
			bool bIsCriteriaValid = true;
			// After the first failing line the rest are skipped, and only visible criteria
			// controls are checked.
			foreach ( Control control in panelCriteriaLines.Controls )
			{
				if ( bIsCriteriaValid )
				{
					ManageFiltersCriteriaControl cc = control as ManageFiltersCriteriaControl;
					if ( cc != null && cc.Visible )
					{
						bIsCriteriaValid = cc.ValidateAndGetChanges();
					}
				}
			}

			return bIsCriteriaValid;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is disposed only on explicit disposal; it owns the tooltip
			// created in InitializeComponent.
			if ( disposing && components != null )
			{
				components.Dispose();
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
			this.components = new System.ComponentModel.Container();
			this.labelFilterName = new System.Windows.Forms.Label();
			this.textBoxFilterName = new System.Windows.Forms.TextBox();
			this.panelHeader = new System.Windows.Forms.Panel();
			this.comboBoxSource = new System.Windows.Forms.ComboBox();
			this.labelSource = new System.Windows.Forms.Label();
			this.labelInstructionalText = new System.Windows.Forms.Label();
			this.linkLabelAddCondition = new System.Windows.Forms.LinkLabel();
			this.panelCriteriaLines = new System.Windows.Forms.Panel();
			this.panelFooter = new System.Windows.Forms.Panel();
			this.labelPleaseWait = new System.Windows.Forms.Label();
			this.agentControlExtender = new Sage.Windows.Forms.AOF.AgentControlExtender();
			this.formValidationManagerAgent = new Sage.Windows.Forms.AOF.FormValidationManagerAgent();
			this.controlInitializationAgent = new Sage.Windows.Forms.AOF.BaseControlInitializationAgent();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panelHeader.SuspendLayout();
			this.panelFooter.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.agentControlExtender)).BeginInit();
			this.SuspendLayout();
			// 
			// labelFilterName
			// 
			this.labelFilterName.AutoSize = true;
			this.agentControlExtender.SetColumnName(this.labelFilterName, null);
			this.labelFilterName.Location = new System.Drawing.Point(3, 13);
			this.agentControlExtender.SetMappingName(this.labelFilterName, null);
			this.labelFilterName.Name = "labelFilterName";
			this.labelFilterName.Size = new System.Drawing.Size(38, 13);
			this.agentControlExtender.SetSourceTableName(this.labelFilterName, null);
			this.labelFilterName.TabIndex = 0;
			this.agentControlExtender.SetTableName(this.labelFilterName, null);
			this.labelFilterName.Text = "Name:";
			this.labelFilterName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxFilterName
			// 
			this.textBoxFilterName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.agentControlExtender.SetColumnName(this.textBoxFilterName, "DisplayName");
			this.textBoxFilterName.Location = new System.Drawing.Point(62, 9);
			this.agentControlExtender.SetMappingName(this.textBoxFilterName, "DisplayName");
			this.textBoxFilterName.MaxLength = 50;
			this.textBoxFilterName.Name = "textBoxFilterName";
			this.textBoxFilterName.Size = new System.Drawing.Size(481, 20);
			this.agentControlExtender.SetSourceTableName(this.textBoxFilterName, "Filter");
			this.textBoxFilterName.TabIndex = 1;
			this.agentControlExtender.SetTableName(this.textBoxFilterName, "Filter");
			this.textBoxFilterName.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxFilterName_Validating);
			this.textBoxFilterName.TextChanged += new System.EventHandler(this.textBoxFilterName_TextChanged);
			// 
			// panelHeader
			// 
			this.agentControlExtender.SetColumnName(this.panelHeader, null);
			this.panelHeader.Controls.Add(this.comboBoxSource);
			this.panelHeader.Controls.Add(this.labelSource);
			this.panelHeader.Controls.Add(this.labelInstructionalText);
			this.panelHeader.Controls.Add(this.labelFilterName);
			this.panelHeader.Controls.Add(this.textBoxFilterName);
			this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelHeader.Location = new System.Drawing.Point(0, 0);
			this.agentControlExtender.SetMappingName(this.panelHeader, null);
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(604, 84);
			this.agentControlExtender.SetSourceTableName(this.panelHeader, null);
			this.panelHeader.TabIndex = 3;
			this.agentControlExtender.SetTableName(this.panelHeader, null);
			// 
			// comboBoxSource
			// 
			this.agentControlExtender.SetColumnName(this.comboBoxSource, null);
			this.comboBoxSource.FormattingEnabled = true;
			this.comboBoxSource.Location = new System.Drawing.Point(62, 33);
			this.agentControlExtender.SetMappingName(this.comboBoxSource, null);
			this.comboBoxSource.Name = "comboBoxSource";
			this.comboBoxSource.Size = new System.Drawing.Size(112, 21);
			this.agentControlExtender.SetSourceTableName(this.comboBoxSource, null);
			this.comboBoxSource.TabIndex = 4;
			this.agentControlExtender.SetTableName(this.comboBoxSource, null);
			this.comboBoxSource.SelectionChangeCommitted += new System.EventHandler(this.comboBoxSource_SelectionChangeCommitted);
			// 
			// labelSource
			// 
			this.labelSource.AutoSize = true;
			this.agentControlExtender.SetColumnName(this.labelSource, null);
			this.labelSource.Location = new System.Drawing.Point(3, 37);
			this.agentControlExtender.SetMappingName(this.labelSource, null);
			this.labelSource.Name = "labelSource";
			this.labelSource.Size = new System.Drawing.Size(44, 13);
			this.agentControlExtender.SetSourceTableName(this.labelSource, null);
			this.labelSource.TabIndex = 3;
			this.agentControlExtender.SetTableName(this.labelSource, null);
			this.labelSource.Text = "Source:";
			// 
			// labelInstructionalText
			// 
			this.labelInstructionalText.AutoSize = true;
			this.agentControlExtender.SetColumnName(this.labelInstructionalText, null);
			this.labelInstructionalText.Location = new System.Drawing.Point(3, 64);
			this.agentControlExtender.SetMappingName(this.labelInstructionalText, null);
			this.labelInstructionalText.Name = "labelInstructionalText";
			this.labelInstructionalText.Size = new System.Drawing.Size(246, 13);
			this.agentControlExtender.SetSourceTableName(this.labelInstructionalText, null);
			this.labelInstructionalText.TabIndex = 2;
			this.agentControlExtender.SetTableName(this.labelInstructionalText, null);
			this.labelInstructionalText.Text = "Show only items that meet the following conditions:";
			// 
			// linkLabelAddCondition
			// 
			this.linkLabelAddCondition.AutoSize = true;
			this.agentControlExtender.SetColumnName(this.linkLabelAddCondition, null);
			this.linkLabelAddCondition.Location = new System.Drawing.Point(62, 9);
			this.agentControlExtender.SetMappingName(this.linkLabelAddCondition, null);
			this.linkLabelAddCondition.Name = "linkLabelAddCondition";
			this.linkLabelAddCondition.Size = new System.Drawing.Size(72, 13);
			this.agentControlExtender.SetSourceTableName(this.linkLabelAddCondition, null);
			this.linkLabelAddCondition.TabIndex = 0;
			this.agentControlExtender.SetTableName(this.linkLabelAddCondition, null);
			this.linkLabelAddCondition.TabStop = true;
			this.linkLabelAddCondition.Text = "Add condition";
			this.linkLabelAddCondition.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabelAddCondition.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelAddCondition_LinkClicked);
			// 
			// panelCriteriaLines
			// 
			this.panelCriteriaLines.AutoScroll = true;
			this.panelCriteriaLines.AutoSize = true;
			this.agentControlExtender.SetColumnName(this.panelCriteriaLines, null);
			this.panelCriteriaLines.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelCriteriaLines.Location = new System.Drawing.Point(0, 84);
			this.agentControlExtender.SetMappingName(this.panelCriteriaLines, null);
			this.panelCriteriaLines.MaximumSize = new System.Drawing.Size(0, 200);
			this.panelCriteriaLines.Name = "panelCriteriaLines";
			this.panelCriteriaLines.Size = new System.Drawing.Size(604, 0);
			this.agentControlExtender.SetSourceTableName(this.panelCriteriaLines, null);
			this.panelCriteriaLines.TabIndex = 5;
			this.agentControlExtender.SetTableName(this.panelCriteriaLines, null);
			// 
			// panelFooter
			// 
			this.agentControlExtender.SetColumnName(this.panelFooter, null);
			this.panelFooter.Controls.Add(this.labelPleaseWait);
			this.panelFooter.Controls.Add(this.linkLabelAddCondition);
			this.panelFooter.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelFooter.Location = new System.Drawing.Point(0, 84);
			this.agentControlExtender.SetMappingName(this.panelFooter, null);
			this.panelFooter.Name = "panelFooter";
			this.panelFooter.Size = new System.Drawing.Size(604, 26);
			this.agentControlExtender.SetSourceTableName(this.panelFooter, null);
			this.panelFooter.TabIndex = 6;
			this.agentControlExtender.SetTableName(this.panelFooter, null);
			// 
			// labelPleaseWait
			// 
			this.labelPleaseWait.AutoSize = true;
			this.agentControlExtender.SetColumnName(this.labelPleaseWait, null);
			this.labelPleaseWait.Location = new System.Drawing.Point(64, 8);
			this.agentControlExtender.SetMappingName(this.labelPleaseWait, null);
			this.labelPleaseWait.Name = "labelPleaseWait";
			this.labelPleaseWait.Size = new System.Drawing.Size(189, 13);
			this.agentControlExtender.SetSourceTableName(this.labelPleaseWait, null);
			this.labelPleaseWait.TabIndex = 1;
			this.agentControlExtender.SetTableName(this.labelPleaseWait, null);
			this.labelPleaseWait.Text = "Reading filter information.  Please wait.";
			this.labelPleaseWait.Visible = false;
			// 
			// formValidationManagerAgent
			// 
			this.formValidationManagerAgent.ControlExtender = "ManageFiltersControlExtender";
			this.formValidationManagerAgent.InstanceName = "ManageFiltersFormValidationManagerAgent";
			this.formValidationManagerAgent.ParentContainer = null;
			this.formValidationManagerAgent.StickMessages = false;
			// 
			// controlInitializationAgent
			// 
			this.controlInitializationAgent.ControlContainer = "ManageFiltersControlContainer";
			this.controlInitializationAgent.ControlExtender = "ManageFiltersControlExtender";
			this.controlInitializationAgent.FormattingServiceWorkingSetId = "ManageFiltersFormattingService";
			this.controlInitializationAgent.InstanceName = "ManageFiltersBrowserBaseCIA";
			this.controlInitializationAgent.MetaDataLoaderInformationWorkingSetId = "ManageFiltersMetaDataLoaderInformation";
			this.controlInitializationAgent.MetaDataLoaderWorkingSetId = "ManageFiltersMetaDataLoader";
			// 
			// ManageFiltersControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.agentControlExtender.SetColumnName(this, null);
			this.Controls.Add(this.panelFooter);
			this.Controls.Add(this.panelCriteriaLines);
			this.Controls.Add(this.panelHeader);
			this.agentControlExtender.SetMappingName(this, null);
			this.Name = "ManageFiltersControl";
			this.Size = new System.Drawing.Size(604, 208);
			this.agentControlExtender.SetSourceTableName(this, null);
			this.agentControlExtender.SetTableName(this, null);
			this.Resize += new System.EventHandler(this.ManageFiltersControl_Resize);
			this.panelHeader.ResumeLayout(false);
			this.panelHeader.PerformLayout();
			this.panelFooter.ResumeLayout(false);
			this.panelFooter.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.agentControlExtender)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}
}
