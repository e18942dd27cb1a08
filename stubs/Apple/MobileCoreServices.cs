// Stand-in for Apple's MobileCoreServices (.NET for macOS shape), for running on Linux: the
// uniform type identifiers the program passes to ImageIO.
namespace MobileCoreServices
{
	public static class UTType
	{
		public static string PNG => "public.png";
	}
}
