/*
 * Page type that always reports disabled and ignores assignments, so loading can't enable it. Its
 * Serialize flag is false, which PageIDSet rejects.
 */
using I2.Loc;
using NorveZo.Data.Content;
using NorveZo.UI.EditMode;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace NorveZo.Data.Page
{
	[CreateAssetMenu(menuName = "NorveZo/Page/HiddenPageData", fileName = "HiddenPageData")]
	public class HiddenPageData : PageData
	{
		public override bool IsEnabled
		{
			get => false;
			set { }
		}

		public override bool Serialize => false;
	}
}
