namespace Assets.Scripts.Game.Components
{
    /// <summary>
    /// Keeps this namespace, which some scripts import, present in the build. Nothing uses it.
    /// </summary>
    internal static class ComponentsNamespace
    {
    }
}
