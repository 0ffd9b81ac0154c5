/*
 * Sets the engine's target frame rate from an FPS value's integer.
 */
using UnityEngine;

public class FrameRate
{

	public FrameRate()
	{
		
	}
	public static void Set(FPS fps)
	{
		Application.targetFrameRate = (int)fps;
	}
}
