// Stand-in for the Xbox One plugins' UnityAOT and Utils namespaces: the game only names them in using directives.
namespace UnityAOT
{
    // Keeps the namespace declared; the game uses nothing from it.
    internal static class Placeholder
    {
    }
}

namespace Utils
{
    // Keeps the namespace declared; the game uses nothing from it.
    internal static class Placeholder
    {
    }
}
