/*
 * A screenshot step that searches Root's descendants each frame, inactive ones included, for a
 * Button named NameCheck. It clicks the first match and ends, waiting with no time limit until one
 * exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PressButtonFromListScreenshotBehaviour : MonoBehaviour, IScreenshotBehaviour
{
	public Transform Root;
	public string NameCheck;

	public IEnumerator Execute()
	{
		while (true)
		{
			Button[] buttons = Root.GetComponentsInChildren<Button>(includeInactive: true);
			if (buttons != null)
			{
				foreach (Button button in buttons)
				{
					if (button.name == NameCheck)
					{
						button.onClick?.Invoke();
						yield break;
					}
				}
			}
			// No match yet, so search again on the next frame.
			yield return null;
		}
	}
}
