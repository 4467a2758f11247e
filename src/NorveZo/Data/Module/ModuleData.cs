/*
 * Asset describing one module: its visuals, localisation term keys for its texts and an ordered
 * list of pages. It also holds an IsEnabled flag, which the deserializer sets from the saved list
 * of enabled module IDs.
 */
using System.Collections.Generic;
using I2.Loc;
using NorveZo.Data.Page;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using Utils;

namespace NorveZo.Data.Module
{
	[CreateAssetMenu(menuName = "NorveZo/Module/ModuleData", fileName = "ModuleData")]
	public class ModuleData : SerializedScriptableObject
	{
		public Utils.ColorSet ColorPreset;
		
		public Sprite Icon;
		public Sprite MainArt;
		
		/// <summary>
		/// IsEnabled is a property, so OdinSerialize is needed for Odin to store it.
		/// </summary>
		[OdinSerialize] public bool IsEnabled { get; set; }

		[TermsPopup("")] public string Title;
		[TermsPopup("")] public string Description;
		[TermsPopup("")] public string Category;
		[TermsPopup("")] public string Keywords;
		[TermsPopup("")] public string ProgramEdu;

		public List<PageData> Pages = new List<PageData>();
	}
}
