// Stand-ins for the outside framework libraries that the filter controls call: Sage.AOF (task
// session, persisted settings), Sage.Business.AOF and Sage.Data.AOF (exceptions), Sage.Data (enum
// text), Sage.Data.MetaData and Sage.Formatting (interfaces the host hands in) and
// Sage.Diagnostics (argument checks). Only the members the code calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml.Serialization;

namespace Sage.AOF
{
	/// <summary>
	/// Named values shared by the parts of one task.
	/// </summary>
	public class TaskSession
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public void SetValue(string key, object value)
		{
			_values[key] = value;
		}

		public object GetValue(string key)
		{
			object value;
			_values.TryGetValue(key, out value);
			return value;
		}
	}

	/// <summary>
	/// T saved as XML in the user's application-data folder, under bucket/fileName.
	/// </summary>
	public class PersistedSettings<T> where T : new()
	{
		private readonly string _path;
		private T _data = new T();

		public PersistedSettings(string bucket, string fileName)
		{
			_path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), bucket), fileName);
		}

		public T Data
		{
			get { return _data; }
		}

		/// <summary>
		/// False when nothing was saved.
		/// </summary>
		public bool Load()
		{
			if (!File.Exists(_path))
			{
				return false;
			}
			using (FileStream stream = File.OpenRead(_path))
			{
				_data = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
			}
			return true;
		}

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(_path));
			using (FileStream stream = File.Create(_path))
			{
				new XmlSerializer(typeof(T)).Serialize(stream, _data);
			}
		}
	}
}

namespace Sage.Business.AOF
{
	/// <summary>
	/// A failed write to the database, with the database's message.
	/// </summary>
	public class DataUpdateException : Exception
	{
		public DataUpdateException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}

namespace Sage.Data.AOF
{
	/// <summary>
	/// A fault in one column of a row, shown beside the control of that column.
	/// </summary>
	public class RowColumnException : Exception
	{
		public enum MessageType
		{
			UI
		}

		private readonly string _columnName;

		public RowColumnException(DataRow row, string columnName, string message, DataRowAction action, MessageType messageType) : base(message)
		{
			_columnName = columnName;
		}

		public string ColumnName
		{
			get { return _columnName; }
		}
	}
}

namespace Sage.Data
{
	public static class EnumUtils<T> where T : struct
	{
		public static string GetString(T value)
		{
			return value.ToString();
		}

		public static T GetEnum(string text)
		{
			return (T)Enum.Parse(typeof(T), text);
		}
	}
}

namespace Sage.Data.MetaData
{
	public interface IMetaDataLoader
	{
	}
}

namespace Sage.Formatting
{
	public interface IStringFormatter
	{
		string ReplaceTokens(string text);
	}
}

namespace Sage.Diagnostics
{
	public static class ArgumentValidator
	{
		public static void ValidateNonNullReference(object value, string name, string source)
		{
			if (value == null)
			{
				throw new ArgumentNullException(name, source);
			}
		}
	}
}
