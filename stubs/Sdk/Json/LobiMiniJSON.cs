// Stand-in for LobiMiniJSON.Json, the copy of MiniJSON that ships with the Lobi SDK (the game reads
// the Lobi replies with it). Same behaviour as MiniJSON.Json, to which it hands on.
namespace LobiMiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return MiniJSON.Json.Deserialize(json);
        }

        public static string Serialize(object obj)
        {
            return MiniJSON.Json.Serialize(obj);
        }
    }
}
