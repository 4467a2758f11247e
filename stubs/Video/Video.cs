// Stand-in for Unity's video module (UnityEngine.Video): clip and player as plain state, no decoding. Not Unity; see README.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        [SerializeField] ulong m_FrameCount;
        public ulong frameCount => m_FrameCount;
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
        public RenderTexture targetTexture { get; set; }
        public long frame { get; set; }
        public ulong frameCount => clip != null ? clip.frameCount : 0;
        public bool isPlaying { get; private set; }
        /// <summary>True whenever it is not playing.</summary>
        public bool isPaused => !isPlaying;

        /// <summary>Nothing to decode.</summary>
        public void Prepare() { }
        public void Play() => isPlaying = clip != null;
        public void Pause() => isPlaying = false;
    }
}
