/*
 * Static vector helpers that find where a point projects onto a segment as a clamped fraction,
 * compute squared distances, build a look-at rotation and wrap a float back into a cycle. The
 * methods share no state, so they can be called in any order.
 */
using UnityEngine;

public class MathFcns {
	
	public MathFcns ()
	{
	}

	public static float GetClosetPointOnALine(Vector3 leftPoint, Vector3 rightPoint, Vector3 searchPt, ref Vector3 outClosestPoint) {
		
		var left2rightVect = rightPoint - leftPoint;
		var left2SearchPtVect = searchPt - leftPoint;
		
		var left2rightMag = Vector3.Dot(left2rightVect, left2rightVect);
		var left2SearchPtDot = Vector3.Dot(left2SearchPtVect, left2rightVect);
		
		// The dot product over the squared length gives the projection's position along the
		// segment, e.g. left (0,0,0), right (2,0,0), search (1,5,0) gives 2/4 = 0.5.
		float frac = left2SearchPtDot / left2rightMag;
		
		// Clamping maps a point past either end onto that endpoint.
		frac = Mathf.Clamp(frac,0,1);
		
		var closestPt = leftPoint;
		left2rightVect *= frac;
		closestPt += left2rightVect;
		
		outClosestPoint = closestPt;
		
		return frac;
	}
		
	/// <summary>
	/// Same fraction as the overload above, without building the point.
	/// </summary>
	public static float GetClosetPointOnALine(Vector3 leftPoint, Vector3 rightPoint, Vector3 searchPt) {
		
		var left2rightVect = rightPoint - leftPoint;
		var left2SearchPtVect = searchPt - leftPoint;
		
		var left2rightMag = Vector3.Dot(left2rightVect, left2rightVect);
		var left2SearchPtDot = Vector3.Dot(left2SearchPtVect, left2rightVect);
		
		float frac = left2SearchPtDot / left2rightMag;
		
		frac = Mathf.Clamp(frac,0,1);

		return frac;
	}
		
	public static float CalculateDistanceNoSqrt(Vector3 lhs, Vector3 rhs) {
		float dx = lhs.x - rhs.x;
		float dy = lhs.y - rhs.y;
		float dz = rhs.z - lhs.z;
			
		// Squared distance is enough for comparing distances, and squaring makes the reversed z
		// subtraction irrelevant.
		return dx * dx + dz * dz + dy * dy;
	}
	
	public static float CalculateDistanceNoSqrt(float deltax, float deltay, float deltaz) {
			
		return deltax * deltax + deltaz * deltaz + deltay * deltay;
	}
	
	public static void GetRotationTowardPoint(Vector3 fromPoint, Vector3 toPoint, Vector3 upVector, ref Quaternion outQuat) {
		var lookVector = toPoint - fromPoint;
		outQuat = Quaternion.LookRotation(lookVector, upVector);	
	}
	
    public static void Cycle(ref float val, float cycleBy)
    {
        //Has this val gone beyond the cycle?  If so, we need to loop back around.
        if (val >= cycleBy) {
            // For example, val 7.5 and cycleBy 2 give 3 cycles, leaving val at 1.5; values below
            // cycleBy, including negatives, stay unchanged.
            int numCycles = (int)(val / cycleBy);
            val -= numCycles * cycleBy;
        }
	}
}
