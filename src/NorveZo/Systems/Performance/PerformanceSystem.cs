/*
 * Toggles a frame-rate cap and remembers the choice in PlayerPrefs. The cap is on for a fresh
 * install because the stored default is 1.
 */
using UnityEngine;

namespace NorveZo.Systems.Performance
{
	public class PerformanceSystem : IPerformanceSystem
	{
		public int FrameRate;
		public bool IsLimitOn { get; private set; }

		public void Initialize()
		{
			IsLimitOn = PlayerPrefs.GetInt("PerformanceSystem_IsLimitOn", 1) == 1;
			SetFPSLimit(IsLimitOn);
		}

		public void SetFPSLimit(bool on)
		{
			IsLimitOn = on;
			// -1 returns control to the platform's default rate, while on applies FrameRate.
			Application.targetFrameRate = on ? FrameRate : -1;
			PlayerPrefs.SetInt("PerformanceSystem_IsLimitOn", IsLimitOn ? 1 : 0);
		}
	}
}
