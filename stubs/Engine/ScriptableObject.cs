// Stand-in for Unity's ScriptableObject: not the engine; only the members the game's scripts call.
namespace UnityEngine
{
	public class ScriptableObject : Object { }
}
