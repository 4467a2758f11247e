using System.Collections;

/// <summary>
/// One step of a screenshot run; ScreenshotRunner runs each step's Execute in order.
/// </summary>
public interface IScreenshotBehaviour
{
	IEnumerator Execute();
}
