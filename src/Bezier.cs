/*
 * Evaluates a cubic Bezier curve: the constructor turns the relative handles into absolute control
 * points once, and GetPointAtTime blends all four points for a given t.
 */
using UnityEngine;

/// <summary>
/// 3次ベジェ曲線. 始点と終点に、それぞれからの相対位置で制御点を与える
/// (GUI_BattleB_DropItemは始点の上に跳ね上げる点と、行き先の近くの点を渡す).
/// </summary>
public class Bezier
{
	private Vector3 p0;
	private Vector3 p1;
	private Vector3 p2;
	private Vector3 p3;

	/// <param name="start">始点</param>
	/// <param name="startHandle">始点からの第1制御点の相対位置</param>
	/// <param name="endHandle">終点からの第2制御点の相対位置</param>
	/// <param name="end">終点</param>
	public Bezier(Vector3 start, Vector3 startHandle, Vector3 endHandle, Vector3 end)
	{
		p0 = start;
		p1 = start + startHandle;
		p2 = end + endHandle;
		p3 = end;
	}

	/// <summary>t(0〜1)での曲線上の点.</summary>
	public Vector3 GetPointAtTime(float t)
	{
		float u = 1f - t;
		// Bernstein weights: at t = 0.5 they are 0.125, 0.375, 0.375 and 0.125, summing to 1.
		return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
	}
}
