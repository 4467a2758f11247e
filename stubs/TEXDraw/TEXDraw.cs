// Stand-in for TEXDraw (a LaTeX-like equation renderer): the text and size it is given, no rendering. Not TEXDraw; see README.
using UnityEngine;
using UnityEngine.UI;

public class TEXDraw : MaskableGraphic
{
    [SerializeField] string m_Text = "";
    [SerializeField] float m_Size = 20;

    public string text { get => m_Text; set => m_Text = value; }
    public float size { get => m_Size; set => m_Size = value; }
}
