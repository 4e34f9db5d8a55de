// Stand-in for the UniLinq plug-in: src only imports the namespace, so it holds one placeholder type.
namespace UniLinq
{
	public static class Enumerable { }
}
