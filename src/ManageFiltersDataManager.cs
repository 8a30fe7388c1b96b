/*
 * Backs the filter management list for one filter reference: it supplies a sorted view of the
 * usable filters and handles save, add, copy and delete of filter rows. Each operation records a
 * LastDataChange naming the change type and the row. Add and copy change only the in-memory data
 * set. Save and delete commit the whole data set with the stored connection type, then raise
 * FilterUpdated or FilterDeleted with the filter id. FilterSelector.OnFilterUpdated and
 * OnFilterDeleted match these signatures.
 */
using System;
using System.Data;
using System.Windows.Forms;

using Sage.Windows.Forms.CompositeControls;
using Sage.LS1.QueryBuilder;
using Sage.Windows.Forms.Controls;

namespace Sage.Windows.Forms.FilterAndSearchControls
{
	public class ManageFiltersDataManager : IDataManager, ISave, INewRow, IDeleteRow, ICopyRow
	{
		private FilterReferenceDataSet.FilterReferenceRow _filterReference;
		private DataChange _lastDataChanged;
		private bool _bInternalUse;
		private string _connectionType;

		internal event FilterUpdatedEventHandler FilterUpdated;
		internal event FilterDeletedEventHandler FilterDeleted;

		public ManageFiltersDataManager(FilterReferenceDataSet.FilterReferenceRow fr, bool bInternalUse, string connectionType)
		{
			_filterReference = fr;
			_bInternalUse = bInternalUse;
			_connectionType = connectionType;
		}

		/// <summary>
		/// Builds a separate table with the same schema and imports the usable filters. Rows in the
		/// view are therefore copies, and edits to them do not reach the data set.
		/// </summary>
		public DataView ListDataView
		{
			get
			{
				FilterReferenceDataSet fr = (FilterReferenceDataSet)_filterReference.Table.DataSet;
				DataTable resultTable = fr.Filter.Clone();
				foreach(FilterReferenceDataSet.FilterRow filter in _filterReference.GetFilterRows())
				{
					if(filter.AllFieldsAreAvailable)
					{
						resultTable.ImportRow(filter);
					}
				}
				resultTable.DefaultView.Sort = "DisplayName";
				return resultTable.DefaultView;
			}
		}

		public DataChange LastDataChange
		{
			get
			{
				return _lastDataChanged;
			}
		}

		public void SaveChanges(object data)
		{
			// Data that is not a filter row is ignored.
			if(data is FilterReferenceDataSet.FilterRow)
			{
				try
				{
					// Reaches the data set through the filter's parent reference row and commits
					// all pending changes in it, not just this filter.
					FilterReferenceDataSet fr = (FilterReferenceDataSet)((FilterReferenceDataSet.FilterRow)data).FilterReferenceRow.Table.DataSet;
					FilterReferenceDataSet.CommitToDatabase(fr, _connectionType);
					_lastDataChanged = new DataChange(DataChange.ChangeType.Update, (FilterReferenceDataSet.FilterRow)data);
					if (FilterUpdated != null)
					{
						FilterUpdated(this, ((FilterReferenceDataSet.FilterRow)data).FilterId);
					}
				}
				catch(Sage.Business.AOF.DataUpdateException ex)
				{
					string detail;
					// A duplicate display name within one filter reference is recognized from the
					// database message text. The error is shown and not rethrown, so
					// LastDataChange is left as before and no event is raised.
					if(ex.Message.Contains("duplicate key") && ex.Message.Contains("UIX_Filter_FilterReferenceId_DisplayName"))
					{
						detail = string.Format(Strings.Error_DupKeyOnSave, ((FilterReferenceDataSet.FilterRow)data).DisplayName);
					}
					else
					{
						detail = Strings.Error_GenericErrorOnSave;
					}
					TaskMessageBox.Show(Strings.Error_FilterCouldNotBeSaved, Strings.Caption_ManageFilters, MessageBoxButtons.OK, MessageBoxIcon.None, new TaskMessageBoxOptions(), detail);

				}
			}
		}

		public bool CanAddNewRow(out string reason)
		{
			reason = "";
			return true;
		}

		public void AddNewRow()
		{
			FilterReferenceDataSet.FilterRow newFilter = _filterReference.AddFilterRow();
			_lastDataChanged = new DataChange(DataChange.ChangeType.Insert, newFilter);

		}

		public bool CanDeleteRow(DataRow row, out string reason)
		{
			FilterReferenceDataSet.FilterRow filterrow = row as FilterReferenceDataSet.FilterRow;
			// Filters with a system source cannot be deleted; all other filters can.
			if(filterrow.FilterSource == FilterReferenceDataSet.FilterSource.System)
			{
				reason = "This filter was installed with the software and cannot be deleted.";
				return false;
			}
			else
			{
				reason = string.Empty;
				return true;
			}
		}
		
		public void DeleteRow(DataRow row)
		{
			// The incoming row may come from the copied list table, so the live row is looked up
			// by id.
			FilterReferenceDataSet.FilterRow filter = GetFilterRow(row);
			// Read before Delete, because the current values of a deleted row can no longer be
			// read.
			string filterId = filter.FilterId;

			FilterReferenceDataSet fr = (FilterReferenceDataSet)_filterReference.Table.DataSet;
			_lastDataChanged = new DataChange(DataChange.ChangeType.Delete, filter);
			filter.Delete();
			FilterReferenceDataSet.CommitToDatabase (fr, _connectionType);
			if (FilterDeleted != null)
			{
				FilterDeleted(this, filterId);
			}
		}

		public bool CanCopyRow(DataRow row, out string reason)
		{
			reason = string.Empty;
			return true;
		}

		public void CopyRow(DataRow row)
		{
			FilterReferenceDataSet.FilterRow filter = GetFilterRow(row);
			// The copy lives only in the data set until a later save commits it.
			FilterReferenceDataSet.FilterRow dupFilter = _filterReference.CopyFilterRow(filter);
			_lastDataChanged = new DataChange(DataChange.ChangeType.Insert, dupFilter);
		}

		public FilterReferenceDataSet.FilterRow GetFilterRow(string filterId)
		{
			return _filterReference.GetFilterRowByID(filterId);
		}

		private FilterReferenceDataSet.FilterRow GetFilterRow(DataRow row)
		{
			FilterReferenceDataSet.FilterRow original = row as FilterReferenceDataSet.FilterRow;
			// Maps a row, possibly a copy from ListDataView, back to the live row in the data set
			// by its FilterId.
			return _filterReference.GetFilterRowByID(original.FilterId);
		}
	}
}
