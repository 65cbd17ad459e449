using UnityEngine;

/// <summary>
/// Encapsulates data associated with a movement path, namely
/// the plane representing a corner that the path can go
/// around, and the index of the first plane that lies
/// to the left of the path.
/// </summary>
public struct MovementPathData
{
	/// <summary>
	/// Gets or sets the path plane.
	/// </summary>
	/// <value>The path plane.</value>
	public MovementPathPlane pathPlane;

	/// <summary>
	/// Gets or sets the index to left path plane.
	/// </summary>
	/// <value>The index to left path plane.</value>
	public int indexToLeftPathPlane;
}

/// <summary>
/// Encapsulates data associated with a single movement path plane.
/// </summary>
public struct MovementPathPlane
{
	/// <summary>
	/// The center of the path plane.
	/// </summary>
	public Vector3 planeCenter;

	/// <summary>
	/// The local to world rotation of the object on top of the path plane.
	/// </summary>
	public Quaternion localToWorldRotation;
			
	/// <summary>
	/// The world to local rotation of the object on top of the path plane.
	/// </summary>
	public Quaternion worldToLocalRotation;

	/// <summary>
	/// The radius in X.
	/// </summary>
	public float radiusX;

	/// <summary>
	/// The radius in Y on the path.
	/// </summary>
	public float radiusY;

	/// <summary>
	/// The percentage along the angle of the path plane where
	/// the path lies.
	/// </summary>
	public float percentage;

	/// <summary>
	/// The distance along the path from the start in local units.
	/// </summary>
	public float distanceOnPath;
}
