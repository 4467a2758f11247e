using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace NorveZo.UI.Content
{
    /// <summary>
    /// One image slot of a multi-image view with its caption.
    /// </summary>
    public class MultiArtPicture : MonoBehaviour
    {
        public Image Image;
        public Localize Text;
    }
}
