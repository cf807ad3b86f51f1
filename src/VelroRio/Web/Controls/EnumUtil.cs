/*
 * Maps orientation values: swaps Left and Right, sends Up to Bottom and any other value to Top,
 * and counts only Left and Right as vertical.
 */
namespace VelroRio.Web.Controls
{
	public static class EnumUtil
	{
		public static AdvOrientation GetCrossedOrientation(AdvOrientation val)
		{
			if (val == AdvOrientation.Up)
				return AdvOrientation.Bottom;
			else if (val == AdvOrientation.Left)
				return AdvOrientation.Right;
			else if (val == AdvOrientation.Right)
				return AdvOrientation.Left;
			else
				return AdvOrientation.Top;
		}
		
		public static bool IsVerticalOrientation(AdvOrientation val)
		{
			if (val == AdvOrientation.Left ||
				val == AdvOrientation.Right)
				return true;
			else
				return false;
		}

	
	}
}
