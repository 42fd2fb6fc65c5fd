// Stand-in for the engine's UnityEngine assembly (see README.md).
namespace UnityEngine
{
}
