namespace Sage.Windows.Forms.FilterAndSearchControls
{
	/// <summary>
	/// A filter was saved.
	/// </summary>
	internal delegate void FilterUpdatedEventHandler(object sender, string filterId);

	/// <summary>
	/// A filter was deleted.
	/// </summary>
	internal delegate void FilterDeletedEventHandler(object sender, string filterId);
}
