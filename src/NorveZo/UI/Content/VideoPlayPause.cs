/*
 * Keeps the play/pause icon in step with the player and slides the control bar away while a video
 * keeps playing. playStartTime is reset to now whenever the player is not playing, so it marks
 * when playback resumed or when the bar was last woken. The bar stays visible for
 * VideoControlBarVisibilityTime seconds after that, and for as long as playback is paused. A tap
 * on a hidden bar only wakes it and does not toggle playback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace NorveZo.UI.Content
{
    public class VideoPlayPause : MonoBehaviour
    {
        public Image Image;
        public VideoContentView VideoView;
        public Sprite PlaySprite;
        public Sprite PauseSprite;
        public float VideoControlBarVisibilityTime = 3f;
        public RectTransform VideoControlBar;

        private DateTime playStartTime;

        void Start()
        {
            playStartTime = DateTime.Now;
        }

        void Update()
        {
            Image.sprite = VideoView.Player.isPlaying ? PauseSprite : PlaySprite;
            playStartTime = VideoView.Player.isPlaying ? playStartTime : DateTime.Now;

            if (VideoControlBar != null)
            {
                var pos = VideoControlBar.anchoredPosition;
                if (IsControlBarVisible())
                    pos.y = 0;
                else
                    pos.y = -VideoControlBar.rect.height;
                VideoControlBar.anchoredPosition = pos;
            }
        }

        public void RelayPlayPause()
        {
            if (VideoControlBar != null && !IsControlBarVisible())
            {
                playStartTime = DateTime.Now;
                return;
            }

            if (VideoView != null)
                VideoView.OnPlayPause();
        }

        public bool IsControlBarVisible()
        {
            if (VideoView != null && !VideoView.Player.isPaused)
                return (DateTime.Now - playStartTime).TotalSeconds < VideoControlBarVisibilityTime;
            return true;
        }
    }
}
