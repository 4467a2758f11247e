/*
 * Shows an inline video view in a larger popup. It points the popup's image, its two play/pause
 * controls and its seeker at that view's texture and player, so both views drive the same
 * playback.
 */
using UI.Menu;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI.Content
{
    public class VideoPreviewPopup : Singleton<VideoPreviewPopup>
    {
        public RawImage RawImage;
        public VideoPlayPause PlayPause1;
        public VideoPlayPause PlayPause2;
        public VideoSeeker Seeker;
        public Menu ThisMenu;
        
        public void Show(VideoContentView content)
        {
            RawImage.texture = content.Player.targetTexture;
            PlayPause1.VideoView = content;
            PlayPause2.VideoView = content;
            Seeker.VideoView = content;
            // The range is copied from the inline slider, which has the clip's frame count.
            Seeker.AdditionalSlider.maxValue = content.SeekSlider.maxValue;
            Seeker.AdditionalSlider.minValue = 0f;
            MenuControllerSingleton.Instance.PopupTo(ThisMenu);
        }
    }
}
