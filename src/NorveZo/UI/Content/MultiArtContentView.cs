/*
 * Shows several pictures, each with its own caption, plus one shared caption, from pooled content
 * data. OnBegin pairs picture slots with property entries by index: matching slots load their
 * sprite and set their caption, and extra slots are hidden. OnEnd clears every slot's sprite and
 * releases every referenced asset.
 */
using I2.Loc;
using static NorveZo.Data.Content.MultiArtContent;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI.Content
{
    public class MultiArtContentView : ContentView<MultiArtContentProperties>
    {
        public MultiArtPicture[] Images;

        public Localize Loc;

        private void OnValidate()
        {
            // In the editor, refills the slots from all child pictures, inactive ones included.
            Images = GetComponentsInChildren<MultiArtPicture>(true);
        }

        protected override void OnBegin()
        {
            base.OnBegin();

            for (int i = 0; i < Images.Length; i++)
            {
                // For example, with 4 slots and 2 entries, slots 0 and 1 are filled and slots 2
                // and 3 are hidden; entries beyond the slot count are never shown.
                if (Properties.Images.IsIndexInRange(i))
                {
                    Images[i].gameObject.SetActive(true);
                    LoadImage(Properties.Images[i].Item1, Images[i].Image);
                    Images[i].Text.Term = Properties.Images[i].Item2;
                    // A caption of "-" counts as empty and hides that slot's caption.
                    Images[i].Text.gameObject.SetActive(!string.IsNullOrEmpty(Properties.Images[i].Item2) && Properties.Images[i].Item2 != "-");
                }
                else
                {
                    Images[i].gameObject.SetActive(false);
                }
            }

            Loc.gameObject.SetActive(!string.IsNullOrEmpty(Properties.Text) && Properties.Text != "-");
            Loc.Term = Properties.Text;
        }

        protected override void OnEnd()
        {
            base.OnEnd();

            foreach (var image in Images)
            {
                image.Image.sprite = null;
            }

            foreach (var pair in Properties.Images)
            {
                pair.Item1.ReleaseAsset();
            }
        }

        private void LoadImage(AssetReference reference, Image targetImage)
        {
            if (reference.Asset)
            {
                targetImage.sprite = reference.Asset as Sprite;
                return;
            }

            reference.LoadAssetAsync<Sprite>().Completed += HandleLoaded;

            // The local handler captures targetImage, so each async load fills its own slot.
            void HandleLoaded(AsyncOperationHandle<Sprite> op)
            {
                targetImage.sprite = op.Result;
            }
        }
    }
}
