/*
 * A two-value horizontal choice: Left or Right.
 */
namespace VelroRio.Web.Controls
{
	public enum LeftRightAlign
	{
		Left, Right
	}
}
