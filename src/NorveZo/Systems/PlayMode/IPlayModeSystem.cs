/*
 * Declares no members of its own; it only extends IAppSystem.
 */
namespace NorveZo.Systems.PlayMode
{
    public interface IPlayModeSystem : IAppSystem
    {
    }
}
