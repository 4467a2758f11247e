/*
 * Mirrors the player's current frame onto the inline slider and the popup slider every frame, and
 * relays slider moves back as seeks. Dragging freezes the mirroring, so the player's frame does
 * not pull the handle back mid-drag. Releasing clears the freeze only after 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace NorveZo.UI.Content
{
    public class VideoSeeker : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public VideoContentView VideoView;
        public Slider AdditionalSlider;

        bool _freeze = false;

        void Update()
        {
            if(_freeze)
                return;

            if(VideoView!=null)
                VideoView.SeekSlider.SetValueWithoutNotify(VideoView.Player.frame);
            if(AdditionalSlider!=null && VideoView!=null)
                AdditionalSlider.SetValueWithoutNotify(VideoView.Player.frame);
        }

        public void RelaySeek(float value)
        {
            if(VideoView != null)
                VideoView.OnSeek(value);
        }

        public void Freeze(bool value)
        {
            if (!value)
            {
                Invoke(nameof(ClearFreeze), 0.2f);
                return;
            }
            // Only true is stored directly; false always goes through the delayed ClearFreeze.
            _freeze = value;
        }

        public void OnBeginDrag(PointerEventData eventData) => Freeze(true);

        public void OnDrag(PointerEventData eventData) => Freeze(true);

        public void OnEndDrag(PointerEventData eventData) => Freeze(false);

        void ClearFreeze() => _freeze = false;
    }
}
