// Stand-in for the Unity engine (not rebuilt): the UnityEngine.Internal namespace (imported, nothing used).
namespace UnityEngine.Internal
{
}
