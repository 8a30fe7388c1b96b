namespace Sage.Windows.Forms.FilterAndSearchControls
{
	/// <summary>
	/// Persistence class to allow user settings to be saved and recalled.
	/// </summary>
	public class FilterSettings
	{
		/// <summary>
		/// Defaults to the unfiltered id, so settings saved without a choice apply no filter.
		/// </summary>
		private string _selectedFilter = FilterSelector.UNFILTERED_ID;

		public FilterSettings()
		{
		}

		/// <summary>
		/// This contains the user chosen filter alias as a string.
		/// </summary>
		public string SelectedFilter
		{
			get
			{
				return _selectedFilter;
			}
			set
			{
				_selectedFilter = value;
			}
		}
	}
}
