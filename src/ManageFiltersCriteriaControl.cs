using System;
using System.Windows.Forms;

using Sage.LS1.QueryBuilder;

namespace Sage.Windows.Forms.FilterAndSearchControls
{
	/// <summary>
	/// One condition line of the filter shown in a ManageFiltersControl: column, operator, value
	/// and a Remove link. The line is written into its term row only by ValidateAndGetChanges.
	/// </summary>
	internal class ManageFiltersCriteriaControl : System.Windows.Forms.UserControl
	{
		private ManageFiltersControl _parent;
		private FilterReferenceDataSet.FilterCriteriaTermRow _criteriaTerm;

		private System.Windows.Forms.ComboBox comboBoxColumn;
		private System.Windows.Forms.ComboBox comboBoxOperator;
		private System.Windows.Forms.TextBox textBoxValue;
		private System.Windows.Forms.LinkLabel linkLabelRemove;

		public ManageFiltersCriteriaControl(ManageFiltersControl parent)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			_parent = parent;

			// The columns the filter reference offers, and the operators the query builder knows.
			foreach ( FilterReferenceDataSet.FilterableColumnRow filterableColumnRow in _parent.FilterReference.GetFilterableColumnRows() )
			{
				comboBoxColumn.Items.Add(filterableColumnRow.ColumnName);
			}
			comboBoxOperator.Items.AddRange(QueryBuilder.Operators);

			_parent.AgentControlExtender.SetColumnName(comboBoxColumn, "ColumnName");
			_parent.AgentControlExtender.SetColumnName(comboBoxOperator, "Operator");
			_parent.AgentControlExtender.SetColumnName(textBoxValue, "Value");
			_parent.ToolTip.SetToolTip(linkLabelRemove, "Remove this condition");
		}

		/// <summary>
		/// Shows the term, or hides the line when it is null.
		/// </summary>
		public void DisplayCriteria(FilterReferenceDataSet.FilterCriteriaTermRow criteriaTerm)
		{
			_criteriaTerm = criteriaTerm;
			if ( criteriaTerm == null )
			{
				this.Visible = false;
				return;
			}

			comboBoxColumn.SelectedItem = criteriaTerm.ColumnName;
			comboBoxOperator.SelectedItem = criteriaTerm.Operator;
			textBoxValue.Text = criteriaTerm.Value;

			bool bReadOnly = _parent.FilterIsReadOnly;
			comboBoxColumn.Enabled = !bReadOnly;
			comboBoxOperator.Enabled = !bReadOnly;
			textBoxValue.ReadOnly = bReadOnly;
			// A filter keeps at least one condition.
			linkLabelRemove.Visible = !bReadOnly && _parent.CriteriaCount > 1;
			this.Visible = true;
		}

		/// <summary>
		/// Called on the first line when a second one is added.
		/// </summary>
		public void PrepareLinkLabelRemove()
		{
			linkLabelRemove.Visible = !_parent.FilterIsReadOnly;
		}

		public bool ValidateAndGetChanges()
		{
			_criteriaTerm.ColumnName = (string)comboBoxColumn.SelectedItem;
			_criteriaTerm.Operator = (string)comboBoxOperator.SelectedItem;
			_criteriaTerm.Value = textBoxValue.Text;

			return true;
		}

		private void criteria_Changed(object sender, System.EventArgs e)
		{
			_parent.FireDataChangedEvent();
		}

		private void linkLabelRemove_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The other lines are written first, because the filter is displayed again from its
			// rows.
			_parent.ValidateAndGetChanges_CriteriaControls();
			_criteriaTerm.Delete();
			_parent.DisplayFilter();
			_parent.FireDataChangedEvent();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.comboBoxColumn = new System.Windows.Forms.ComboBox();
			this.comboBoxOperator = new System.Windows.Forms.ComboBox();
			this.textBoxValue = new System.Windows.Forms.TextBox();
			this.linkLabelRemove = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// comboBoxColumn
			// 
			this.comboBoxColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxColumn.FormattingEnabled = true;
			this.comboBoxColumn.Location = new System.Drawing.Point(62, 3);
			this.comboBoxColumn.Name = "comboBoxColumn";
			this.comboBoxColumn.Size = new System.Drawing.Size(150, 21);
			this.comboBoxColumn.TabIndex = 0;
			this.comboBoxColumn.SelectionChangeCommitted += new System.EventHandler(this.criteria_Changed);
			// 
			// comboBoxOperator
			// 
			this.comboBoxOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxOperator.FormattingEnabled = true;
			this.comboBoxOperator.Location = new System.Drawing.Point(218, 3);
			this.comboBoxOperator.Name = "comboBoxOperator";
			this.comboBoxOperator.Size = new System.Drawing.Size(110, 21);
			this.comboBoxOperator.TabIndex = 1;
			this.comboBoxOperator.SelectionChangeCommitted += new System.EventHandler(this.criteria_Changed);
			// 
			// textBoxValue
			// 
			this.textBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxValue.Location = new System.Drawing.Point(334, 3);
			this.textBoxValue.MaxLength = 100;
			this.textBoxValue.Name = "textBoxValue";
			this.textBoxValue.Size = new System.Drawing.Size(209, 20);
			this.textBoxValue.TabIndex = 2;
			this.textBoxValue.TextChanged += new System.EventHandler(this.criteria_Changed);
			// 
			// linkLabelRemove
			// 
			this.linkLabelRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.linkLabelRemove.AutoSize = true;
			this.linkLabelRemove.Location = new System.Drawing.Point(549, 6);
			this.linkLabelRemove.Name = "linkLabelRemove";
			this.linkLabelRemove.Size = new System.Drawing.Size(47, 13);
			this.linkLabelRemove.TabIndex = 3;
			this.linkLabelRemove.TabStop = true;
			this.linkLabelRemove.Text = "Remove";
			this.linkLabelRemove.Visible = false;
			this.linkLabelRemove.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRemove_LinkClicked);
			// 
			// ManageFiltersCriteriaControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.linkLabelRemove);
			this.Controls.Add(this.textBoxValue);
			this.Controls.Add(this.comboBoxOperator);
			this.Controls.Add(this.comboBoxColumn);
			this.Name = "ManageFiltersCriteriaControl";
			this.Size = new System.Drawing.Size(604, 27);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
