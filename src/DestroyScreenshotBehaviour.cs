/*
 * A screenshot step that destroys the assigned GameObject and then finishes without waiting a
 * frame.
 */
using System.Collections;
using UnityEngine;

public class DestroyScreenshotBehaviour : MonoBehaviour, IScreenshotBehaviour
{
	public GameObject GO;

	public IEnumerator Execute()
	{
		Object.Destroy(GO);
		yield break;
	}
}
