// Stand-in for DuloGames UI (DuloGames.UI): the highlight transition's colours. Not DuloGames; see README.
namespace DuloGames.UI
{
    public class UIHighlightTransition : UnityEngine.MonoBehaviour
    {
        public UnityEngine.Color m_NormalColor, m_HighlightedColor, m_SelectedColor, m_PressedColor, m_ActiveColor;

        /// <summary>Redraws the current state; there is no renderer.</summary>
        public void Refresh() { }
    }
}
