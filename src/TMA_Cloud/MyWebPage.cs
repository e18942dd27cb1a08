/*
 * Declares an empty page type with only a parameterless constructor.
 */
namespace TMA_Cloud
{
	public class MyWebPage
	{
		public MyWebPage() { }
	}
}
