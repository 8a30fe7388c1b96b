/*
 * Base class for the UI tests. Its constructor rebuilds the database from the two SQL scripts and
 * empties the settings folder, and Dispose closes every open form. The helpers start the example's
 * main form, find controls by name, read list items and grid rows, and press buttons and links. A
 * modal dialog blocks the click that opens it, so InDialog and CloseMessage arm a WinForms timer
 * before that click. The timer's tick runs on the dialog's message loop, finds the shown form and
 * acts on it.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Npgsql;
using Sage.Windows.Forms.CompositeControls;
using Sage.Windows.Forms.FilterAndSearchControls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Each test starts from the example's database and no saved settings, and drives the example's
	/// form as a user would.
	/// </summary>
	public abstract class Fixture : IDisposable
	{
		private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

		protected Fixture()
		{
			string settings = Path.Combine(Path.GetTempPath(), "FilterTests");
			// Points the application-data folder, where PersistedSettings saves, at a temporary
			// folder on runtimes that read XDG_CONFIG_HOME. Deleting that folder means each test
			// starts with nothing saved.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", settings);
			if (Directory.Exists(settings))
			{
				Directory.Delete(settings, true);
			}
			// Both scripts are joined and run as one command, schema.sql first.
			Sql(File.ReadAllText(Path.Combine(Folder, "db/schema.sql")) + File.ReadAllText(Path.Combine(Folder, "db/example.sql")));
		}

		public void Dispose()
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
			{
				form.Dispose();
			}
		}

		protected static object Sql(string sql)
		{
			using (NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["CoreConnection"].ConnectionString))
			{
				connection.Open();
				// ExecuteScalar returns the first column of the first row. That is why a
				// PostgreSQL count(*) comes back as a long, hence the 2L in the tests.
				return new NpgsqlCommand(sql, connection).ExecuteScalar();
			}
		}

		/// <summary>
		/// Starts the example program's window.
		/// </summary>
		protected static Form StartExample()
		{
			Form form = (Form)Activator.CreateInstance(Type.GetType("Example.MainForm, Example"));
			form.Show();
			// Processes the messages queued by Show, so the form finishes starting before the test
			// reads it.
			Application.DoEvents();
			return form;
		}

		protected static T Find<T>(Control parent, string name) where T : Control
		{
			// Single fails the test when the name matches no control, or more than one, anywhere
			// under parent.
			return (T)parent.Controls.Find(name, true).Single();
		}

		protected static ComboBox DropDown(Form example)
		{
			return Find<ComboBox>(example, "comboBox1");
		}

		protected static string[] Items(ListControl list)
		{
			// ComboBox and ListBox hold different item collection types, so both are read through
			// IList. GetItemText gives the text the control shows for each item.
			return ((System.Collections.IList)(list is ComboBox ? (object)((ComboBox)list).Items : ((ListBox)list).Items)).Cast<object>().Select(list.GetItemText).ToArray();
		}

		protected static int Rows(Form example)
		{
			return Find<DataGridView>(example, "dataGridView").Rows.Count;
		}

		protected static void Choose(ListControl list, string text)
		{
			// A text that is not in the list gives -1, which clears the selection.
			list.SelectedIndex = Array.IndexOf(Items(list), text);
		}

		protected static void Click(Control parent, string name)
		{
			Control control = parent.Controls.Find(name, true).Single();
			LinkLabel link = control as LinkLabel;
			if (link != null)
			{
				// LinkClicked can only be raised through the protected OnLinkClicked, so that
				// method is invoked by reflection with the label's first link. This also bypasses
				// the link's Enabled state.
				typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
			}
			else
			{
				((Button)control).PerformClick();
			}
		}

		/// <summary>
		/// Opens Manage Filters with the selector's button, runs the steps in it, then closes it.
		/// </summary>
		protected static void InDialog(Form example, Action<ListDetailsForm> steps)
		{
			Exception failure = null;
			// The action is armed first because the click opens the dialog modally and does not
			// return until the dialog closes.
			WhenShown<ListDetailsForm>(dialog =>
			{
				try
				{
					// A failing assertion is caught and kept so the dialog still closes. Without
					// the catch the modal loop, and the test, would never end.
					steps(dialog);
				}
				catch (Exception ex)
				{
					failure = ex;
				}
				dialog.Close();
			});
			Click(example, "buttonManageFilters");
			if (failure != null)
			{
				// Rethrown once the modal loop has ended, with the original exception kept as the
				// inner one.
				throw new Exception("In the dialog: " + failure.Message, failure);
			}
		}

		/// <summary>
		/// Closes the next message box and returns what it said.
		/// </summary>
		protected static Func<string> CloseMessage()
		{
			string text = null;
			// A message box is recognised by its child named labelText, which sets it apart from
			// the other open forms.
			WhenShown<Form>(box =>
			{
				text = box.Controls["labelText"].Text;
				box.Close();
			}, "labelText");
			return () => text;
		}

		private static void WhenShown<T>(Action<T> action, string child = null) where T : Form
		{
			// A WinForms timer ticks on the UI thread, also inside a modal dialog's loop, so the
			// action can touch controls directly.
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				// Takes the most recently opened visible match. Until such a form appears, the
				// timer keeps polling every 50 ms.
				T form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && (child == null || f.Controls.ContainsKey(child)));
				if (form != null)
				{
					// Disposed before the action runs, so it fires once even if the action itself
					// blocks or opens another window.
					timer.Dispose();
					action(form);
				}
			};
			timer.Start();
		}

		/// <summary>
		/// The details' condition lines that are shown, top first.
		/// </summary>
		protected static Control[] Lines(Control dialog)
		{
			// Reversed to give top-first order, as the doc comment describes. Hidden lines are
			// left out.
			return dialog.Controls.Find("panelCriteriaLines", true).Single().Controls.Cast<Control>().Reverse().Where(c => c.Visible).ToArray();
		}

		/// <summary>
		/// The shown conditions: column, operator, value.
		/// </summary>
		protected static string[] Conditions(Control dialog)
		{
			// The three texts are joined with single spaces, so an empty value leaves a trailing
			// space, as in "Name equals ".
			return Lines(dialog).Select(c => Find<ComboBox>(c, "comboBoxColumn").Text + " " + Find<ComboBox>(c, "comboBoxOperator").Text + " " + Find<TextBox>(c, "textBoxValue").Text).ToArray();
		}
	}
}
