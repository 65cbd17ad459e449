/*
 * Samples an object's animation clip into a chain of path planes and keeps them in a MovementPath,
 * which can be written to and read from a binary stream. PathAssetCreator first finds an Animation
 * on its object or a parent, then measures the animated path length by fine sampling. It then
 * samples the clip again at a coarser time step, storing position, rotation, scaled extents and
 * running distance per plane. Finally it turns each running distance into a fraction of the whole,
 * and each frame it draws the path as debug lines.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Holds the planes in path order; distanceOnPath grows along the array and percentage is that
/// distance over the last plane's distance.
/// </summary>
public struct MovementPath
{
	public int numPathPoints;
	public MovementPathData[] pathPoints;
	
	/// <summary>
	/// Resets to an empty, non-null array so the loops in the other methods run zero times instead
	/// of failing.
	/// </summary>
	public void Clear()
	{
		this.numPathPoints = 0;
		this.pathPoints = new MovementPathData[0];
	}

    /// <summary>
    /// Stream layout is one Int32 count, then 15 doubles per point: center xyz, localToWorld xyzw,
    /// worldToLocal xyzw, radiusX, radiusY, percentage, distanceOnPath; two points take 4 + 2 × 120
    /// = 244 bytes. Read expects the count to match the number of records that follow.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
        writer.Write(numPathPoints);
        for (int i = 0; i < pathPoints.Length; i++)
        {
			writer.Write((double)pathPoints[i].pathPlane.planeCenter.x);
			writer.Write((double)pathPoints[i].pathPlane.planeCenter.y);
			writer.Write((double)pathPoints[i].pathPlane.planeCenter.z);
			// An all-zero quaternion is not a valid rotation, so it is swapped for identity before
			// writing; because pathPoints is an array, this also changes the stored element.
			if(pathPoints[i].pathPlane.localToWorldRotation.x == 0f &&
				pathPoints[i].pathPlane.localToWorldRotation.y == 0f &&
				pathPoints[i].pathPlane.localToWorldRotation.z == 0f &&
				pathPoints[i].pathPlane.localToWorldRotation.w == 0f)
			{
				pathPoints[i].pathPlane.localToWorldRotation = Quaternion.identity;
			}
			writer.Write((double)pathPoints[i].pathPlane.localToWorldRotation.x);
			writer.Write((double)pathPoints[i].pathPlane.localToWorldRotation.y);
			writer.Write((double)pathPoints[i].pathPlane.localToWorldRotation.z);
			writer.Write((double)pathPoints[i].pathPlane.localToWorldRotation.w);
			if(pathPoints[i].pathPlane.worldToLocalRotation.x == 0f &&
				pathPoints[i].pathPlane.worldToLocalRotation.y == 0f &&
				pathPoints[i].pathPlane.worldToLocalRotation.z == 0f &&
				pathPoints[i].pathPlane.worldToLocalRotation.w == 0f)
			{
				// The inverse of identity is identity, so this matches the replacement used for
				// localToWorldRotation.
				pathPoints[i].pathPlane.worldToLocalRotation = Quaternion.Inverse(Quaternion.identity);
			}
			writer.Write((double)pathPoints[i].pathPlane.worldToLocalRotation.x);
			writer.Write((double)pathPoints[i].pathPlane.worldToLocalRotation.y);
			writer.Write((double)pathPoints[i].pathPlane.worldToLocalRotation.z);
			writer.Write((double)pathPoints[i].pathPlane.worldToLocalRotation.w);
			writer.Write((double)pathPoints[i].pathPlane.radiusX);
			writer.Write((double)pathPoints[i].pathPlane.radiusY);
			writer.Write((double)pathPoints[i].pathPlane.percentage);
			writer.Write((double)pathPoints[i].pathPlane.distanceOnPath);
        }
    }

    /// <summary>
    /// Reads the layout produced by Write and scales only radiusY by scaley; every other value is
    /// narrowed from double back to float unchanged.
    /// </summary>
    public void Read(BinaryReader reader, float scaley)
    {
        numPathPoints = reader.ReadInt32();
        pathPoints = new MovementPathData[numPathPoints];
        for (int i = 0; i < pathPoints.Length; i++)
        {
            pathPoints[i] = new MovementPathData();
            pathPoints[i].pathPlane = new MovementPathPlane();

            // The file stores no neighbour index, so every loaded point gets 0 here.
            pathPoints[i].indexToLeftPathPlane = 0;
            pathPoints[i].pathPlane.planeCenter.x = (float)reader.ReadDouble();
            pathPoints[i].pathPlane.planeCenter.y = (float)reader.ReadDouble();
            pathPoints[i].pathPlane.planeCenter.z = (float)reader.ReadDouble();
			pathPoints[i].pathPlane.localToWorldRotation.x = (float)reader.ReadDouble();
			pathPoints[i].pathPlane.localToWorldRotation.y = (float)reader.ReadDouble();
			pathPoints[i].pathPlane.localToWorldRotation.z = (float)reader.ReadDouble();
			pathPoints[i].pathPlane.localToWorldRotation.w = (float)reader.ReadDouble();
			// Zero rotations are repaired on load as well, which covers data written before Write
			// made the same replacement.
			if(pathPoints[i].pathPlane.localToWorldRotation.x == 0f &&
				pathPoints[i].pathPlane.localToWorldRotation.y == 0f &&
				pathPoints[i].pathPlane.localToWorldRotation.z == 0f &&
				pathPoints[i].pathPlane.localToWorldRotation.w == 0f)
			{
				pathPoints[i].pathPlane.localToWorldRotation = Quaternion.identity;
			}
			pathPoints[i].pathPlane.worldToLocalRotation.x = (float)reader.ReadDouble();
			pathPoints[i].pathPlane.worldToLocalRotation.y = (float)reader.ReadDouble();
			pathPoints[i].pathPlane.worldToLocalRotation.z = (float)reader.ReadDouble();
			pathPoints[i].pathPlane.worldToLocalRotation.w = (float)reader.ReadDouble();
			if(pathPoints[i].pathPlane.worldToLocalRotation.x == 0f &&
				pathPoints[i].pathPlane.worldToLocalRotation.y == 0f &&
				pathPoints[i].pathPlane.worldToLocalRotation.z == 0f &&
				pathPoints[i].pathPlane.worldToLocalRotation.w == 0f)
			{
				pathPoints[i].pathPlane.worldToLocalRotation = Quaternion.Inverse(Quaternion.identity);
			}
			pathPoints[i].pathPlane.radiusX = (float)reader.ReadDouble();
            pathPoints[i].pathPlane.radiusY = (float)reader.ReadDouble() * scaley;
            pathPoints[i].pathPlane.percentage = (float)reader.ReadDouble();
            pathPoints[i].pathPlane.distanceOnPath = (float)reader.ReadDouble();
        }
    }
	
	/// <summary>
	/// Sums the straight-line distances between consecutive plane centers; centers (0,0,0),
	/// (3,4,0), (3,4,12) give 5 + 12 = 17, and zero or one point gives 0.
	/// </summary>
	public float RecalculatePathDistance()
	{
		Vector3 prevPt, currPt;
		
		float pathDistance = 0f;
		if (pathPoints.Length > 0)
		{
			
			currPt = pathPoints[0].pathPlane.planeCenter;
			for(int i = 1; i < pathPoints.Length; i++)
			{
				prevPt = currPt;
				currPt = pathPoints[i].pathPlane.planeCenter;
				
				pathDistance+=Vector3.Distance(currPt, prevPt);
			}
		}
		
		return pathDistance;
	}
	
	/// <summary>
	/// Same walk as RecalculatePathDistance, but stores the running total on each plane, so the
	/// first plane gets 0 and the last gets the full length.
	/// </summary>
	public void RecalculatePlaneDistances()
	{
		Vector3 prevPt, currPt;
		
		float pathDistance = 0f;
		if (pathPoints.Length > 0)
		{
			currPt = pathPoints[0].pathPlane.planeCenter;
			pathPoints[0].pathPlane.distanceOnPath = 0f;
			for(int i = 1; i < pathPoints.Length; i++)
			{
				prevPt = currPt;
				currPt = pathPoints[i].pathPlane.planeCenter;
				
				pathDistance+=Vector3.Distance(currPt, prevPt);
				pathPoints[i].pathPlane.distanceOnPath = pathDistance;
			}
		}
	}
	
	/// <summary>
	/// Needs at least one point, since it reads index numPathPoints - 1. Distances 0, 5, 17 become
	/// percentages 0, 0.294 and 1; if the last distance is 0, the float divisions give NaN.
	/// </summary>
	public void UpdatePathPercentages()
	{
		float totalPathDistance = pathPoints[(numPathPoints - 1)].pathPlane.distanceOnPath;
		
		for(uint i = 0; i < numPathPoints; i++)
		{
			pathPoints[i].pathPlane.percentage = (pathPoints[(int)i].pathPlane.distanceOnPath / totalPathDistance);
		}
	}
}

public class PathAssetCreator : MonoBehaviour 
{
	public MovementPath generatedPath;
	public float distanceBetweenSegments = 2000f;
	public Color drawColor = Color.white;
	public string pathName = "Path";
	
	/// <summary>
	/// Found by GetAnimationForObject; the clip sampling in the methods below moves this object's
	/// transform.
	/// </summary>
	private Animation pathAnimation;
	
	// Use this for initialization
	void Start () 
	{
		this.generatedPath = new MovementPath();
		pathAnimation = GetAnimationForObject();
		pathAnimation.enabled = false;
		RegneratePath();
		
	}
	
	/// <summary>
	/// Enables the Animation only while sampling so Sample() can pose the object, then disables it
	/// again so the clip does not play at runtime.
	/// </summary>
	public void RegneratePath()
	{
		this.generatedPath = new MovementPath();
		pathAnimation = GetAnimationForObject();
		pathAnimation.enabled = true;
		float pathDistance = GetPathDistance(this.gameObject);
		BuildPathPlanes(this.gameObject, pathDistance, distanceBetweenSegments);
		UpdatePathPercentages();
		pathAnimation.enabled = false;
	}
	
	/// <summary>
	/// Steps the clip at 1/30 s and adds up how far localPosition moves between samples. A 2 s clip
	/// gives ceil(2 / (1/30)) + 1 = 61 samples. The first sample is taken at time 0 and adds
	/// nothing.
	/// </summary>
	private float GetPathDistance(GameObject objectOnPath)
	{
		Vector3 prevPt, currPt;
		
		float pathDistance = 0f;
		Vector3 extends = objectOnPath.renderer.bounds.extents;
		
		float samplingRate = 1f / 30f;
		
		pathAnimation.Rewind();
		pathAnimation[pathAnimation.clip.name].time = 0f;
		pathAnimation.Sample();
		
		
		currPt = objectOnPath.transform.localPosition;
		uint numSamples = (uint)(Mathf.Ceil(pathAnimation[pathAnimation.clip.name].length / samplingRate)) + 1;
		// The clip state's enabled flag is saved and restored, and the clip is rewound, so
		// sampling leaves the animation as it was found.
		bool wasEnabled = pathAnimation[pathAnimation.clip.name].enabled;
		pathAnimation[pathAnimation.clip.name].enabled = true;
		for(uint i = 0; i < numSamples; i++)
		{
			prevPt = currPt;
			
			pathAnimation.Sample();
			currPt = objectOnPath.transform.localPosition;
			
			pathDistance+=Vector3.Distance(currPt, prevPt);
			
			pathAnimation[pathAnimation.clip.name].time+=samplingRate;
			
			Vector3 newExtends = extends;
			
			newExtends.x *= objectOnPath.transform.lossyScale.x;
			newExtends.y *= objectOnPath.transform.lossyScale.y;
			newExtends.z *= objectOnPath.transform.lossyScale.z;
		}
		pathAnimation.Rewind();
		pathAnimation[pathAnimation.clip.name].enabled = wasEnabled;
		return pathDistance;
	}
	
	/// <summary>
	/// Converts a spatial spacing into a time step by assuming evenly paced motion. A total of
	/// 10000 and spacing 2000 give 0.2; with a 5 s clip that is a 1 s step and ceil(5/1) + 1 = 6
	/// planes.
	/// </summary>
	private void BuildPathPlanes(GameObject objectOnPath, float totalPathDistance, float distanceBetweenSegments)
	{
		float samplingRate = (float)(distanceBetweenSegments / totalPathDistance);
		Vector3 prevPt, currPt;
		
		float pathDistance = 0f;
		// Bounds are read once before sampling, then scaled per plane by the lossyScale at that
		// sample.
		Vector3 extends = objectOnPath.renderer.bounds.extents;
		
		pathAnimation[pathAnimation.clip.name].time = 0f;
		pathAnimation.Sample();
		
		
		currPt = objectOnPath.transform.localPosition;
		float timeStepPerPathPoint = (samplingRate * pathAnimation[pathAnimation.clip.name].length);
		int numPathPlanes = (int)(Mathf.Ceil(pathAnimation[pathAnimation.clip.name].length / timeStepPerPathPoint)) + 1;
		
		this.generatedPath.numPathPoints = numPathPlanes;
		this.generatedPath.pathPoints = new MovementPathData[numPathPlanes];
		bool wasEnabled = pathAnimation[pathAnimation.clip.name].enabled;
		pathAnimation[pathAnimation.clip.name].enabled = true;
		for(uint i = 0; i < numPathPlanes; i++)
		{
			prevPt = currPt;
			
			pathAnimation.Sample();
			currPt = objectOnPath.transform.localPosition;
			
			pathDistance+=Vector3.Distance(currPt, prevPt);
			
			
			Vector3 newExtends = extends;	
			newExtends.x *= objectOnPath.transform.lossyScale.x;
			newExtends.y *= objectOnPath.transform.lossyScale.y;
			newExtends.z *= objectOnPath.transform.lossyScale.z;
			
			this.generatedPath.pathPoints[i].pathPlane.planeCenter = objectOnPath.transform.localPosition;
			this.generatedPath.pathPoints[i].pathPlane.localToWorldRotation = objectOnPath.transform.localRotation;
			this.generatedPath.pathPoints[i].pathPlane.worldToLocalRotation = Quaternion.Inverse(objectOnPath.transform.localRotation);
			this.generatedPath.pathPoints[i].pathPlane.radiusX = newExtends.x;
			this.generatedPath.pathPoints[i].pathPlane.radiusY = newExtends.y;
			// Running distance measured between these coarse samples, so it can be shorter than
			// the fine-sampled total from GetPathDistance.
			this.generatedPath.pathPoints[i].pathPlane.distanceOnPath = pathDistance;
			this.generatedPath.pathPoints[i].indexToLeftPathPlane = (int)i;
			
			pathAnimation[pathAnimation.clip.name].time+=timeStepPerPathPoint;
		}
		pathAnimation.Rewind();
		pathAnimation[pathAnimation.clip.name].enabled = wasEnabled;
	}
	
	/// <summary>
	/// Same rule as MovementPath.UpdatePathPercentages, applied to generatedPath; it relies on
	/// BuildPathPlanes having filled at least one plane.
	/// </summary>
	private void UpdatePathPercentages()
	{
		float totalPathDistance = this.generatedPath.pathPoints[(int)(this.generatedPath.numPathPoints - 1)].pathPlane.distanceOnPath;
		
		for(uint i = 0; i < this.generatedPath.numPathPoints; i++)
		{
			this.generatedPath.pathPoints[i].pathPlane.percentage = (this.generatedPath.pathPoints[(int)i].pathPlane.distanceOnPath / totalPathDistance);
		}
	}
	
	/// <summary>
	/// Draws numPathPoints - 1 segments between consecutive plane centers, using the stored local
	/// positions as line coordinates.
	/// </summary>
	void drawPath()
	{
		for (int i = 0; i < this.generatedPath.numPathPoints - 1; i += 1)
		{
			Debug.DrawLine(
				this.generatedPath.pathPoints[i].pathPlane.planeCenter, 
				this.generatedPath.pathPoints[i + 1].pathPlane.planeCenter, 
				
				drawColor);
		}
		
	}
	
	/// <summary>
	/// Uses the object's own Animation if it has one; otherwise the loop moves to each parent in
	/// turn and checks it for an Animation component.
	/// </summary>
	private Animation GetAnimationForObject()
	{
		Animation animation = gameObject.animation;
		
		for(Transform curTransform = transform;
				animation == null && curTransform != null;
				curTransform = curTransform.parent, animation = curTransform.GetComponent<Animation>())
		{}
		return animation;
	}
	
	// Update is called once per frame
	void Update () {
		// Debug.DrawLine lines last one frame, so the path is redrawn every update.
		drawPath();
	}
}
