/*
 * Ordinary page type whose Serialize flag is true, so PageIDSet's SerializeEntry accepts it.
 */
using NorveZo.UI.EditMode;
using UnityEngine;

namespace NorveZo.Data.Page
{
	[CreateAssetMenu(menuName = "NorveZo/Page/DefaultPageData", fileName = "DefaultPageData")]
	public class DefaultPageData : PageData
	{
		public override bool Serialize => true;
	}
}
