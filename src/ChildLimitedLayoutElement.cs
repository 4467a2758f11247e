/*
 * A layout element whose preferred height is capped at its first child's current rect height. It
 * needs a first child that is a RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChildLimitedLayoutElement : LayoutElement
{
	public override float preferredHeight
	{
		get
		{
			return Mathf.Min(base.preferredHeight, (base.transform.GetChild(0) as RectTransform).rect.height);
		}
		set
		{
			base.preferredHeight = value;
		}
	}
}
