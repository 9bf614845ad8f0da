/*
 * Checks Curver.MakeSmoothCurve on four control points: the sample count is points times
 * smoothness, and the curve keeps both end points.
 */
using UnityEngine;
using Xunit;

public class PortalPathTests {
	[Fact]
	public void SmoothCurveSamplesFromFirstToLastControlPoint() {
		Vector3[] points = { new Vector3(0, 0, 0), new Vector3(3, 1, 0), new Vector3(-2, 4, 0), new Vector3(1, 6, 0) };
		Vector3[] curve = Curver.MakeSmoothCurve(points, 3);
		// 4 points × 3 = 12 samples.
		Assert.Equal(12, curve.Length);
		Assert.Equal(points[0], curve[0]);
		Assert.Equal(points[3], curve[curve.Length - 1]);
		// Smoothness below 1 counts as 1: one sample a control point.
		Assert.Equal(4, Curver.MakeSmoothCurve(points, 0.2f).Length);
	}
}
