/*
 * Static helpers that forward to Unity's Application.Quit, with or without an exit code.
 */
using UnityEngine;

public static class ApplicationUtils
{
	public static void Quit()
	{
		Application.Quit();
	}

	public static void Quit(int code)
	{
		Application.Quit(code);
	}
}
