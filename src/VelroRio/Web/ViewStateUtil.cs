namespace VelroRio.Web
{
	public static class ViewStateUtil
	{
		/// <summary>
		/// The stored value, or defaultValue when nothing is stored.
		/// </summary>
		public static T GetFromViewState<T>(object value, T defaultValue)
		{
			return value == null ? defaultValue : (T)value;
		}
	}
}
