// Part of the Unity engine stand-in (stubs/UnityEngine). src only names this type (a `using Random = UnityEngine.Random`
// alias) and calls none of its members.
namespace UnityEngine
{
	public static class Random
	{
	}
}
