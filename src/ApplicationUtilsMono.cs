/*
 * Puts the exit-code quit on a component instance by forwarding to ApplicationUtils.Quit(code).
 */
using UnityEngine;

public class ApplicationUtilsMono : MonoBehaviour
{
	public void Quit(int code)
	{
		ApplicationUtils.Quit(code);
	}
}
