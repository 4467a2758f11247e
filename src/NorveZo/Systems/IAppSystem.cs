namespace NorveZo.Systems
{
    /// <summary>
    /// Marker that every system interface held by AppSystems extends.
    /// </summary>
    public interface IAppSystem
    {
    }
}
