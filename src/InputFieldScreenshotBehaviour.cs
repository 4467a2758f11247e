/*
 * A screenshot step that writes Value into the assigned input field, into both its displayed text
 * component and its text, within one frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InputFieldScreenshotBehaviour : MonoBehaviour, IScreenshotBehaviour
{
	public InputField Input;
	public string Value;

	public IEnumerator Execute()
	{
		Input.textComponent.text = Value;
		Input.text = Value;
		yield break;
	}
}
