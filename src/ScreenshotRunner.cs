/*
 * Runs a sequence of screenshot steps as one coroutine and saves captures into one folder per
 * resolution and language. OnValidate refills the list from every IScreenshotBehaviour on this
 * object and its children. Start then runs each step to completion in list order and destroys the
 * runner's GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class ScreenshotRunner : SerializedMonoBehaviour
{
	[OdinSerialize]
	public List<IScreenshotBehaviour> ScreenshotBehaviours;

	private void OnValidate()
	{
		IScreenshotBehaviour[] behaviours = GetComponentsInChildren<IScreenshotBehaviour>(includeInactive: true);
		if (behaviours != null)
		{
			ScreenshotBehaviours = behaviours.ToList();
		}
	}

	private IEnumerator Start()
	{
		// Yielding a step's enumerator makes Unity run it fully before the next step begins.
		foreach (IScreenshotBehaviour behaviour in ScreenshotBehaviours)
			yield return behaviour.Execute();
		Object.Destroy(base.gameObject);
		yield break;
	}

	public static void TakeScreenshot(string name, string lang)
	{
		// For example, at 1920x1080 with lang "en" the folder is dataPath/SS/1920x1080/en/.
		string directory = $"{Application.dataPath}/SS/{Screen.width}x{Screen.height}/{lang}/";
		if (!Directory.Exists(directory))
		{
			Directory.CreateDirectory(directory);
		}
		ScreenCapture.CaptureScreenshot(directory + name + ".png");
	}
}
