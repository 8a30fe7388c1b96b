using System.Configuration;

using Sage.Windows.Forms.CompositeControls;

namespace Sage.Windows.Forms.FilterAndSearchControls
{
	/// <summary>
	/// The Manage Filters dialog: the selector's filters in a list beside the details of the
	/// selected one. Saves and deletes are reported back to the selector.
	/// </summary>
	internal static class ManageFilters
	{
		/// <summary>
		/// The host program's appSettings key that turns internal use on ("true"); absent means off.
		/// </summary>
		private const string InternalUseSetting = "FilterAndSearchControls.InternalUse";

		public static void ShowDialog(FilterSelector selector)
		{
			bool bInternalUse = ConfigurationManager.AppSettings[InternalUseSetting] == "true";

			ManageFiltersDataManager dataManager = new ManageFiltersDataManager(selector._FilterReference, bInternalUse, selector.ConnectionType);
			dataManager.FilterUpdated += new FilterUpdatedEventHandler(selector.OnFilterUpdated);
			dataManager.FilterDeleted += new FilterDeletedEventHandler(selector.OnFilterDeleted);

			using (ListDetailsForm form = new ListDetailsForm())
			{
				form.Text = Strings.Caption_ManageFilters;
				ManageFiltersControl control = new ManageFiltersControl(form);
				control.Initialize(selector._FilterReference, selector.TaskSession, selector.StringFormatter, selector.MetaDataLoader, bInternalUse);
				form.Attach(dataManager, control, "DisplayName");
				form.ShowDialog(selector);
			}
		}
	}
}
