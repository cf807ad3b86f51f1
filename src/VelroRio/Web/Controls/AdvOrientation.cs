/*
 * Five placement values; Up and Top are separate members.
 */
namespace VelroRio.Web.Controls
{
	public enum AdvOrientation
	{
		Up, Top, Bottom, Left, Right
	}
}
