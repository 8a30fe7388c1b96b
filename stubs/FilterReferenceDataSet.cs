// Stand-in for the outside library Sage.LS1.QueryBuilder (its filter data set): a hand-written
// typed DataSet of one filter reference, loaded from and committed to PostgreSQL through Npgsql.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using Npgsql;
using Sage.Business.AOF;
using Sage.Data;
using Sage.Data.MetaData;
using Sage.Formatting;

namespace Sage.LS1.QueryBuilder
{
	public class FilterReferenceDataSet : DataSet
	{
		public enum FilterSource
		{
			System,
			User
		}

		public FilterReferenceDataSet()
		{
			AddTable<FilterReferenceRow>("FilterReference", "FilterReferenceId:Int32 Name EntityDescription AllowUnfiltered:Boolean PersistSelection:Boolean InitialSelection");
			AddTable<FilterableColumnRow>("FilterableColumn", "FilterableColumnId:Int32 FilterReferenceId:Int32 ColumnName DataSourceTableName");
			AddTable<FilterRow>("Filter", "FilterId FilterReferenceId:Int32 DisplayName FilterSource");
			AddTable<FilterCriteriaTermRow>("FilterCriteriaTerm", "FilterCriteriaTermId FilterId Sequence:Int32 ColumnName Operator Value");
			Relations.Add("FilterReference_FilterableColumn", FilterReference.Columns[0], FilterableColumn.Columns[1]);
			Relations.Add("FilterReference_Filter", FilterReference.Columns[0], Filter.Columns[1]);
			Relations.Add("Filter_FilterCriteriaTerm", Filter.Columns[0], FilterCriteriaTerm.Columns[1]);
		}

		public IMetaDataLoader MetaDataLoader { get; set; }

		public IStringFormatter StringFormatter { get; set; }

		public RowTable<FilterReferenceRow> FilterReference
		{
			get { return (RowTable<FilterReferenceRow>)Tables["FilterReference"]; }
		}

		public RowTable<FilterableColumnRow> FilterableColumn
		{
			get { return (RowTable<FilterableColumnRow>)Tables["FilterableColumn"]; }
		}

		public RowTable<FilterRow> Filter
		{
			get { return (RowTable<FilterRow>)Tables["Filter"]; }
		}

		public RowTable<FilterCriteriaTermRow> FilterCriteriaTerm
		{
			get { return (RowTable<FilterCriteriaTermRow>)Tables["FilterCriteriaTerm"]; }
		}

		/// <summary>
		/// Loads the reference of that name with its filterable columns, filters and their terms.
		/// </summary>
		public static FilterReferenceDataSet SelectByFilterReferenceName(string name, string connectionType)
		{
			FilterReferenceDataSet ds = new FilterReferenceDataSet();
			const string Reference = " JOIN FilterReference r ON r.FilterReferenceId = x.FilterReferenceId WHERE r.Name = @name";
			using (NpgsqlConnection connection = Open(connectionType))
			{
				Fill(connection, ds.FilterReference, "SELECT x.* FROM FilterReference x WHERE x.Name = @name", name);
				Fill(connection, ds.FilterableColumn, "SELECT x.* FROM FilterableColumn x" + Reference, name);
				Fill(connection, ds.Filter, "SELECT x.* FROM Filter x" + Reference, name);
				Fill(connection, ds.FilterCriteriaTerm, "SELECT t.* FROM FilterCriteriaTerm t JOIN Filter x ON x.FilterId = t.FilterId" + Reference + " ORDER BY t.Sequence", name);
			}
			return ds;
		}

		/// <summary>
		/// Writes the changed Filter and FilterCriteriaTerm rows in one transaction. The changes
		/// are accepted only when it commits; otherwise they stay pending and DataUpdateException
		/// carries the database's message.
		/// </summary>
		public static void CommitToDatabase(FilterReferenceDataSet ds, string connectionType)
		{
			using (NpgsqlConnection connection = Open(connectionType))
			using (NpgsqlTransaction transaction = connection.BeginTransaction())
			{
				try
				{
					Write(transaction, ds.FilterCriteriaTerm, DataRowState.Deleted);
					Write(transaction, ds.Filter, DataRowState.Deleted);
					Write(transaction, ds.Filter, DataRowState.Added | DataRowState.Modified);
					Write(transaction, ds.FilterCriteriaTerm, DataRowState.Added | DataRowState.Modified);
					transaction.Commit();
				}
				catch (NpgsqlException ex)
				{
					throw new DataUpdateException(ex.Message, ex);
				}
			}
			ds.AcceptChanges();
		}

