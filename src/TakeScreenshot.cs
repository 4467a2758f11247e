using System.Collections;
using I2.Loc;
using UnityEngine;

public class TakeScreenshot : MonoBehaviour, IScreenshotBehaviour
{
	public string Name;

	public IEnumerator Execute()
	{
		foreach (string language in LocalizationManager.GetAllLanguages(true))
		{
			LocalizationManager.CurrentLanguage = language;
			// Two frames let localized UI refresh before capture; the last language stays
			// selected.
			yield return null;
			yield return null;
			ScreenshotRunner.TakeScreenshot(Name, language);
			// The capture is taken at the end of this frame, so the next language waits for it.
			yield return null;
		}
	}
}
