/*
 * Static entry point that forwards Parse to JSONNode.Parse and returns its node.
 */
namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
