// Stand-in for the outside library Sage.Windows.Forms.CompositeControls: the interfaces between a
// data manager and a details control, and the list/details host that drives them.
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Sage.Windows.Forms.Controls;

namespace Sage.Windows.Forms.CompositeControls
{
	public class DataChange
	{
		public enum ChangeType
		{
			Insert,
			Update,
			Delete
		}

		private readonly ChangeType _change;
		private readonly DataRow _row;

		public DataChange(ChangeType change, DataRow row)
		{
			_change = change;
			_row = row;
		}

		public ChangeType Change
		{
			get { return _change; }
		}

		public DataRow Row
		{
			get { return _row; }
		}
	}

	public interface IDataManager
	{
		DataView ListDataView { get; }

		DataChange LastDataChange { get; }
	}

	public interface ISave
	{
		void SaveChanges(object data);
	}

	public interface INewRow
	{
		bool CanAddNewRow(out string reason);

		void AddNewRow();
	}

	public interface IDeleteRow
	{
		bool CanDeleteRow(DataRow row, out string reason);

		void DeleteRow(DataRow row);
	}

	public interface ICopyRow
	{
		bool CanCopyRow(DataRow row, out string reason);

		void CopyRow(DataRow row);
	}

	public interface IDetails
	{
		void DisplayRow(DataRow row);

		void DisplayBlank();
	}

	public interface IEditableDetails
	{
		event EventHandler DataChanged;

		void CancelChanges();

		bool ValidateAndGetChanges(out object data);
	}

	/// <summary>
	/// The data manager's list beside the details of the selected row, with New, Copy, Delete,
	/// Save and Cancel. While the details hold unsaved changes, only Save and Cancel are enabled.
	/// </summary>
	public class ListDetailsForm : Form
	{
		private IDataManager _dataManager;
		private Control _details;
		private readonly ListBox listBox = new ListBox();
		private readonly FlowLayoutPanel panelButtons = new FlowLayoutPanel();
		private bool _bDisplaying;
		private bool _bChanged;

		public void Attach(IDataManager dataManager, Control details, string displayMember)
		{
			_dataManager = dataManager;
			_details = details;
			ClientSize = new Size(details.Width + 200, details.Height + 120);
			details.Dock = DockStyle.Fill;
			listBox.Dock = DockStyle.Left;
			listBox.Width = 200;
			listBox.DisplayMember = displayMember;
			listBox.Name = "listBox";
			listBox.SelectedIndexChanged += delegate { Display(); };
			panelButtons.Dock = DockStyle.Bottom;
			panelButtons.Height = 32;
			AddButton("New", delegate { New(); });
			AddButton("Copy", delegate { Copy(); });
			AddButton("Delete", delegate { Delete(); });
			AddButton("Save", delegate { Save(); });
			AddButton("Cancel", delegate { Cancel(); }).CausesValidation = false;
			Controls.Add(details);
			Controls.Add(listBox);
			Controls.Add(panelButtons);
			((IEditableDetails)details).DataChanged += delegate
			{
				if (!_bDisplaying)
				{
					SetChanged(true);
				}
			};
			RefreshList();
			SetChanged(false);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Unsaved changes are not left behind in the data manager's rows.
			if (_bChanged)
			{
				Cancel();
			}
			e.Cancel = false;
			base.OnFormClosing(e);
		}

		private Button AddButton(string text, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.Name = "button" + text;
			button.Click += click;
			panelButtons.Controls.Add(button);
			return button;
		}

		private DataRow SelectedRow
		{
			get
			{
				DataRowView view = listBox.SelectedItem as DataRowView;
				return view == null ? null : view.Row;
			}
		}

		private void Display()
		{
			_bDisplaying = true;
			if (SelectedRow != null)
			{
				((IDetails)_details).DisplayRow(SelectedRow);
			}
			else
			{
				((IDetails)_details).DisplayBlank();
			}
			_bDisplaying = false;
		}

		/// <summary>
		/// Reloads the list and selects the row of the last change, else the first.
		/// </summary>
		private void RefreshList()
		{
			DataView view = _dataManager.ListDataView;
			DataChange change = _dataManager.LastDataChange;
			int index = -1;
			if (change != null && (change.Row.RowState & (DataRowState.Deleted | DataRowState.Detached)) == 0)
			{
				index = view.Find(change.Row[view.Sort]);
			}
			_bDisplaying = true;
			listBox.DataSource = view;
			listBox.SelectedIndex = index >= 0 ? index : Math.Min(0, view.Count - 1);
			_bDisplaying = false;
			Display();
		}

		private void SetChanged(bool bChanged)
		{
			_bChanged = bChanged;
			listBox.Enabled = !bChanged;
			foreach (Control button in panelButtons.Controls)
			{
				button.Enabled = (button.Text == "Save" || button.Text == "Cancel") == bChanged;
			}
		}

		private bool Allowed(bool bAllowed, string reason)
		{
			if (!bAllowed)
			{
				TaskMessageBox.Show(reason, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning, new TaskMessageBoxOptions(), "");
			}
			return bAllowed;
		}

		private void New()
		{
			string reason;
			INewRow newRow = (INewRow)_dataManager;
			if (Allowed(newRow.CanAddNewRow(out reason), reason))
			{
				newRow.AddNewRow();
				RefreshList();
				SetChanged(true);
			}
		}

		private void Copy()
		{
			string reason;
			ICopyRow copyRow = (ICopyRow)_dataManager;
			if (SelectedRow != null && Allowed(copyRow.CanCopyRow(SelectedRow, out reason), reason))
			{
				copyRow.CopyRow(SelectedRow);
				RefreshList();
				SetChanged(true);
			}
		}

		private void Delete()
		{
			string reason;
			IDeleteRow deleteRow = (IDeleteRow)_dataManager;
			if (SelectedRow != null && Allowed(deleteRow.CanDeleteRow(SelectedRow, out reason), reason))
			{
				deleteRow.DeleteRow(SelectedRow);
				RefreshList();
			}
		}

		private void Save()
		{
			object data;
			if (((IEditableDetails)_details).ValidateAndGetChanges(out data))
			{
				// The data manager records a change only when the save succeeded.
				DataChange before = _dataManager.LastDataChange;
				((ISave)_dataManager).SaveChanges(data);
				if (_dataManager.LastDataChange != before)
				{
					SetChanged(false);
					RefreshList();
				}
			}
		}

		private void Cancel()
		{
			DataChange change = _dataManager.LastDataChange;
			if (change != null && change.Row.RowState == DataRowState.Added)
			{
				// A row that was never saved has nothing to go back to: it is dropped.
				change.Row.Table.DataSet.RejectChanges();
			}
			else
			{
				_bDisplaying = true;
				((IEditableDetails)_details).CancelChanges();
				_bDisplaying = false;
			}
			SetChanged(false);
			RefreshList();
		}
	}
}
