// Stand-in for the Unity engine (UnityEngine.dll): filled in by stubs/UnityEngine/*.cs.
namespace UnityEngine { }
