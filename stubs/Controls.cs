// Stand-ins for the outside library Sage.Windows.Forms.Controls (resource images and the task
// message box) and Sage.Windows.Forms.AOF (the agents that map controls to columns and show
// validation messages). Plain stand-ins: only the members the code calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Data.AOF;

namespace Sage.Windows.Forms.Controls
{
	public static class ResourceHelpers
	{
		public static Image LoadImageFromResource(Assembly assembly, string name)
		{
			return Image.FromStream(assembly.GetManifestResourceStream(name));
		}
	}

	public class TaskMessageBoxOptions
	{
	}

	/// <summary>
	/// A modal box with the text, the detail below it and an OK button.
	/// </summary>
	public static class TaskMessageBox
	{
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, TaskMessageBoxOptions options, string detail)
		{
			using (Form form = new Form())
			{
				Label label = new Label();
				label.Name = "labelText";
				label.Text = text + Environment.NewLine + Environment.NewLine + detail;
				label.Dock = DockStyle.Fill;
				label.Padding = new Padding(8);
				Button button = new Button();
				button.Text = "OK";
				button.DialogResult = DialogResult.OK;
				button.Dock = DockStyle.Bottom;
				form.Controls.Add(label);
				form.Controls.Add(button);
				form.AcceptButton = button;
				form.Text = caption;
				form.Size = new Size(420, 180);
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterParent;
				return form.ShowDialog();
			}
		}
	}
}

namespace Sage.Windows.Forms.AOF
{
	/// <summary>
	/// Holds, per control, the table and column it shows.
	/// </summary>
	public class AgentControlExtender : Component, IExtenderProvider, ISupportInitialize
	{
		private readonly Dictionary<Tuple<string, Control>, string> _values = new Dictionary<Tuple<string, Control>, string>();

		public bool CanExtend(object extendee)
		{
			return extendee is Control;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public string GetColumnName(Control control)
		{
			string value;
			_values.TryGetValue(Tuple.Create("ColumnName", control), out value);
			return value;
		}

		public void SetColumnName(Control control, string value)
		{
			_values[Tuple.Create("ColumnName", control)] = value;
		}

		public void SetMappingName(Control control, string value)
		{
			_values[Tuple.Create("MappingName", control)] = value;
		}

		public void SetSourceTableName(Control control, string value)
		{
			_values[Tuple.Create("SourceTableName", control)] = value;
		}

		public void SetTableName(Control control, string value)
		{
			_values[Tuple.Create("TableName", control)] = value;
		}
	}

	/// <summary>
	/// Shows a warning beside the control that the extender maps to the faulty column, without
	/// blocking. Unless StickMessages, it goes when that control's text changes.
	/// </summary>
	public class FormValidationManagerAgent
	{
		private readonly ErrorProvider _errorProvider = new ErrorProvider();
		private AgentControlExtender _extender;

		public string ControlExtender { get; set; }

		public string InstanceName { get; set; }

		public Control ParentContainer { get; set; }

		public bool StickMessages { get; set; }

		public void Activate(TaskSession session)
		{
			_extender = (AgentControlExtender)session.GetValue(ControlExtender);
		}

		public void Warning(object sender, RowColumnException exception)
		{
			Control control = FindControl(ParentContainer, exception.ColumnName) ?? ParentContainer;
			_errorProvider.SetError(control, exception.Message);
			if (!StickMessages)
			{
				EventHandler clear = null;
				clear = delegate
				{
					_errorProvider.SetError(control, "");
					control.TextChanged -= clear;
				};
				control.TextChanged += clear;
			}
		}

		private Control FindControl(Control parent, string columnName)
		{
			foreach (Control child in parent.Controls)
			{
				Control found = _extender.GetColumnName(child) == columnName ? child : FindControl(child, columnName);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Reads what the session holds for it; the metadata work itself is the host's.
	/// </summary>
	public class BaseControlInitializationAgent
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public string ControlContainer { get; set; }

		public string ControlExtender { get; set; }

		public string FormattingServiceWorkingSetId { get; set; }

		public string InstanceName { get; set; }

		public string MetaDataLoaderInformationWorkingSetId { get; set; }

		public string MetaDataLoaderWorkingSetId { get; set; }

		public void Activate(TaskSession session)
		{
			foreach (string key in new string[] { ControlContainer, ControlExtender, FormattingServiceWorkingSetId, MetaDataLoaderInformationWorkingSetId, MetaDataLoaderWorkingSetId })
			{
				_values[key] = session.GetValue(key);
			}
		}
	}
}
