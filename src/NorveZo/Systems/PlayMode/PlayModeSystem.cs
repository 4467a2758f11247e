/*
 * PlayModeSystem declares no members of its own and only implements IPlayModeSystem.
 */
namespace NorveZo.Systems.PlayMode
{
	public class PlayModeSystem : IPlayModeSystem
	{
	}
}
