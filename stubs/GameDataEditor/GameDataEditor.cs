// Stand-in for the GameDataEditor plug-in: src/PointInfo.cs only names the namespace in a using, and a
// namespace exists only with a type in it, so this empty one keeps the using valid.
namespace GameDataEditor
{
    public static class GDENamespace { }
}
