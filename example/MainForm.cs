/*
 * Shows customers from a QueryBuilder result in a read-only grid under a FilterSelector that
 * shares the same query builder; the selector gets its session, query builder and reference name
 * before Initialize is called.
 */
using System;
using System.Windows.Forms;
using Sage.AOF;
using Sage.LS1.QueryBuilder;
using Sage.Windows.Forms.FilterAndSearchControls;

namespace Example
{
	/// <summary>
	/// The host program: the customers, filtered by the FilterSelector above them.
	/// </summary>
	public class MainForm : Form
	{
		private FilterSelector filterSelector;
		private DataGridView dataGridView;

		public MainForm()
		{
			InitializeComponent();

			QueryBuilder queryBuilder = new QueryBuilder("CoreConnection", "Customer");
			dataGridView.DataSource = queryBuilder.Result;
			filterSelector.TaskSession = new TaskSession();
			filterSelector.QueryBuilder = queryBuilder;
			filterSelector.FilterReferenceName = "Customers";
			filterSelector.Initialize();
		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}

		private void InitializeComponent()
		{
			this.filterSelector = new Sage.Windows.Forms.FilterAndSearchControls.FilterSelector();
			this.dataGridView = new System.Windows.Forms.DataGridView();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// filterSelector
			// 
			this.filterSelector.Dock = System.Windows.Forms.DockStyle.Top;
			this.filterSelector.Name = "filterSelector";
			this.filterSelector.TabIndex = 0;
			// 
			// dataGridView
			// 
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.ReadOnly = true;
			this.dataGridView.TabIndex = 1;
			// 
			// MainForm
			// 
			this.ClientSize = new System.Drawing.Size(560, 300);
			this.Controls.Add(this.dataGridView);
			this.Controls.Add(this.filterSelector);
			this.Name = "MainForm";
			this.Text = "Customers";
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
