// Stand-in for the outside library Sage.LS1.QueryBuilder (its query builder): runs a SELECT over
// one table of the filters' database, the terms of every criteria entry ANDed, values as
// parameters, into the DataTable that the host shows.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Npgsql;

namespace Sage.LS1.QueryBuilder
{
	public class QueryBuilder
	{
		/// <summary>
		/// The operators a criteria term may use, in the order the criteria line offers them.
		/// </summary>
		public static readonly string[] Operators = { "equals", "not equal", "less than", "greater than", "contains" };
		private static readonly string[] SqlOperators = { "=", "<>", "<", ">", "LIKE" };

		private readonly Dictionary<string, FilterReferenceDataSet.FilterRow> _criteria = new Dictionary<string, FilterReferenceDataSet.FilterRow>();
		private readonly DataTable _result = new DataTable();
		private readonly string _connectionType;
		private readonly string _tableName;

		public QueryBuilder(string connectionType, string tableName)
		{
			_connectionType = connectionType;
			_tableName = tableName;
		}

		/// <summary>
		/// The rows of the last query; the same table is refilled by each query.
		/// </summary>
		public DataTable Result
		{
			get { return _result; }
		}

		public void ReplaceCriteria(string key, FilterReferenceDataSet.FilterRow filter)
		{
			_criteria[key] = filter;
		}

		public void RemoveCriteria(string key)
		{
			_criteria.Remove(key);
		}

		public void ExecuteQuery()
		{
			using (NpgsqlConnection connection = FilterReferenceDataSet.Open(_connectionType))
			{
				NpgsqlCommand command = new NpgsqlCommand("SELECT * FROM " + _tableName + " LIMIT 0", connection);
				if (_result.Columns.Count == 0)
				{
					// The columns and their types come first, for converting the values.
					new NpgsqlDataAdapter(command).Fill(_result);
				}
				List<string> conditions = new List<string>();
				foreach (FilterReferenceDataSet.FilterRow filter in _criteria.Values)
				{
					foreach (FilterReferenceDataSet.FilterCriteriaTermRow term in filter.GetFilterCriteriaTermRows())
					{
						DataColumn column = _result.Columns[term.ColumnName];
						int op = Array.IndexOf(Operators, term.Operator);
						string parameter = "@p" + command.Parameters.Count;
						if (SqlOperators[op] == "LIKE")
						{
							conditions.Add("CAST(\"" + column.ColumnName + "\" AS text) LIKE " + parameter);
							command.Parameters.AddWithValue(parameter, "%" + term.Value + "%");
						}
						else
						{
							conditions.Add("\"" + column.ColumnName + "\" " + SqlOperators[op] + " " + parameter);
							command.Parameters.AddWithValue(parameter, Convert.ChangeType(term.Value, column.DataType, CultureInfo.InvariantCulture));
						}
					}
				}
				command.CommandText = "SELECT * FROM " + _tableName + (conditions.Count > 0 ? " WHERE " + string.Join(" AND ", conditions) : "") + " ORDER BY 1";
				_result.Clear();
				new NpgsqlDataAdapter(command).Fill(_result);
			}
		}
	}
}
