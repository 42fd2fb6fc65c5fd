// Stand-in for the iGUI library's GestureManager: the id of the last touch gesture recognised.
// There is no touch screen here, so no gesture is ever recognised.
namespace iGUI
{
	public static class GestureManager
	{
		public const int None=0;
		public const int SwipeLeft=1;

		public static int gestureId=None;
	}
}
