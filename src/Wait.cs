/*
 * A screenshot step that pauses for Frames frames, or none when Frames is zero or negative.
 */
using System.Collections;
using UnityEngine;

public class Wait : MonoBehaviour, IScreenshotBehaviour
{
	public int Frames;

	public IEnumerator Execute()
	{
		for (int i = 0; i < Frames; i++)
		{
			yield return null;
		}
	}
}
