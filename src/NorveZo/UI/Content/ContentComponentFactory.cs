/*
 * Declares a singleton factory asset keyed by EContentComponent, created from the NorveZo/Factory
 * asset menu; it adds nothing to its base.
 */
using FactorySystem;
using static NorveZo.Data.Content.ContentComponent;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace NorveZo.UI.Content
{
    [CreateAssetMenu(menuName = "NorveZo/Factory/ContentComponentFactory", fileName = "ContentComponentFactory")]
    public class ContentComponentFactory : SingletonFactory<EContentComponent, ContentComponentFactory>
    {
    }
}
