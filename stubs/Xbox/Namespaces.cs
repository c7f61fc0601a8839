// Stand-in for the Xbox One plugins' UnityAOT namespace: the game only names it in a using directive.
namespace UnityAOT
{
    // Keeps the namespace declared; the game uses nothing from it.
    internal static class Placeholder
    {
    }
}
