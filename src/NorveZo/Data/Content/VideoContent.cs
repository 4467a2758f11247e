/*
 * Produces a pooled video view. GetObject takes an instance for the VideoContent prefab key and
 * starts it with this component and its clip.
 */
using FactorySystem;
using I2.Loc;
using NorveZo.UI.Content;
using UnityEngine;
using UnityEngine.Video;

namespace NorveZo.Data.Content
{
    public class VideoContent : ContentComponent
    {
        public VideoClip      Clip;
        
        protected override EContentComponent ContentPrefab => EContentComponent.VideoContent;

        public override IPooledObject GetObject()
        {
            var obj = ContentComponentFactory.GetObject(ContentPrefab);
            obj.Begin(new VideoContentProperties
            {
                Reference   = this,
                Clip        = Clip
            });

            return obj;
        }

        /// <summary>
        /// Carries the clip next to the fields inherited from ContentProperties.
        /// </summary>
        public class VideoContentProperties : ContentProperties
        {
            public VideoClip Clip;
        }
    }
}
