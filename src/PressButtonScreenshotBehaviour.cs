/*
 * A screenshot step that invokes the assigned button's click listeners directly, regardless of its
 * interactable state, then ends in the same frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PressButtonScreenshotBehaviour : MonoBehaviour, IScreenshotBehaviour
{
	public Button Button;

	public IEnumerator Execute()
	{
		Button.onClick?.Invoke();
		yield break;
	}
}
