/*
 * A screenshot step that asks the application to quit and then ends without yielding a frame.
 */
using System.Collections;
using UnityEngine;

public class ExitAppScreenshotBehaviour : MonoBehaviour, IScreenshotBehaviour
{
	public IEnumerator Execute()
	{
		ApplicationUtils.Quit();
		yield break;
	}
}
