/*
 * Shows one art item from pooled content data. On begin it puts a sprite from an addressable
 * reference into the image, and shows the caption only when its text term is set. On end it clears
 * the sprite and releases the referenced asset.
 */
using static NorveZo.Data.Content.ArtContent;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using I2.Loc;

namespace NorveZo.UI.Content
{
    public class ArtContentView : ContentView<ArtContentProperties>
    {
        public Image Image;
        public Localize Loc;

        protected override void OnBegin()
        {
            base.OnBegin();

            LoadTexture(Properties.Image);

            Loc.gameObject.SetActive(!string.IsNullOrEmpty(Properties.Text));
            Loc.Term = Properties.Text;
        }

        protected override void OnEnd()
        {
            base.OnEnd();

            Image.sprite = null;
            Properties.Image.ReleaseAsset();
        }

        private void LoadTexture(AssetReference imageReference)
        {
            // An asset that is already loaded is used at once. Otherwise the sprite is set later
            // by OpSpriteReady, when the async load completes.
            if (imageReference.Asset)
            {
                Image.sprite = imageReference.Asset as Sprite;
                return;
            }

            imageReference.LoadAssetAsync<Sprite>().Completed += OpSpriteReady;
        }

        private void OpSpriteReady(AsyncOperationHandle<Sprite> handle)
        {
            Image.sprite = handle.Result;
        }
    }
}
