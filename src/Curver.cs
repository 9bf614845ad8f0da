/*
 * Samples a Bézier curve whose control points are the input array, from the first point to the
 * last at evenly spaced parameter values.
 */
using System.Collections.Generic;
using UnityEngine;

public class Curver : MonoBehaviour {

	public Curver()
	{
		
	}
	public static Vector3[] MakeSmoothCurve (Vector3[] arrayToCurve, float smoothness)
	{
		List<Vector3> pointsList;
		List<Vector3> curvedPoints = new List<Vector3>();
		int pointsLength = 0;
		int curvedLength = 0;
		
		if(smoothness < 1.0f) smoothness = 1.0f;
		
		pointsLength = arrayToCurve.Length;
		
		// Four points with smoothness 2 give curvedLength 7, so eight samples are taken at t = 0,
		// 1/7, …, 1.
		curvedLength = (pointsLength * Mathf.RoundToInt(smoothness)) - 1;
		curvedPoints = new List<Vector3>(curvedLength);
		
		float t = 0.0f;
		
		for(int pointInTimeOnCurve = 0; pointInTimeOnCurve < curvedLength+1; pointInTimeOnCurve++)
		{
			t = Mathf.InverseLerp(0, curvedLength, pointInTimeOnCurve);
			
			pointsList = new List<Vector3>(arrayToCurve);
			
			// Each pass blends neighbouring points and shrinks the live prefix by one, until index
			// 0 holds the point on the curve.
			for(int j = pointsLength-1; j > 0; j--)
			{
				for(int i = 0; i < j; i++)
				{
					pointsList[i] = (1-t) * pointsList[i] + t * pointsList[i+1];
				}
			}
			
			curvedPoints.Add(pointsList[0]);
		}
		
		return(curvedPoints.ToArray());
	}
}
