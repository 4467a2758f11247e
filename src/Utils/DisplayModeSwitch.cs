/*
 * Toggles between windowed and borderless full-screen and remembers the windowed size in
 * PlayerPrefs as a "WIDTHxHEIGHT" string. Awake restores that size into a static field, and
 * OnSubmit switches modes using it. Disabling or destroying the component saves the current size
 * whenever the screen is not full-screen.
 */
using UnityEngine;

namespace Utils
{
    public class DisplayModeSwitch : MonoBehaviour
    {
        private void Awake()
        {
            // The string "null" is the fallback returned when nothing has been stored yet.
            var prefferedResolutionStr = PlayerPrefs.GetString("PREFERED_RESOLUTION", "null");

            Resolution maxResolution;
            if (prefferedResolutionStr == "null")
            {
                maxResolution = FindMaxResolution();
                // With no stored size, the window defaults to half the largest available
                // resolution, e.g. 1920x1080 gives 960x540. Awake only remembers this size and
                // does not resize the screen.
                windowResolution.width = maxResolution.width / 2;
                windowResolution.height = maxResolution.height / 2;
                return;
            }

            // Expects the "WxH" format written by this class; "1280x720" parses to width 1280 and
            // height 720.
            var whLengths = prefferedResolutionStr.Split('x');
            var prefferedWidth = int.Parse(whLengths[0]);
            var prefferedHeight = int.Parse(whLengths[1]);

            windowResolution.width = prefferedWidth;
            windowResolution.height = prefferedHeight;
        }

        private void OnDisable() => StoreWindowResolution();

        private void OnDestroy() => StoreWindowResolution();

        /// <summary>
        /// Static, so the remembered size is shared by every instance.
        /// </summary>
        private static Resolution windowResolution;

        public void OnSubmit()
        {
            // The current size is captured before leaving windowed mode so that it can be restored
            // on the way back.
            if (Screen.fullScreen == false)
            {
                windowResolution = new Resolution {height = Screen.height, width = Screen.width};
                PlayerPrefs.SetString("PREFERED_RESOLUTION", $"{windowResolution.width}x{windowResolution.height}");
            }

            var isFullscreen = !Screen.fullScreen;
            if (isFullscreen)
            {
                var resolution = FindMaxResolution();
                Screen.SetResolution(resolution.width, resolution.height, FullScreenMode.FullScreenWindow);
            }
            else
            {
                Screen.SetResolution(windowResolution.width, windowResolution.height, FullScreenMode.Windowed);
            }

            Screen.fullScreen = isFullscreen;
        }

        private void StoreWindowResolution()
        {
            if (!Screen.fullScreen)
            {
                windowResolution = new Resolution {height = Screen.height, width = Screen.width};
                PlayerPrefs.SetString("PREFERED_RESOLUTION", $"{windowResolution.width}x{windowResolution.height}");
            }
        }

        /// <summary>
        /// Takes the width and height maxima independently: entries 1920x1200 and 2560x1080 give
        /// 2560x1200, and an empty list gives 0x0.
        /// </summary>
        private Resolution FindMaxResolution()
        {
            var widthMax = 0;
            var heightMax = 0;

            var resolutions = Screen.resolutions;
            foreach (var resolution in resolutions)
            {
                if (resolution.height > heightMax)
                {
                    heightMax = resolution.height;
                }

                if (resolution.width > widthMax)
                {
                    widthMax = resolution.width;
                }
            }

            return new Resolution {width = widthMax, height = heightMax};
        }
    }
}
