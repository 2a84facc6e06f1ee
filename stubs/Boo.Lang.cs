// Stand-in for Boo.Lang, which no registry serves: only the Hash that guiMenu builds.
namespace Boo.Lang
{
	public class Hash : System.Collections.Hashtable
	{
	}
}