		internal static NpgsqlConnection Open(string connectionType)
		{
			NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings[connectionType].ConnectionString);
			connection.Open();
			return connection;
		}

		private static void Fill(NpgsqlConnection connection, DataTable table, string sql, string name)
		{
			NpgsqlCommand command = new NpgsqlCommand(sql, connection);
			command.Parameters.AddWithValue("name", name);
			new NpgsqlDataAdapter(command).Fill(table);
		}

		private static void Write(NpgsqlTransaction transaction, DataTable table, DataRowState states)
		{
			DataTable changes = table.GetChanges(states);
			if (changes == null)
			{
				return;
			}
			string[] columns = table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
			foreach (DataRow row in changes.Rows)
			{
				NpgsqlCommand command = new NpgsqlCommand(null, transaction.Connection, transaction);
				string sql;
				if (row.RowState == DataRowState.Deleted)
				{
					command.Parameters.AddWithValue("p0", row[0, DataRowVersion.Original]);
					sql = "DELETE FROM {0} WHERE {1} = @p0";
				}
				else
				{
					for (int i = 0; i < columns.Length; i++)
					{
						command.Parameters.AddWithValue("p" + i, row[i]);
					}
					sql = row.RowState == DataRowState.Added ? "INSERT INTO {0} ({2}) VALUES ({3})" : "UPDATE {0} SET {4} WHERE {1} = @p0";
				}
				command.CommandText = string.Format(sql, table.TableName, columns[0], string.Join(", ", columns),
					string.Join(", ", columns.Select((c, i) => "@p" + i)), string.Join(", ", columns.Select((c, i) => c + " = @p" + i)));
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Columns are "Name" (text) or "Name:Type" (a System type); the first is the key.
		/// </summary>
		private void AddTable<T>(string name, string columns) where T : DataRow
		{
			RowTable<T> table = new RowTable<T>();
			table.TableName = name;
			foreach (string column in columns.Split(' '))
			{
				string[] parts = column.Split(':');
				table.Columns.Add(parts[0], Type.GetType("System." + (parts.Length > 1 ? parts[1] : "String")));
			}
			table.PrimaryKey = new DataColumn[] { table.Columns[0] };
			Tables.Add(table);
		}

		/// <summary>
		/// A table of typed rows. It survives Clone(): the clone makes rows of the same type.
		/// </summary>
		public class RowTable<T> : DataTable where T : DataRow
		{
			public T this[int index]
			{
				get { return (T)Rows[index]; }
			}

			protected override Type GetRowType()
			{
				return typeof(T);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return (T)Activator.CreateInstance(typeof(T), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { builder }, null);
			}

			protected override DataTable CreateInstance()
			{
				return new RowTable<T>();
			}
		}

		public class FilterReferenceRow : DataRow
		{
			internal FilterReferenceRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string Name
			{
				get { return (string)this["Name"]; }
			}

			public string EntityDescription
			{
				get { return this["EntityDescription"] as string ?? ""; }
			}

			public bool AllowUnfiltered
			{
				get { return (bool)this["AllowUnfiltered"]; }
			}

			public bool PersistSelection
			{
				get { return (bool)this["PersistSelection"]; }
			}

			/// <summary>
			/// The display name of the filter chosen when nothing was saved.
			/// </summary>
			public string InitialSelection
			{
				get { return this["InitialSelection"] as string; }
			}

			public FilterRow[] GetFilterRows()
			{
				return GetChildRows("FilterReference_Filter").Cast<FilterRow>().ToArray();
			}

			public FilterableColumnRow[] GetFilterableColumnRows()
			{
				return GetChildRows("FilterReference_FilterableColumn").Cast<FilterableColumnRow>().ToArray();
			}

			public FilterRow GetFilterRow(string displayName)
			{
				return GetFilterRows().FirstOrDefault(f => f.DisplayName == displayName);
			}

			public FilterRow GetFilterRowByID(string filterId)
			{
				return GetFilterRows().FirstOrDefault(f => f.FilterId == filterId);
			}

			/// <summary>
			/// A new User filter with one default term, under a name not yet used here.
			/// </summary>
			public FilterRow AddFilterRow()
			{
				FilterRow filter = NewFilterRow("New Filter");
				filter.AddFilterCriteriaTerm(true);
				return filter;
			}

			/// <summary>
			/// A User filter under a new name with copies of the source's terms.
			/// </summary>
			public FilterRow CopyFilterRow(FilterRow source)
			{
				FilterRow filter = NewFilterRow("Copy of " + source.DisplayName);
				foreach (FilterCriteriaTermRow term in source.GetFilterCriteriaTermRows())
				{
					FilterCriteriaTermRow copy = filter.AddFilterCriteriaTerm(false);
					copy.ColumnName = term.ColumnName;
					copy.Operator = term.Operator;
					copy.Value = term.Value;
				}
				return filter;
			}

			private FilterRow NewFilterRow(string name)
			{
				string displayName = name;
				for (int i = 2; GetFilterRow(displayName) != null; i++)
				{
					displayName = name + " (" + i + ")";
				}
				RowTable<FilterRow> filters = ((FilterReferenceDataSet)Table.DataSet).Filter;
				FilterRow filter = (FilterRow)filters.NewRow();
				filter["FilterId"] = Guid.NewGuid().ToString();
				filter["FilterReferenceId"] = this["FilterReferenceId"];
				filter.DisplayName = displayName;
				filter.FilterSource = FilterSource.User;
				filters.Rows.Add(filter);
				return filter;
			}
		}

		public class FilterableColumnRow : DataRow
		{
			internal FilterableColumnRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string ColumnName
			{
				get { return (string)this["ColumnName"]; }
			}

			public string DataSourceTableName
			{
				get { return this["DataSourceTableName"] as string; }
			}
		}

		public class FilterRow : DataRow
		{
			internal FilterRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string FilterId
			{
				get { return (string)this["FilterId"]; }
			}

			public string DisplayName
			{
				get { return (string)this["DisplayName"]; }
				set { this["DisplayName"] = value; }
			}

			public FilterSource FilterSource
			{
				get { return EnumUtils<FilterSource>.GetEnum((string)this["FilterSource"]); }
				set { this["FilterSource"] = EnumUtils<FilterSource>.GetString(value); }
			}

			public FilterReferenceRow FilterReferenceRow
			{
				get { return (FilterReferenceRow)GetParentRow("FilterReference_Filter"); }
			}

			/// <summary>
			/// Every term names a column that the reference offers.
			/// </summary>
			public bool AllFieldsAreAvailable
			{
				get
				{
					HashSet<string> offered = new HashSet<string>(FilterReferenceRow.GetFilterableColumnRows().Select(c => c.ColumnName));
					return GetFilterCriteriaTermRows().All(t => offered.Contains(t.ColumnName));
				}
			}

			public FilterCriteriaTermRow[] GetFilterCriteriaTermRows()
			{
				return GetChildRows("Filter_FilterCriteriaTerm").Cast<FilterCriteriaTermRow>().ToArray();
			}

			/// <summary>
			/// Adds a term after the others; with bSetDefaults, on the reference's first filterable
			/// column with the first operator.
			/// </summary>
			public FilterCriteriaTermRow AddFilterCriteriaTerm(bool bSetDefaults)
			{
				RowTable<FilterCriteriaTermRow> terms = ((FilterReferenceDataSet)Table.DataSet).FilterCriteriaTerm;
				FilterCriteriaTermRow term = (FilterCriteriaTermRow)terms.NewRow();
				term["FilterCriteriaTermId"] = Guid.NewGuid().ToString();
				term["FilterId"] = FilterId;
				term["Sequence"] = GetFilterCriteriaTermRows().Select(t => (int)t["Sequence"]).DefaultIfEmpty(0).Max() + 1;
				if (bSetDefaults)
				{
					term.ColumnName = FilterReferenceRow.GetFilterableColumnRows()[0].ColumnName;
					term.Operator = QueryBuilder.Operators[0];
					term.Value = "";
				}
				terms.Rows.Add(term);
				return term;
			}
		}

		public class FilterCriteriaTermRow : DataRow
		{
			internal FilterCriteriaTermRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string ColumnName
			{
				get { return this["ColumnName"] as string; }
				set { this["ColumnName"] = value; }
			}

			/// <summary>
			/// One of QueryBuilder.Operators.
			/// </summary>
			public string Operator
			{
				get { return this["Operator"] as string; }
				set { this["Operator"] = value; }
			}

			public string Value
			{
				get { return this["Value"] as string; }
				set { this["Value"] = value; }
			}
		}
	}
}
