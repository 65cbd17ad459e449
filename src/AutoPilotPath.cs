/*
 * Moves a target transform along a level path each frame, steering toward a point slightly ahead
 * on the path. Assigning pathManager arms Update and snaps the target to the path start; before
 * that assignment, Update does nothing. Each step copies the current path data into the previous
 * slot, moves the target, has the path manager refresh the current data from the new position,
 * then orients and scales the target from that path plane.
 */
using UnityEngine;

public class AutoPilotPath : MonoBehaviour {
	
	/// <summary>
	/// Fraction of the whole path to look ahead; at percentage 0.5 the aim point is at 0.50125.
	/// </summary>
	const float PATH_PERCENTAGE_LOOK_AHEAD = 0.00125f;
	public Transform  		targetObject;
	public Vector3	  		objectAdditionalRotation			= Vector3.zero;
	public MovementPathData pathDataForPreviousPosition;
	public MovementPathData pathDataForCurrentPosition;
	
	public float speed;
	
	public Vector3 scale;
	
	private LevelPathManager 	pathMgr;
	public LevelPathManager 	pathManager{
		get{ return pathMgr;}
		set{
			pathMgr		= value; 
			initialized = true;
			
			ResetPositionToPathStart();
		}
	}
	
	private bool initialized;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(initialized)
		{
			UpdatePosition();
		}
	}

	public void ResetPositionToPathStart()
	{
		ResetPositionToPathPercentage(0.0f);

	}
	
	public void ResetPositionToPathPercentage(float percentage)
	{
		if(pathMgr.levelPath.pathPoints.Length == 0)
		{
			return;
		}

        pathMgr.CalculatePathPlaneAtPathPercentage(ref pathDataForCurrentPosition,percentage, 0);
		
		pathDataForPreviousPosition= pathDataForCurrentPosition;
						
		targetObject.position = pathDataForPreviousPosition.pathPlane.planeCenter;			
	}
	
	void UpdatePosition()
	{
		pathDataForPreviousPosition = pathDataForCurrentPosition;
		// Movement stops once the path data reports exactly 1.0, the end of the path.
		if(pathDataForCurrentPosition.pathPlane.percentage == 1.0f)
		{
			return;
		}
	
		if(pathMgr.levelPath.pathPoints.Length == 0)
		{
			return;
		}

        Vector3 velVect = Vector3.zero;
		GetAutoPilotVelocityVector(ref velVect);
		
		Vector3 newPos = targetObject.position;
		newPos+= velVect;

        pathMgr.UpdatePathData(ref pathDataForCurrentPosition, newPos);
				
		LevelPathManager.RotateObjectForwardOnPath(pathDataForCurrentPosition, ref targetObject,objectAdditionalRotation,false, 0.0f);
		targetObject.position = newPos;
	
		// change scale to fit ship geometry
		scale.x = pathDataForCurrentPosition.pathPlane.radiusX;
		scale.y = pathDataForCurrentPosition.pathPlane.radiusY;
		scale.z = 10.0f; 
		targetObject.localScale = scale;
	}
	
	public void GetAutoPilotVelocityVector(ref Vector3 velVect)
	{
		MovementPathData autoPilotPathData = new MovementPathData();

        float autoPilotPercent = pathDataForCurrentPosition.pathPlane.percentage+PATH_PERCENTAGE_LOOK_AHEAD;
		pathMgr.CalculatePathPlaneAtPathPercentage(ref autoPilotPathData,autoPilotPercent, pathDataForCurrentPosition.indexToLeftPathPlane);
		Vector3 lookVector = autoPilotPathData.pathPlane.planeCenter - targetObject.position;
		lookVector.Normalize();
		// The direction is normalized, so each frame moves exactly speed units, whatever the
		// distance to the aim point or the frame time.
		velVect = (lookVector *  speed);
	}
}
