/*
 * A layout self-controller that shrinks its own RectTransform to MaxWidth and/or MaxHeight when
 * the current size exceeds them, and never enlarges it. Unity's layout rebuild calls
 * SetLayoutHorizontal and then SetLayoutVertical. Enabling or disabling the component marks the
 * layout for rebuild so the caps take effect or are recomputed without it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MaxSizeUI : UIBehaviour, ILayoutSelfController, ILayoutController
{
    [System.NonSerialized]
     private RectTransform m_Rect;
     /// <summary>
     /// Looks up the RectTransform on first access and caches it.
     /// </summary>
     private RectTransform rectTransform
     {
         get
         {
             if (m_Rect == null)
                 m_Rect = GetComponent<RectTransform>();
             return m_Rect;
         }
     }
    
    public bool UseMaxWidth;
    public float MaxWidth;
    
    public bool UseMaxHeight;
    public float MaxHeight;

    protected override void OnEnable()
    {
        base.OnEnable();
        SetDirty();
    }

    protected override void OnDisable()
    {
        // Marks before base.OnDisable so the layout is recomputed without this controller.
        LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        base.OnDisable();
    }

    public void SetLayoutHorizontal()
    {
        if (!UseMaxWidth)
            return;
        
        // The size is only ever reduced: a width of 500 with MaxWidth 300 becomes 300, while a
        // width of 200 is left alone.
        if (rectTransform.rect.width > MaxWidth)
        {
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, MaxWidth);
        }
    }

    public void SetLayoutVertical()
    {
        if (!UseMaxHeight)
            return;
        
        if (rectTransform.rect.height > MaxHeight)
        {
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, MaxHeight);
        }
    }

    protected void SetDirty()
    {
        // Inactive components skip marking, and OnEnable marks once the component is active again.
        if (!IsActive())
            return;
 
        LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
    }
}
