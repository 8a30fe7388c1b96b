/*
 * Drives the Manage Filters dialog through InDialog and checks the outcome on screen and in the
 * database. The tests cover listing, new and copied filters, saved and cancelled edits, refused
 * names, deleting, the twenty-condition limit, how the main drop-down follows changes, and the
 * source box under internal use. Assertions made inside the dialog run on its message loop and are
 * reported after it closes. Database checks run afterwards through Sql. Warning reads the
 * validation text attached to a control by reaching into private fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Sage.Windows.Forms.FilterAndSearchControls;
using Xunit;

namespace Tests
{
	public class ManageFiltersTests : Fixture
	{
		private static void Select(Form dialog, string name)
		{
			Choose(Find<ListBox>(dialog, "listBox"), name);
		}

		[Fact]
		public void DialogListsFiltersWithAllTheirFieldsAndShowsTheSelectedOnesConditions()
		{
			InDialog(StartExample(), dialog =>
			{
				Assert.Equal(new[] { "Large balances", "London customers", "Parisians over 100" }, Items(Find<ListBox>(dialog, "listBox")));
				Select(dialog, "Parisians over 100");
				Assert.Equal("Parisians over 100", Find<TextBox>(dialog, "textBoxFilterName").Text);
				Assert.Equal(new[] { "City equals Paris", "Balance greater than 100" }, Conditions(dialog));
				// The source box stays hidden here. The last test shows it visible once internal
				// use is switched on in the .config.
				Assert.False(Find<ComboBox>(dialog, "comboBoxSource").Visible);
			});
		}

		[Fact]
		public void NewFilterWithAddedAndRemovedConditionsIsSavedAndOfferedInTheDropDown()
		{
			Form example = StartExample();
			InDialog(example, dialog =>
			{
				Click(dialog, "buttonNew");
				Assert.Equal("New Filter", Find<TextBox>(dialog, "textBoxFilterName").Text);
				Find<TextBox>(dialog, "textBoxFilterName").Text = "Rich Londoners";
				Click(dialog, "linkLabelAddCondition");
				Click(dialog, "linkLabelAddCondition");
				// A new filter starts with one line and each click adds one. Every line starts as
				// Name equals with an empty value.
				Assert.Equal(new[] { "Name equals ", "Name equals ", "Name equals " }, Conditions(dialog));
				Control[] lines = Lines(dialog);
				Edit(lines[0], "City", "equals", "London");
				Edit(lines[2], "Balance", "greater than", "500");
				// lines was captured before the removal, so lines[1] is the middle one. The two
				// edited lines keep their order.
				Click(lines[1], "linkLabelRemove");
				Assert.Equal(new[] { "City equals London", "Balance greater than 500" }, Conditions(dialog));
				Click(dialog, "buttonSave");
			});
			// Only the two remaining conditions are written as terms.
			Assert.Equal(2L, Sql("SELECT count(*) FROM FilterCriteriaTerm t JOIN Filter f USING (FilterId) WHERE f.DisplayName = 'Rich Londoners'"));
			Choose(DropDown(example), "Rich Londoners");
			// One example row matches both City London and Balance over 500.
			Assert.Equal(1, Rows(example));
		}

		[Fact]
		public void CopyOfAFilterKeepsItsConditionsAndIsSaved()
		{
			InDialog(StartExample(), dialog =>
			{
				Select(dialog, "Parisians over 100");
				Click(dialog, "buttonCopy");
				Assert.Equal("Copy of Parisians over 100", Find<TextBox>(dialog, "textBoxFilterName").Text);
				Assert.Equal(new[] { "City equals Paris", "Balance greater than 100" }, Conditions(dialog));
				Click(dialog, "buttonSave");
			});
			// string_agg joins the copied term values in Sequence order. The copy is stored with
			// source User.
			Assert.Equal("Paris 100", Sql("SELECT string_agg(t.Value, ' ' ORDER BY t.Sequence) FROM FilterCriteriaTerm t JOIN Filter f USING (FilterId) WHERE f.DisplayName = 'Copy of Parisians over 100' AND f.FilterSource = 'User'"));
		}

		[Fact]
		public void ChangedNameAndConditionsAreSavedAndCancelBringsBackTheSavedValues()
		{
			InDialog(StartExample(), dialog =>
			{
				Select(dialog, "Parisians over 100");
				TextBox name = Find<TextBox>(dialog, "textBoxFilterName");
				name.Text = "Parisians";
				// The first line is the City condition, so Paris becomes Lyon.
				Find<TextBox>(Lines(dialog)[0], "textBoxValue").Text = "Lyon";
				Click(dialog, "buttonSave");
				Assert.Equal(new[] { "Large balances", "London customers", "Parisians" }, Items(Find<ListBox>(dialog, "listBox")));

				name.Text = "Someone else's";
				Find<TextBox>(Lines(dialog)[0], "textBoxValue").Text = "Nice";
				// Cancel brings back the last saved name and condition, discarding the unsaved
				// edits.
				Click(dialog, "buttonCancel");
				Assert.Equal("Parisians", name.Text);
				Assert.Equal("City equals Lyon", Conditions(dialog)[0]);
			});
			// The first condition is stored with Sequence 1.
			Assert.Equal("Lyon", Sql("SELECT t.Value FROM FilterCriteriaTerm t JOIN Filter f USING (FilterId) WHERE f.DisplayName = 'Parisians' AND t.Sequence = 1"));
		}

		[Fact]
		public void EmptyOrTakenNamesAreRefusedBesideTheNameBox()
		{
			InDialog(StartExample(), dialog =>
			{
				Select(dialog, "Parisians over 100");
				TextBox name = Find<TextBox>(dialog, "textBoxFilterName");
				// A name made only of a space is refused as empty.
				name.Text = " ";
				Click(dialog, "buttonSave");
				Assert.Equal(Strings.Error_FilterNameIsRequired, Warning(dialog, name));
				name.Text = "London customers";
				Click(dialog, "buttonSave");
				// Another filter's name is refused as a duplicate. The final count shows that
				// neither attempt reached the database.
				Assert.Equal(Strings.Error_FilterNameMustBeUnique, Warning(dialog, name));
			});
			Assert.Equal(1L, Sql("SELECT count(*) FROM Filter WHERE DisplayName = 'Parisians over 100'"));
		}

		[Fact]
		public void NameSavedMeanwhileByAnotherUserIsRefusedByTheDatabase()
		{
			Func<string> message = null;
			InDialog(StartExample(), dialog =>
			{
				Select(dialog, "Parisians over 100");
				Find<TextBox>(dialog, "textBoxFilterName").Text = "Mine";
				// The clashing row is inserted after the dialog has loaded, so the refusal comes
				// from the database. It is reported with Error_DupKeyOnSave.
				Sql("INSERT INTO Filter VALUES ('99', 1, 'Mine', 'User')");
				// Armed before Save because the message box is modal and blocks the click.
				message = CloseMessage();
				Click(dialog, "buttonSave");
				// The failed write leaves Save enabled.
				Assert.True(Find<Button>(dialog, "buttonSave").Enabled);
			});
			// Expected text: the general failure line, a blank line, then the duplicate-key text
			// with the name filled in.
			Assert.Equal(Strings.Error_FilterCouldNotBeSaved + Environment.NewLine + Environment.NewLine + string.Format(Strings.Error_DupKeyOnSave, "Mine"), message());
			Assert.Equal(1L, Sql("SELECT count(*) FROM Filter WHERE DisplayName = 'Parisians over 100'"));
		}

		[Fact]
		public void DeleteRemovesAUserFilterAndRefusesAReadOnlySystemFilter()
		{
			Func<string> message = null;
			InDialog(StartExample(), dialog =>
			{
				Select(dialog, "Parisians over 100");
				Click(dialog, "buttonDelete");
				Assert.Equal(new[] { "Large balances", "London customers" }, Items(Find<ListBox>(dialog, "listBox")));

				Select(dialog, "London customers");
				// A system filter is shown read-only, with no Add Condition link.
				Assert.True(Find<TextBox>(dialog, "textBoxFilterName").ReadOnly);
				Assert.True(Find<TextBox>(Lines(dialog)[0], "textBoxValue").ReadOnly);
				Assert.False(Find<LinkLabel>(dialog, "linkLabelAddCondition").Visible);
				message = CloseMessage();
				Click(dialog, "buttonDelete");
			});
			// This expected text is written out in full and ends with two new lines.
			Assert.Equal("This filter was installed with the software and cannot be deleted." + Environment.NewLine + Environment.NewLine, message());
			// Ordered by FilterId, the kept rows are the two listed filters and By phone number.
			// Only Parisians over 100 is gone.
			Assert.Equal("London customers,Large balances,By phone number", Sql("SELECT string_agg(DisplayName, ',' ORDER BY FilterId) FROM Filter"));
		}

		[Fact]
		public void NoMoreThanTwentyConditionsCanBeAdded()
		{
			InDialog(StartExample(), dialog =>
			{
				Click(dialog, "buttonNew");
				// Nineteen clicks plus the line a new filter starts with make twenty, at which
				// point the link is disabled.
				for (int i = 1; i < 20; i++)
				{
					Click(dialog, "linkLabelAddCondition");
				}
				Assert.False(Find<LinkLabel>(dialog, "linkLabelAddCondition").Enabled);
				// Click calls OnLinkClicked directly, which ignores Enabled. This checks that the
				// handler itself adds no twenty-first line.
				Click(dialog, "linkLabelAddCondition");
				Assert.Equal(20, Conditions(dialog).Length);
				Click(dialog, "buttonSave");
			});
			// The filter keeps the default name, New Filter.
			Assert.Equal(20L, Sql("SELECT count(*) FROM FilterCriteriaTerm t JOIN Filter f USING (FilterId) WHERE f.DisplayName = 'New Filter'"));
		}

		[Fact]
		public void DropDownRequeriesAChangedSelectionAndFallsBackFromADeletedOne()
		{
			Form example = StartExample();
			Choose(DropDown(example), "Parisians over 100");
			Assert.Equal(1, Rows(example));
			InDialog(example, dialog =>
			{
				Select(dialog, "Parisians over 100");
				// The second line is the Balance condition. Lowering it from 100 to 50 lets one
				// more row through.
				Find<TextBox>(Lines(dialog)[1], "textBoxValue").Text = "50";
				Click(dialog, "buttonSave");
			});
			Assert.Equal("Parisians over 100", DropDown(example).Text);
			Assert.Equal(2, Rows(example));

			InDialog(example, dialog =>
			{
				Select(dialog, "Parisians over 100");
				Click(dialog, "buttonDelete");
			});
			// Once the chosen filter is deleted, the drop-down falls back to the unfiltered entry
			// and the grid shows every row again.
			Assert.Equal("(not filtered)", DropDown(example).Text);
			Assert.Equal(6, Rows(example));
		}

		[Fact]
		public void InternalUseShowsTheSourceAndSavesItsChoice()
		{
			// The switch is read from the host's .config, so the example runs in a domain of its own
			// whose .config turns it on.
			string config = Path.Combine(Path.GetTempPath(), "InternalUse.config");
			// Every quoted "false" in the copied .config becomes "true", which turns the
			// internal-use switch on.
			File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace("\"false\"", "\"true\""));
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
			setup.ConfigurationFile = config;
			// ConfigurationManager reads the .config of its own AppDomain, so a new domain is how
			// this process runs the example with another file.
			AppDomain domain = AppDomain.CreateDomain("InternalUse", null, setup);
			// The static callback runs entirely inside the new domain, including the dialog and
			// its assertions.
			domain.DoCallBack(ChangeSourceWithInternalUse);
			AppDomain.Unload(domain);
			// The database is shared, so the change is visible from this domain: the former system
			// filter is saved as a user filter named Londoners.
			Assert.Equal("User", Sql("SELECT FilterSource FROM Filter WHERE DisplayName = 'Londoners'"));
		}

		private static void ChangeSourceWithInternalUse()
		{
			InDialog(StartExample(), dialog =>
			{
				Select(dialog, "London customers");
				// With internal use on, a system filter's name can be edited and its source box is
				// shown.
				Assert.False(Find<TextBox>(dialog, "textBoxFilterName").ReadOnly);
				ComboBox source = Find<ComboBox>(dialog, "comboBoxSource");
				Assert.True(source.Visible);
				Assert.Equal("System", source.Text);
				source.Text = "User";
				Find<TextBox>(dialog, "textBoxFilterName").Text = "Londoners";
				Click(dialog, "buttonSave");
			});
		}

		private static void Edit(Control line, string column, string op, string value)
		{
			// Items are chosen by value, so these strings must equal entries the lists offer.
			Find<ComboBox>(line, "comboBoxColumn").SelectedItem = column;
			Find<ComboBox>(line, "comboBoxOperator").SelectedItem = op;
			Find<TextBox>(line, "textBoxValue").Text = value;
		}

		private static string Warning(Form dialog, Control control)
		{
			// The validation agent and its ErrorProvider are private, so both are reached by field
			// name. Renaming either field breaks this helper.
			object agent = typeof(ManageFiltersControl).GetField("formValidationManagerAgent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find<ManageFiltersControl>(dialog, "ManageFiltersControl"));
			ErrorProvider errors = (ErrorProvider)agent.GetType().GetField("_errorProvider", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(agent);
			// GetError returns an empty string when the control has no error set.
			return errors.GetError(control);
		}
	}
}
