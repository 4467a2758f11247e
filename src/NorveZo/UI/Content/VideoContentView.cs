/*
 * Plays Properties.Clip into a render texture shown by a RawImage, with a seek slider measured in
 * frames. Awake replaces any existing target texture with one 1920x1080 texture shared by the
 * player and the image. Each Begin releases that texture, toggles the no-video notice, assigns the
 * clip, and resets the slider to the clip's frame count.
 */
using NorveZo.Data.Content;
using NorveZo.Systems;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using UnityEngine.Video;
using Utils;

namespace NorveZo.UI.Content
{
    public class VideoContentView : ContentView<VideoContent.VideoContentProperties>
    {
        public GameObject LoadingBlock;
        public TMP_Text LoadingText;
        public RawImage RawImage;
        public VideoPlayer Player;
        public Slider SeekSlider;
        public GameObject NoVideoInfo;

        private RenderTexture tex;
        private AsyncOperationHandle<VideoClip> handle;
        private void Awake()
        {
            // Existing textures are destroyed before replacement, so each instance holds only the
            // texture it creates here.
            if (Player.targetTexture != null)
                Destroy(Player.targetTexture);

            if (RawImage.texture != null)
                Destroy(RawImage.texture);

            tex = new RenderTexture(1920, 1080, 0);
            Player.targetTexture = tex;
            RawImage.texture = tex;
        }

        public void OnSeek(float value)
        {
            // The slider value is a frame index, truncated to an int.
            Player.frame = (int)value;
        }

        public void OnPlayPause()
        {
            if (Player.isPlaying)
                Player.Pause();
            else
                Player.Play();
        }

        protected override void OnBegin()
        {
            base.OnBegin();
            Init();
            LoadVideo(Properties.Clip);
        }

        protected override void OnEnd()
        {
            base.OnEnd();
        }

        void Init()
        {
            tex.Release();
            NoVideoInfo.SetActive(Properties.Clip == null);
        }

        void LoadVideo(VideoClip clip)
        {
            Player.clip = clip;
            Player.Prepare();
            SeekSlider.minValue = 0;
            // Read from the clip, since the player's frameCount stays zero until the asynchronous
            // Prepare finishes.
            SeekSlider.maxValue = clip != null ? clip.frameCount : 0;
            SeekSlider.SetValueWithoutNotify(0);
            Player.frame = 1;
            // The loading block is hidden as soon as Prepare is requested, without waiting for it
            // to finish.
            LoadingBlock.SetActive(false);
        }
    }
}
