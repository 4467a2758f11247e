/*
 * Generic pooled base for content views, with properties limited to ContentProperties.
 */
using FactorySystem;
using static NorveZo.Data.Content.ContentComponent;
using Utils;

namespace NorveZo.UI.Content
{
    public class ContentView<TProps> : PooledObject<TProps> where TProps : ContentProperties
    {
    }
}
