/*
 * ID registry for modules. Its SerializeEntry accepts every module, whereas PageIDSet filters on
 * each page's own flag.
 */
using NorveZo.Data.Module;
using UnityEngine;

namespace NorveZo.Data
{
	[CreateAssetMenu(menuName = "NorveZo/ModuleIDSet", fileName = "ModuleIDSet")]
	public class ModuleIDSet : IDSet<ModuleIDSet, ModuleData>
	{
		protected override bool SerializeEntry(ModuleData set)
		{
			return true;
		}
	}
}
