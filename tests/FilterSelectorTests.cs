/*
 * Checks the filter drop-down on the example's main form: which filters it lists, how choosing one
 * changes the grid's row count, which choice comes back on the next start, and what happens when
 * the unfiltered entry and persistence are turned off. Each test starts the example again through
 * the fixture, so it begins from the example database with nothing saved.
 */
using System.Windows.Forms;
using Xunit;

namespace Tests
{
	public class FilterSelectorTests : Fixture
	{
		[Fact]
		public void DropDownListsUnfilteredThenFiltersByNameWithoutThoseMissingAColumn()
		{
			Form example = StartExample();

			// The database also holds a filter named By phone number, as the delete test's final
			// query shows, and this list leaves it out.
			Assert.Equal(new[] { "(not filtered)", "Large balances", "London customers", "Parisians over 100" }, Items(DropDown(example)));
		}

		[Fact]
		public void ChoosingAFilterShowsOnlyItsRowsAndUnfilteredShowsAll()
		{
			Form example = StartExample();

			Choose(DropDown(example), "Parisians over 100");
			Assert.Equal(1, Rows(example));
			Choose(DropDown(example), "Large balances");
			Assert.Equal(2, Rows(example));
			Choose(DropDown(example), "(not filtered)");
			// Six is the row count the tests expect whenever no filter applies.
			Assert.Equal(6, Rows(example));
		}

		[Fact]
		public void LastChoiceIsAppliedAfterRestartAndInitialSelectionWhenNothingWasSaved()
		{
			Form example = StartExample();
			// The fixture deletes saved settings, so this first start shows the initial selection,
			// London customers.
			Assert.Equal("London customers", DropDown(example).Text);
			Assert.Equal(2, Rows(example));

			Choose(DropDown(example), "Large balances");
			example.Dispose();
			example = StartExample();
			Assert.Equal("Large balances", DropDown(example).Text);
			Assert.Equal(2, Rows(example));

			// A saved "(not filtered)" is restored as such, not replaced by the initial selection.
			Choose(DropDown(example), "(not filtered)");
			example.Dispose();
			Assert.Equal(6, Rows(StartExample()));
		}

		[Fact]
		public void WithoutUnfilteredAndPersistenceAnUnknownInitialSelectionFallsBackToTheFirstFilter()
		{
			// Changes every filter reference row. 'Gone' names no listed filter, so the start-up
			// choice has to fall back.
			Sql("UPDATE FilterReference SET AllowUnfiltered = false, PersistSelection = false, InitialSelection = 'Gone'");
			Form example = StartExample();
			Assert.Equal(new[] { "Large balances", "London customers", "Parisians over 100" }, Items(DropDown(example)));
			Assert.Equal("Large balances", DropDown(example).Text);

			Choose(DropDown(example), "Parisians over 100");
			example.Dispose();
			// With persistence off, the earlier choice is not restored and the fallback applies
			// again.
			Assert.Equal("Large balances", DropDown(StartExample()).Text);

			// With no filter to list, the drop-down starts empty and the rows are not filtered.
			Sql("DELETE FROM FilterCriteriaTerm; DELETE FROM Filter");
			example = StartExample();
			Assert.Empty(Items(DropDown(example)));
			Assert.Equal(6, Rows(example));
		}
	}
}
