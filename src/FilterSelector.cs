/*
 * Lets the user pick one saved filter from a drop-down list and applies it to a query builder as
 * the criteria under the key "FilterSelector", re-running the query when the choice changes. The
 * host sets the connection type, loader and formatter, then FilterReferenceName, which loads the
 * filter data set; the loader and formatter setters also push their values into a data set that is
 * already loaded. Initialize then fills the list and restores a persisted or initial choice. Every
 * selection path ends in ReQueryIfNeeded, which compares against the last applied id and a
 * pending-requery flag before querying and saving the choice.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Sage.Data.MetaData;
using Sage.Windows.Forms.Controls;
using Sage.LS1.QueryBuilder;
using Sage.AOF;
using Sage.Formatting;
using System.Reflection;
using System.Resources;
using Sage.Windows.Forms.FilterAndSearchControls.Properties;

namespace Sage.Windows.Forms.FilterAndSearchControls
{
	public partial class FilterSelector : UserControl
	{
        /// <summary>
        /// Id of the "(not filtered)" entry; selecting it removes the criteria instead of replacing
        /// it, and FilterSettings uses it as its default.
        /// </summary>
        internal const string UNFILTERED_ID = "-1";
		private FilterReferenceDataSet _FilterReferenceDataSet;
        internal FilterReferenceDataSet.FilterReferenceRow _FilterReference;
		private QueryBuilder _QueryBuilder;

		private TaskSession _TaskSession;
		private IStringFormatter _StringFormatter;
		private IMetaDataLoader _MetaDataLoader;

		/// <summary>
		/// Id last applied to the query builder. It starts as null, so the first ReQueryIfNeeded
		/// always sees a difference and runs the query.
		/// </summary>
		private string _selectedFilterId;

		/// <summary>
		/// When left empty, PersistenceBucketName falls back to the filter reference name.
		/// </summary>
		private string _persistenceBucketName;

		/// <summary>
		/// Did a filter change since the last requery? This could happen if a filter is edited or deleted.
		/// </summary>
		private bool _bNeedToRequery;
    	private System.ComponentModel.IContainer components;
        private Label label1;
        private ComboBox comboBox1;
        private ImageList imageList1;
        private ToolTip toolTip1;
        private Button buttonManageFilters;
		/// <summary>
		/// Passed to the data set load here and to the commits in ManageFiltersDataManager.
		/// </summary>
		private string _connectionType = "CoreConnection";


		public FilterSelector()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            toolTip1.SetToolTip(this.buttonManageFilters, Strings.Caption_ManageFilters);

			buttonManageFilters.Image = ResourceHelpers.LoadImageFromResource(System.Reflection.Assembly.GetExecutingAssembly(),"Sage.Windows.Forms.FilterAndSearchControls.Images.Filter2HS.png");
		}

		public string ConnectionType
		{
			get
			{
				return _connectionType;
			}
			set
			{
				_connectionType = value;
			}
		}

		public string FilterReferenceName
		{
			set
			{
				// Reloads only when the name differs, so setting the current name again keeps the
				// loaded data set and row.
				if(_FilterReference == null || (_FilterReference.Name != value))
				{
					// Cleared first so that if the load below throws, the getter returns an empty
					// string rather than the old name.
					_FilterReference = null;
					_FilterReferenceDataSet = FilterReferenceDataSet.SelectByFilterReferenceName(value, _connectionType);
					_FilterReferenceDataSet.MetaDataLoader = _MetaDataLoader;
					_FilterReferenceDataSet.StringFormatter = _StringFormatter;
					// Assumes the lookup returned at least one filter reference row.
					_FilterReference = _FilterReferenceDataSet.FilterReference[0];
				}
			}
			get
			{
				if(_FilterReference != null)
				{
					return _FilterReference.Name;
				}
				else
				{
					return "";
				}
			}
		}

		public string PersistenceBucketName
		{
			get
			{
                // Requires a loaded filter reference when no bucket name was set.
                if (String.IsNullOrEmpty(_persistenceBucketName))
                {
                    return _FilterReference.Name;
                }
                else
                {
                    return _persistenceBucketName;
                }
			}
			set
			{
				_persistenceBucketName = value;
			}
		}

		public string PersistenceSettingsFileName
		{
            get 
            {
                // Every selector shares this file name; the bucket name keeps their settings
                // apart.
                return Strings.Persistence_FilterSettings;
            }
		}

		public QueryBuilder QueryBuilder
		{
			set
			{
				_QueryBuilder = value;
			}
			get
			{
				return _QueryBuilder;
			}
		}

		public TaskSession TaskSession
		{
			set
			{
				_TaskSession = value;
			}
			get
			{
				return _TaskSession;
			}
		}

		public IStringFormatter StringFormatter
		{
			set
			{
				_StringFormatter = value;

				if(_FilterReferenceDataSet != null)
				{
					_FilterReferenceDataSet.StringFormatter = value;
				}
			}
			get
			{
				return _StringFormatter;
			}
		}

		public IMetaDataLoader MetaDataLoader
		{
			set
			{
				_MetaDataLoader = value;

				if(_FilterReferenceDataSet != null)
				{
					_FilterReferenceDataSet.MetaDataLoader = value;
				}
			}
			get
			{
				return _MetaDataLoader;
			}
		}


		/// <summary>
		/// Gets or Sets the selected filter.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedFilter
		{
			get
			{
				return _selectedFilterId;
			}

			set
			{
				bool bFound = false;
				// PopulateDropList adds only FilterSelectorComboBoxItem objects, so the cast
				// always yields an item.
				foreach(object o in comboBox1.Items)
				{
					FilterSelectorComboBoxItem item = o as FilterSelectorComboBoxItem;

					if(item.FilterId == value)
					{
						comboBox1.SelectedItem = item;
						bFound = true;
						break;
					}
				}
								
				// An id not in the list, such as a deleted filter's, falls back to the first
				// entry. That is "(not filtered)" when allowed, otherwise the first filter by
				// name. An empty list keeps no selection.
				if(!bFound && comboBox1.Items.Count > 0)
				{
					comboBox1.SelectedIndex = 0;
				}

				// Changing SelectedItem may already have run ReQueryIfNeeded through
				// SelectedIndexChanged, so this call then finds nothing to do. It matters when the
				// selection is unchanged but a filter edit or delete has set the requery flag.
				ReQueryIfNeeded();
			}
		}


		private string PersistedSelection
		{
			get
			{
				// "0" means nothing is persisted. It is returned when persistence is off or the
				// settings fail to load.
				if(_FilterReference.PersistSelection)
				{
					var settings = new PersistedSettings<FilterSettings>(PersistenceBucketName, PersistenceSettingsFileName);
					if(settings.Load())
					{
						return settings.Data.SelectedFilter;
					}
				}
				
				return "0";
			}
			set
			{
				if(_FilterReference.PersistSelection)
				{
					var settings = new PersistedSettings<FilterSettings>(PersistenceBucketName, PersistenceSettingsFileName);
					settings.Data.SelectedFilter = value;
					settings.Save();
				}
			}
		}

		public void Initialize()
		{
			if(_FilterReference ==  null)
			{
				return;
			}

			PopulateDropList();

			// load and apply past settings if any
			string pastselection = this.PersistedSelection;
			// "0" differs from UNFILTERED_ID, so a persisted "-1" still restores an explicit "(not
			// filtered)" choice.
			if(pastselection != "0")
			{
				this.SelectedFilter = pastselection;
			}
			else if( !string.IsNullOrEmpty(_FilterReference.InitialSelection) )
			{
                FilterReferenceDataSet.FilterRow row = _FilterReference.GetFilterRow(_FilterReference.InitialSelection);

                // An initial selection with no matching filter row falls back to the unfiltered
                // entry.
                this.SelectedFilter = (row != null) ? row.FilterId : UNFILTERED_ID;
			}
			else
			{
                this.SelectedFilter = UNFILTERED_ID;
			}
		}

		public void PopulateDropList()
		{
			comboBox1.Items.Clear();
			comboBox1.ValueMember = "FilterId";
			comboBox1.DisplayMember = "DisplayName";
			// Sorts the filters by their display text as they are added.
			comboBox1.Sorted = true;

			foreach(FilterReferenceDataSet.FilterRow fr in _FilterReference.GetFilterRows())
			{
                // Filters whose fields are not all available are left out, so a stored id for one
                // of them falls back to the first entry in SelectedFilter.
                if (fr.AllFieldsAreAvailable)
                {
				    comboBox1.Items.Add(new FilterSelectorComboBoxItem(fr.FilterId,fr.DisplayName));
                }
			}

		    if(_FilterReference.AllowUnfiltered)
		    {
				// Sorting is turned off before the insert so that "(not filtered)" stays at index
				// 0 instead of being sorted in by name; the filters added above keep their sorted
				// order.
				comboBox1.Sorted = false;
				comboBox1.Items.Insert(0, new FilterSelectorComboBoxItem(UNFILTERED_ID, "(not filtered)"));
		    }
		}

		/// <summary>
		/// List entry pairing a filter id with its display text; ValueMember and DisplayMember
		/// above name its two properties.
		/// </summary>
		private class FilterSelectorComboBoxItem
		{
			private string _displayName;
			private string _filterId = "0";

			public FilterSelectorComboBoxItem(string filterId, string displayName)
			{
				_filterId = filterId;
				_displayName = displayName;
			}

			/// <summary>
			/// This is the value that will be hidden internally, so it is what gets looked
			/// up whenever this combobox item is chosen.
			/// </summary>
			public string FilterId
			{
				get
				{
					return _filterId;
				}
			}

			/// <summary>
			/// This is the value that will be the combobox item label. This helps to display and
			/// sort descriptive alias's to users.
			/// </summary>
			public string DisplayName
			{
				get
				{
					return _displayName;
				}
			}
		}

        private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			// While the list is open, moving through the entries changes the index each time; the
			// query waits for DropDownClosed, so it runs once for the final choice.
			if(!comboBox1.DroppedDown)
			{
				ReQueryIfNeeded();
			}
        }

		private void comboBox1_DropDownClosed(object sender, EventArgs e)
		{
			ReQueryIfNeeded();
		}

		private void ReQueryIfNeeded()
		{
        	FilterSelector.FilterSelectorComboBoxItem item = comboBox1.SelectedItem as FilterSelector.FilterSelectorComboBoxItem;

            // No selection counts as unfiltered.
            string filterSelectionId = (item == null) ? UNFILTERED_ID : item.FilterId;
			
			// For example, choosing the entry already applied with no pending edit does nothing,
			// while an edit to that filter sets the flag and forces a rerun with the same id.
			if(filterSelectionId != _selectedFilterId || _bNeedToRequery)
			{
				_selectedFilterId = filterSelectionId;

				if(_QueryBuilder != null)
				{
                    if(_selectedFilterId != UNFILTERED_ID)
					{
						// Replacing under one fixed key keeps at most one criteria from this
						// control on the query.
						_QueryBuilder.ReplaceCriteria("FilterSelector", _FilterReference.GetFilterRowByID(_selectedFilterId));
					}
					else
					{
						_QueryBuilder.RemoveCriteria("FilterSelector");
					}
				
					// this will invalidate all the sections and re-run the query for each section
					_QueryBuilder.ExecuteQuery();
				}

				// The flag is cleared and the choice saved even without a query builder.
				_bNeedToRequery = false;

				this.PersistedSelection = _selectedFilterId;
			}
		}


        private void buttonManageFilters_Click(object sender, System.EventArgs e)
        {
			Cursor.Current = Cursors.WaitCursor;

            ManageFilters.ShowDialog(this);

			// The dialog may have added, copied, renamed or deleted filters, so the list is
			// rebuilt and the previous id selected again.
			PopulateDropList();
			// If the selected filter, say id "7", was deleted, OnFilterDeleted has set the id to
			// "-1" and the flag. The selection then becomes "(not filtered)", or the first filter
			// when unfiltered is not allowed, and the query reruns.
			this.SelectedFilter = _selectedFilterId;

			Cursor.Current = Cursors.Default;

			comboBox1.Focus();
		}

		internal void OnFilterUpdated(object sender, string filterId)
		{
			// Only marks a rerun as pending; it happens at the next ReQueryIfNeeded, such as the
			// reselection after the dialog closes.
			if(filterId == _selectedFilterId)
			{
				_bNeedToRequery = true;
			}
		}

		internal void OnFilterDeleted(object sender, string filterId)
		{
			if(filterId == _selectedFilterId)
			{
				_selectedFilterId = UNFILTERED_ID;
				_bNeedToRequery = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Builds the label, drop-down list and manage button, and wires the two combo box events
        /// that lead to ReQueryIfNeeded.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterSelector));
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonManageFilters = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Filter";
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(32, 4);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(194, 21);
            this.comboBox1.TabIndex = 1;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            this.comboBox1.DropDownClosed += new System.EventHandler(this.comboBox1_DropDownClosed);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
            this.imageList1.Images.SetKeyName(0, "");
            // 
            // buttonManageFilters
            // 
            this.buttonManageFilters.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonManageFilters.BackColor = System.Drawing.SystemColors.Window;
            this.buttonManageFilters.FlatAppearance.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.buttonManageFilters.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonManageFilters.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonManageFilters.ImageIndex = 0;
            this.buttonManageFilters.Location = new System.Drawing.Point(227, 4);
            this.buttonManageFilters.Margin = new System.Windows.Forms.Padding(0);
            this.buttonManageFilters.Name = "buttonManageFilters";
            this.buttonManageFilters.Size = new System.Drawing.Size(21, 21);
            this.buttonManageFilters.TabIndex = 2;
            this.buttonManageFilters.UseVisualStyleBackColor = false;
            this.buttonManageFilters.Click += new System.EventHandler(this.buttonManageFilters_Click);
            // 
            // FilterSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.buttonManageFilters);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label1);
            this.Name = "FilterSelector";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.Size = new System.Drawing.Size(250, 28);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
	}
}
