/*
 * Loads a movement path of plane-carrying points from binary data and answers geometric queries
 * against it. Each point's plane has a center, a pair of rotations between world and plane-local
 * space, half-extents radiusX/radiusY, a percentage along the path and a cumulative
 * distanceOnPath. Most queries follow one pattern: subtract the plane center, rotate into local
 * space with worldToLocalRotation, test or clamp x and y against scaled radii, then rotate back
 * with localToWorldRotation and add the center again. Tracking keeps one MovementPathData per
 * object whose indexToLeftPathPlane seeds the next search, and UpdatePathData and the
 * CalculatePathPlaneAt methods walk from it to a bracketing pair of points and blend them with
 * InterpolatePlane. Instance methods read levelPath, filled once by a constructor; static helpers
 * use only the MovementPathData passed in.
 */
using UnityEngine;
using System.IO;


public class LevelPathManager 
{
    /// <summary>
    /// Each value is a separate bit so the collision methods can OR several sides together, for
    /// example Left | Up gives 0x05.
    /// </summary>
    public enum CollidingPlane{
	  None = 0x00,
	  Left = 0X01,
	  Right = 0X02,
	  Up = 0X04,
	  Down = 0X08
	}

    /// <summary>
    /// Filled once by the constructor; the instance queries index pathPoints up to numPathPoints -
    /// 1, so they need at least one point, and segment walks need two.
    /// </summary>
    public MovementPath levelPath;
    /// <summary>
    /// UpdatePathData treats a projection factor at or below this value on the current segment as
    /// near its start and tries the segment behind.
    /// </summary>
    private const float PATH_CHECK_NEXT_ITEM_EPSILON = 0.1f;

    /// <summary>
    /// With a null asset the constructor returns after Clear, so no data is read and levelPath
    /// stays as Clear left it; scaley is handed to MovementPath.Read unchanged.
    /// </summary>
    public LevelPathManager(TextAsset pathText, float scaley) {
        levelPath = new MovementPath();
        levelPath.Clear();

        if (pathText == null)
            return;

        // The asset bytes are wrapped in a memory stream; closing the BinaryReader below also
        // closes this stream.
        MemoryStream pathStream = new MemoryStream(pathText.bytes);
        BinaryReader pathReader = new BinaryReader(pathStream);

        levelPath.Read(pathReader, scaley);

        pathReader.Close();
    }

    /// <summary>
    /// Same as the asset constructor but reads from a raw byte array and does no null check on it.
    /// </summary>
    public LevelPathManager(byte[] path, float scaley) {
        levelPath = new MovementPath();
        levelPath.Clear();

        MemoryStream pathStream = new MemoryStream(path);
        BinaryReader pathReader = new BinaryReader(pathStream);

        levelPath.Read(pathReader, scaley);

        pathReader.Close();
    }

    /// <summary>
    /// Shared local up axis; rotating it by a plane's localToWorldRotation gives that plane's up
    /// direction in world space.
    /// </summary>
    static Vector3 cachedUpVector = Vector3.up;

    /// <summary>
    /// The last point's cumulative distanceOnPath is taken as the whole length, which assumes
    /// distances grow along the point list.
    /// </summary>
    public float GetTotalPathLength() {
      return levelPath.pathPoints[levelPath.numPathPoints - 1].pathPlane.distanceOnPath;
    }

    /// <summary>
    /// The stored percentage is a 0 to 1 fraction, so 0.423 becomes 42.3; values outside the range
    /// end up at 0 or 100.
    /// </summary>
    public float GetHumanReadablePercentage(MovementPathData plane)
    {
        float humanReadablePercentage = plane.pathPlane.percentage;
        humanReadablePercentage *= 100.0f;
        humanReadablePercentage = Mathf.Clamp (humanReadablePercentage, 0.0f, 100.0f);

        return humanReadablePercentage;
    }

    /// <summary>
    /// Scales the clamped value by 1.010101 and clamps again: 50 becomes about 50.505, and 99.5
    /// gives about 100.505, which is cut to 100.
    /// </summary>
    public float GetAdjustedHumanReadablePercentage(MovementPathData plane)
    {
        float humanReadablePercentage = GetHumanReadablePercentage (plane);

        humanReadablePercentage *= 1.010101f;
        humanReadablePercentage = Mathf.Clamp (humanReadablePercentage, 0.0f, 100.0f);

        return humanReadablePercentage;
    }

    /// <summary>
    /// Clamps x and y independently to a rectangle of half-width percPathX * radiusX and
    /// half-height percPathY * radiusY in plane space; z is left as it is. Example: radiusX 10,
    /// percPathX 0.8 and local x 9 gives x 8. Returns true if any axis moved, and only then writes
    /// pathPos and the rotation.
    /// </summary>
    static public bool ClampPositionToPathSquare(MovementPathData pathData, ref Vector3 pathPos, ref Quaternion outRotationToIntersection, float percPathX, float percPathY)
    {
      bool didClamp = false;
      Vector3 localSpace = pathPos - pathData.pathPlane.planeCenter;
      Vector3 localSpacePoint = pathData.pathPlane.worldToLocalRotation * localSpace;

      if (localSpacePoint.x < percPathX * -pathData.pathPlane.radiusX) {
        localSpacePoint.x = percPathX * -pathData.pathPlane.radiusX;
        didClamp = true;
      }
      if (localSpacePoint.x > percPathX * pathData.pathPlane.radiusX) {
        localSpacePoint.x = percPathX * pathData.pathPlane.radiusX;
        didClamp = true;
      }

	  if (localSpacePoint.y < percPathY * -pathData.pathPlane.radiusY) {
        localSpacePoint.y = percPathY * -pathData.pathPlane.radiusY;
        didClamp = true;
      }
      if (localSpacePoint.y > percPathY * pathData.pathPlane.radiusY) {
        localSpacePoint.y = percPathY * pathData.pathPlane.radiusY;
        didClamp = true;
      }

      if (didClamp) {
        // The plane's up in world space is used as the up vector for the rotation toward the
        // clamped point, which is passed still in plane-local coordinates.
        Vector3 newUpVector = pathData.pathPlane.localToWorldRotation * cachedUpVector;
        MathFcns.GetRotationTowardPoint(pathData.pathPlane.planeCenter, localSpacePoint, newUpVector, ref outRotationToIntersection);
        // Converts the clamped local point back to world space by rotating it and adding the
        // center again.
        localSpace = pathData.pathPlane.localToWorldRotation * localSpacePoint;
        pathPos = localSpace + pathData.pathPlane.planeCenter;
      }

      return didClamp;
    }

    /// <summary>
    /// Writes outRotationToIntersection on every call, unlike the square version, then clamps x and
    /// y each to plus or minus percPath * radiusX. Both axes share that limit, so the kept region
    /// is a square of that half-width, and z is untouched.
    /// </summary>
    static public bool ClampPositionToPathCircle(MovementPathData pathData, ref Vector3 pathPos, ref Quaternion outRotationToIntersection, float percPath)
    {
      bool didClamp = false;
      Vector3 localSpace = pathPos - pathData.pathPlane.planeCenter;
      Vector3 localSpacePoint = pathData.pathPlane.worldToLocalRotation * localSpace;

      // Adding the center back places the local offset around the plane center before the rotation
      // toward it is computed.
      Vector3 localSpacePath = localSpacePoint + pathData.pathPlane.planeCenter;
      Vector3 newUpVector = pathData.pathPlane.localToWorldRotation * cachedUpVector;
      MathFcns.GetRotationTowardPoint(pathData.pathPlane.planeCenter, localSpacePath, newUpVector, ref outRotationToIntersection);

      // Example: percPath 0.5 with radiusX 6 gives a limit of 3 on both axes.
      float circleRadius = percPath * pathData.pathPlane.radiusX;

		Vector3 worldSpaceCircleRadiusVector = Vector3.zero;
		worldSpaceCircleRadiusVector.x = circleRadius;
		worldSpaceCircleRadiusVector.y = circleRadius;

      // Taking the absolute value keeps the lower limit below the upper one even if percPath or
      // radiusX is negative.
      float absRadiusX = Mathf.Abs (worldSpaceCircleRadiusVector.x);
      float absRadiusY = Mathf.Abs (worldSpaceCircleRadiusVector.y);

      if (localSpacePoint.x < -absRadiusX)
      {
        localSpacePoint.x = -absRadiusX;
        didClamp = true;
      }

      if (localSpacePoint.x > absRadiusX)
      {
        localSpacePoint.x = absRadiusX;
        didClamp = true;
      }

      if (localSpacePoint.y < -absRadiusY)
      {
        localSpacePoint.y = -absRadiusY;

		 didClamp = true;
      }

      if (localSpacePoint.y > absRadiusY)
      {
        localSpacePoint.y = absRadiusY;

		 didClamp = true;
      }

      // Only the position depends on clamping; the rotation was already written above.
      if (didClamp)
      {
        localSpace = pathData.pathPlane.localToWorldRotation * localSpacePoint;

		 pathPos = localSpace + pathData.pathPlane.planeCenter;
      }

      return didClamp;
    }

    /// <summary>
    /// Writes only z and w: the local x and y divided by the radii, so the plane edges map to -1
    /// and 1. Example: local x 5 with radiusX 10 gives z 0.5. The x and y components of relXY are
    /// left as they were.
    /// </summary>
    public void MapWorld2Rel(MovementPathData pathData, Vector3 pathPos, ref Vector4 relXY)
    {
        Vector3 localSpace = pathPos - pathData.pathPlane.planeCenter;
        Vector3 localSpacePoint = pathData.pathPlane.worldToLocalRotation * localSpace;
        relXY.z = localSpacePoint.x / pathData.pathPlane.radiusX;
        relXY.w = localSpacePoint.y / pathData.pathPlane.radiusY;
    }

    /// <summary>
    /// Fills relXY.x and relXY.y with signed room left to the nearer edge of the full plane, fills
    /// z and w with normalized position, then clamps to the percPath-scaled box. Returns the sides
    /// hit as CollidingPlane bits cast to uint.
    /// </summary>
    public uint CollidePathInfo(MovementPathData pathData, ref Vector3 pathPos, ref Vector4 relXY, float percPath)
    {
      CollidingPlane pathCollide = CollidingPlane.None;

      Vector3 localSpace = pathPos - pathData.pathPlane.planeCenter;
      Vector3 localSpacePoint = pathData.pathPlane.worldToLocalRotation * localSpace;

      if (localSpacePoint.x < 0)
      {
        // On the negative side the room is stored as a negative number: radiusX 10 and local x -7
        // give -3, while x -12 gives +2, which is cut to 0.
        relXY.x = -(pathData.pathPlane.radiusX + localSpacePoint.x);
      if (relXY.x > 0)
        relXY.x = 0;
      }
      else
      {
        // On the positive side: local x 7 gives 3, and x 12 gives -2, which is cut to 0.
        relXY.x = pathData.pathPlane.radiusX - localSpacePoint.x;
      if (relXY.x < 0)
        relXY.x = 0;
      }

      if (localSpacePoint.y < 0)
      {
        relXY.y = -(pathData.pathPlane.radiusY + localSpacePoint.y);
      if (relXY.y > 0)
        relXY.y = 0;
      }
      else
      {
        relXY.y = pathData.pathPlane.radiusY - localSpacePoint.y;
      if (relXY.y < 0)
        relXY.y = 0;
      }

      // Computed before any clamping, so these values describe the unclamped position and can go
      // past plus or minus 1.
      relXY.z = localSpacePoint.x / pathData.pathPlane.radiusX;
      relXY.w = localSpacePoint.y / pathData.pathPlane.radiusY;

      // The room values above use the full radius while these checks use the scaled one. With
      // percPath 0.9 and radiusX 10, x 9.5 sets Right and moves to 9, yet relXY.x is 0.5.
      if (localSpacePoint.x < percPath * -pathData.pathPlane.radiusX)
      {
        pathCollide |= CollidingPlane.Left;
        localSpacePoint.x = percPath * -pathData.pathPlane.radiusX;
      }
      if (localSpacePoint.x > percPath * pathData.pathPlane.radiusX)
      {
        pathCollide |= CollidingPlane.Right;
        localSpacePoint.x = percPath * pathData.pathPlane.radiusX;
      }
      if (localSpacePoint.y < percPath * -pathData.pathPlane.radiusY)
      {
        pathCollide |= CollidingPlane.Down;
        localSpacePoint.y = percPath * -pathData.pathPlane.radiusY;
      }
      if (localSpacePoint.y > percPath * pathData.pathPlane.radiusY)
      {
        pathCollide |= CollidingPlane.Up;
        localSpacePoint.y = percPath * pathData.pathPlane.radiusY;
      }

      // pathPos is written only when at least one side was hit.
      if (pathCollide != CollidingPlane.None)
      {
        localSpace = pathData.pathPlane.localToWorldRotation * localSpacePoint;
        pathPos = localSpace + pathData.pathPlane.planeCenter;
      }

      // Example: hitting left and bottom together returns 0x09.
      return ((uint) pathCollide);
    }

    /// <summary>
    /// Same as CollidePathInfo except that y has no lower bound. Down is never set, and a position
    /// below the plane keeps its y.
    /// </summary>
    public uint CollidePathInfoGROUND(MovementPathData pathData, ref Vector3 pathPos, ref Vector4 relXY, float percPath)
    {
        CollidingPlane pathCollide = CollidingPlane.None;

        Vector3 localSpace = pathPos - pathData.pathPlane.planeCenter;
        Vector3 localSpacePoint = pathData.pathPlane.worldToLocalRotation * localSpace;

        if (localSpacePoint.x < 0)
        {
            relXY.x = -(pathData.pathPlane.radiusX + localSpacePoint.x);
            if (relXY.x > 0)
                relXY.x = 0;
        }
        else
        {
            relXY.x = pathData.pathPlane.radiusX - localSpacePoint.x;
            if (relXY.x < 0)
                relXY.x = 0;
        }

        if (localSpacePoint.y < 0)
        {
            relXY.y = -(pathData.pathPlane.radiusY + localSpacePoint.y);
            if (relXY.y > 0)
                relXY.y = 0;
        }
        else
        {
            relXY.y = pathData.pathPlane.radiusY - localSpacePoint.y;
            if (relXY.y < 0)
                relXY.y = 0;
        }

        relXY.z = localSpacePoint.x / pathData.pathPlane.radiusX;
        relXY.w = localSpacePoint.y / pathData.pathPlane.radiusY;

        if (localSpacePoint.x < percPath * -pathData.pathPlane.radiusX)
        {
            pathCollide |= CollidingPlane.Left;
            localSpacePoint.x = percPath * -pathData.pathPlane.radiusX;
        }
        if (localSpacePoint.x > percPath * pathData.pathPlane.radiusX)
        {
            pathCollide |= CollidingPlane.Right;
            localSpacePoint.x = percPath * pathData.pathPlane.radiusX;
        }

        // Only the upper y limit is checked here.
        if (localSpacePoint.y > percPath * pathData.pathPlane.radiusY)
        {
            pathCollide |= CollidingPlane.Up;
            localSpacePoint.y = percPath * pathData.pathPlane.radiusY;
        }

        if (pathCollide != CollidingPlane.None)
        {
            localSpace = pathData.pathPlane.localToWorldRotation * localSpacePoint;
            pathPos = localSpace + pathData.pathPlane.planeCenter;
        }

        return ((uint)pathCollide);
    }

    /// <summary>
    /// Clamps to the percPath-scaled box and reports the sides hit, like CollidePathInfo, but
    /// computes no relXY values.
    /// </summary>
    public uint CollidePathInfoSimple(MovementPathData pathData, ref Vector3 pathPos, float percPath)
    {
      CollidingPlane pathCollide = CollidingPlane.None;

      Vector3 localSpace = pathPos - pathData.pathPlane.planeCenter;
      Vector3 localSpacePoint = pathData.pathPlane.worldToLocalRotation * localSpace;

      if (localSpacePoint.x < percPath * -pathData.pathPlane.radiusX)
      {
        pathCollide |= CollidingPlane.Left;
        localSpacePoint.x = percPath * -pathData.pathPlane.radiusX;
      }
      if (localSpacePoint.x > percPath * pathData.pathPlane.radiusX)
      {
        pathCollide |= CollidingPlane.Right;
        localSpacePoint.x = percPath * pathData.pathPlane.radiusX;
      }
      if (localSpacePoint.y < percPath * -pathData.pathPlane.radiusY)
      {
        pathCollide |= CollidingPlane.Down;
        localSpacePoint.y = percPath * -pathData.pathPlane.radiusY;
      }
      if (localSpacePoint.y > percPath * pathData.pathPlane.radiusY)
      {
        pathCollide |= CollidingPlane.Up;
        localSpacePoint.y = percPath * pathData.pathPlane.radiusY;
      }

      if (pathCollide != CollidingPlane.None)
      {
        localSpace = pathData.pathPlane.localToWorldRotation * localSpacePoint;
        pathPos = localSpace + pathData.pathPlane.planeCenter;
      }

      return ((uint) pathCollide);
    }

    /// <summary>
    /// Simple variant without the lower y bound: only Left, Right and Up can be returned, and y
    /// below the box is kept.
    /// </summary>
    public uint CollidePathInfoSimpleGROUND(MovementPathData pathData, ref Vector3 pathPos, float percPath)
    {
        CollidingPlane pathCollide = CollidingPlane.None;

        Vector3 localSpace = pathPos - pathData.pathPlane.planeCenter;
        Vector3 localSpacePoint = pathData.pathPlane.worldToLocalRotation * localSpace;

        if (localSpacePoint.x < percPath * -pathData.pathPlane.radiusX)
        {
            pathCollide |= CollidingPlane.Left;
            localSpacePoint.x = percPath * -pathData.pathPlane.radiusX;
        }
        if (localSpacePoint.x > percPath * pathData.pathPlane.radiusX)
        {
            pathCollide |= CollidingPlane.Right;
            localSpacePoint.x = percPath * pathData.pathPlane.radiusX;
        }

        if (localSpacePoint.y > percPath * pathData.pathPlane.radiusY)
        {
            pathCollide |= CollidingPlane.Up;
            localSpacePoint.y = percPath * pathData.pathPlane.radiusY;
        }

        if (pathCollide != CollidingPlane.None)
        {
            localSpace = pathData.pathPlane.localToWorldRotation * localSpacePoint;
            pathPos = localSpace + pathData.pathPlane.planeCenter;
        }

        return ((uint)pathCollide);
    }

    /// <summary>
    /// Read-only test: true if the point lies outside the percPath-scaled box on any axis. It
    /// neither reports which side nor moves the point.
    /// </summary>
    static public bool CollidesWithPathEdgeSquare(MovementPathData pathData, Vector3 pathPos, float percPath)
    {
      bool collided = false;
      Vector3 localSpace = pathPos - pathData.pathPlane.planeCenter;
      Vector3 localSpacePoint = pathData.pathPlane.worldToLocalRotation * localSpace;

      if (localSpacePoint.x < percPath * -pathData.pathPlane.radiusX)
      {
        collided = true;
      }
      if (localSpacePoint.x > percPath * pathData.pathPlane.radiusX)
      {
        collided = true;
      }
      if (localSpacePoint.y < percPath * -pathData.pathPlane.radiusY)
      {
        collided = true;
      }
      if (localSpacePoint.y > percPath * pathData.pathPlane.radiusY)
      {
        collided = true;
      }

      return collided;
    }


    /// <summary>
    /// Returns (distance + radiusFromPos squared) / (percPath * radiusX) squared, where distance is
    /// what MathFcns.CalculateDistanceNoSqrt gives between the center and the rotated point.
    /// Example: a distance value of 9, radiusFromPos 1 and a circle radius of 5 give 10 / 25 = 0.4.
    /// </summary>
    static public float GetPercentageFromPathCenterCircle(MovementPathData pathData, Vector3 pathPos, float radiusFromPos, float percPath)
    {
      float calcPercPath = 0.0f;
      Vector3 localSpace = pathPos - pathData.pathPlane.planeCenter;
      Vector3 localSpacePoint = pathData.pathPlane.worldToLocalRotation * localSpace;
      // Re-adding the center means the two points passed to the distance call differ by exactly
      // the plane-local offset.
      localSpacePoint += pathData.pathPlane.planeCenter;

      float distance = MathFcns.CalculateDistanceNoSqrt(pathData.pathPlane.planeCenter, localSpacePoint);

      float circleRadius = percPath * pathData.pathPlane.radiusX;
      calcPercPath = (distance + (radiusFromPos * radiusFromPos)) / (circleRadius*circleRadius);

    return calcPercPath;
    }

    /// <summary>
    /// Per-axis signed ratios: (local offset + radiusFromPos) / (percPath * radius). Example: local
    /// x 4, radiusFromPosX 1, percPathX 1 and radiusX 10 give outPercX 0.5; on the negative side
    /// the result comes out negative.
    /// </summary>
    static public void GetPercentageFromPathCenterSquare(MovementPathData pathData, Vector3 pathPos, float radiusFromPosX, float radiusFromPosY, float percPathX, float percPathY, out float outPercX, out float outPercY)
    {
      Vector3 localSpace = pathPos - pathData.pathPlane.planeCenter;
      Vector3 localSpacePoint = pathData.pathPlane.worldToLocalRotation * localSpace;
      localSpacePoint += pathData.pathPlane.planeCenter;

      // Subtracting the center undoes the addition above, leaving the plane-local x and y.
      float distanceX = localSpacePoint.x - pathData.pathPlane.planeCenter.x;
      float distanceY = localSpacePoint.y - pathData.pathPlane.planeCenter.y;

      float squareRadiusX = percPathX * pathData.pathPlane.radiusX;
      float squareRadiusY = percPathY * pathData.pathPlane.radiusY;

      outPercX = (distanceX + radiusFromPosX) / (squareRadiusX);
      outPercY = (distanceY + radiusFromPosY) / (squareRadiusY);
    }

    /// <summary>
    /// Single-value overload with the same formula as the circle version, based on radiusX only.
    /// </summary>
    static public float GetPercentageFromPathCenterSquare(MovementPathData pathData, Vector3 pathPos, float radiusFromPos, float percPath)
    {
      float calcPercPath = 0.0f;
      Vector3 localSpace = pathPos - pathData.pathPlane.planeCenter;
      Vector3 localSpacePoint = pathData.pathPlane.worldToLocalRotation * localSpace;
      localSpacePoint += pathData.pathPlane.planeCenter;

      float distance = MathFcns.CalculateDistanceNoSqrt(pathData.pathPlane.planeCenter, localSpacePoint);

      float circleRadius = percPath * pathData.pathPlane.radiusX;
      calcPercPath = (distance + (radiusFromPos * radiusFromPos)) / (circleRadius*circleRadius);

      return calcPercPath;
    }

    /// <summary>
    /// Applies only the rotation with no center subtraction, so the input is treated as a direction
    /// or as an offset already relative to the plane center.
    /// </summary>
    static public void ConvertPointToPlaneSpace(MovementPathData pathData, Vector3 universePos, out Vector3 planeSpacePos)
    {
      planeSpacePos = pathData.pathPlane.worldToLocalRotation * universePos;
    }

    /// <summary>
    /// The center cancels out in the subtraction, so the result is the plane-space rotation of pos1
    /// - pos2.
    /// </summary>
    static public void SubtractPointsInPlaneSpace(MovementPathData pathData, Vector3 pos1, Vector3 pos2, out Vector3 planeSpacePos)
    {
      Vector3 pointInPlane = pos1 - pathData.pathPlane.planeCenter;
      Vector3 pointInPlaneSpace1 = pathData.pathPlane.worldToLocalRotation * pointInPlane;

      pointInPlane = pos2 - pathData.pathPlane.planeCenter;
      Vector3 pointInPlaneSpace2 = pathData.pathPlane.worldToLocalRotation * pointInPlane;

      planeSpacePos = pointInPlaneSpace1 - pointInPlaneSpace2;
    }

    /// <summary>
    /// Sets localRotation to the plane's rotation. With interpolateCurrent, the result is Lerp from
    /// the plane rotation toward the current rotation, so interpolatePercentage 0 snaps to the
    /// plane and 1 keeps the current rotation. Any nonzero additionalRotation is then applied as
    /// Euler angles in the object's own space.
    /// </summary>
    static public void RotateObjectForwardOnPath(MovementPathData pathData, ref Transform gameObjTrans, Vector3 additionalRotation, bool interpolateCurrent, float interpolatePercentage)
    {
      Quaternion currentRot = pathData.pathPlane.localToWorldRotation;

      if (interpolateCurrent) {
        gameObjTrans.localRotation = Quaternion.Lerp(currentRot, gameObjTrans.localRotation, interpolatePercentage);
      } else {
        gameObjTrans.localRotation = currentRot;
      }

      if (additionalRotation.x != 0 || additionalRotation.y != 0 || additionalRotation.z != 0) {
        gameObjTrans.Rotate(additionalRotation, Space.Self);
      }
    }

    /// <summary>
    /// Subtracts the center, then lets the relative mapper rotate and add it back, so the result is
    /// center + rotation * (pos - center).
    /// </summary>
    static public void MapAbsolutePathPositionToUniversePosition(MovementPathData pathData, Vector3 currentPathPos, ref Vector3 universePos)
    {
      Vector3 localPathPos = currentPathPos - pathData.pathPlane.planeCenter;
      MapPathPositionRelativePlaneToUniversePosition (pathData, localPathPos, ref universePos);
    }

    /// <summary>
    /// Treats currentPathPos as an offset in plane-local space: rotates it into world space and
    /// then adds the plane center.
    /// </summary>
    static public void MapPathPositionRelativePlaneToUniversePosition(MovementPathData pathData, Vector3 currentPathPos, ref Vector3 universePos)
    {
      universePos = pathData.pathPlane.localToWorldRotation * currentPathPos;
      universePos = universePos + pathData.pathPlane.planeCenter;
    }

    /// <summary>
    /// Rotation only, for direction vectors such as velocities or offsets.
    /// </summary>
    static public void AlignVectorForwardOnPath(MovementPathData pathData, Vector3 pathVector, out Vector3 universeVector)
    {
      universeVector = pathData.pathPlane.localToWorldRotation * pathVector;
    }

    /// <summary>
    /// Delegates to MathFcns.GetClosetPointOnALine between the two plane centers; the factor it
    /// returns is what InterpolatePlane takes as its percentage.
    /// </summary>
    static public float GetPercentageBetweenPathPoints(MovementPathData pathPointBehind, MovementPathData pathPointInFront, Vector3 position)
    {
      return MathFcns.GetClosetPointOnALine (pathPointBehind.pathPlane.planeCenter, pathPointInFront.pathPlane.planeCenter, position);
    }

    /// <summary>
    /// Blends each listed plane field by the same factor, and Unity's Lerp functions clamp it to 0
    /// through 1. It sets indexToLeftPathPlane to behindIndex, which later searches start from, and
    /// any other fields of the output keep their earlier values.
    /// </summary>
    static public void InterpolatePlane(MovementPathData pathPointBehind, MovementPathData pathPointInFront, int behindIndex, int frontIndex, float percentage, ref MovementPathData interpolatedPathPoint)
    {
      interpolatedPathPoint.indexToLeftPathPlane = behindIndex;
      interpolatedPathPoint.pathPlane.planeCenter = Vector3.Lerp (pathPointBehind.pathPlane.planeCenter, pathPointInFront.pathPlane.planeCenter, percentage);
      interpolatedPathPoint.pathPlane.localToWorldRotation = Quaternion.Lerp (pathPointBehind.pathPlane.localToWorldRotation, pathPointInFront.pathPlane.localToWorldRotation, percentage);
      interpolatedPathPoint.pathPlane.worldToLocalRotation = Quaternion.Lerp (pathPointBehind.pathPlane.worldToLocalRotation, pathPointInFront.pathPlane.worldToLocalRotation, percentage);
      interpolatedPathPoint.pathPlane.radiusX = Mathf.Lerp (pathPointBehind.pathPlane.radiusX, pathPointInFront.pathPlane.radiusX, percentage);
      interpolatedPathPoint.pathPlane.radiusY = Mathf.Lerp (pathPointBehind.pathPlane.radiusY, pathPointInFront.pathPlane.radiusY, percentage);
      interpolatedPathPoint.pathPlane.percentage = Mathf.Lerp (pathPointBehind.pathPlane.percentage, pathPointInFront.pathPlane.percentage, percentage);
      interpolatedPathPoint.pathPlane.distanceOnPath = Mathf.Lerp (pathPointBehind.pathPlane.distanceOnPath, pathPointInFront.pathPlane.distanceOnPath, percentage);
    }

    /// <summary>
    /// Overload that derives the blend factor by projecting position onto the line between the two
    /// centers.
    /// </summary>
    static public void InterpolatePlane(MovementPathData pathPointBehind, MovementPathData pathPointInFront, int behindIndex, int frontIndex, Vector3 position, ref MovementPathData interpolatedPathPoint)
    {
      float percentage = MathFcns.GetClosetPointOnALine (pathPointBehind.pathPlane.planeCenter, pathPointInFront.pathPlane.planeCenter, position);

      InterpolatePlane (pathPointBehind, pathPointInFront, behindIndex, frontIndex, percentage, ref interpolatedPathPoint);
    }

    /// <summary>
    /// Values at or below 0 or at or above 1 copy the first or last point whole. Otherwise it walks
    /// linearly from startingIndex toward the target until two points bracket it, then blends them.
    /// This assumes percentages never decrease along the list.
    /// </summary>
    public void CalculatePathPlaneAtPathPercentage(ref MovementPathData pathPlane, float percentage, int startingIndex)
    {
      if (percentage >= 1.0f)
      {
        pathPlane = levelPath.pathPoints[levelPath.numPathPoints - 1];
        pathPlane.indexToLeftPathPlane = (levelPath.numPathPoints - 1);
        return;
      }
      if (percentage <= 0.0f)
      {
        pathPlane = levelPath.pathPoints[0];
        pathPlane.indexToLeftPathPlane = 0;
        return;
      }

      int currentIndex = startingIndex;
      // Both trackers start at the seed point; the seed lying above the target is what selects the
      // backward walk.
      float prevBehindPercentage = levelPath.pathPoints[currentIndex].pathPlane.percentage;
      float currentPercentage = levelPath.pathPoints[currentIndex].pathPlane.percentage;
      if (prevBehindPercentage > percentage)
      {
        // search BACKWARDS!
        while (currentPercentage >= percentage)
        {
          prevBehindPercentage = currentPercentage;
          --currentIndex;
          currentPercentage = levelPath.pathPoints[currentIndex].pathPlane.percentage;
        }

        float t_calcEnter = 0.0f;
        // Two points with equal percentages would divide by zero, so t stays 0 and the lower point
        // is used.
        if (prevBehindPercentage - currentPercentage > 0.0f)
        {
          t_calcEnter = (percentage - currentPercentage) / (prevBehindPercentage - currentPercentage);
        }

        InterpolatePlane (levelPath.pathPoints[currentIndex], levelPath.pathPoints[currentIndex + 1], currentIndex, currentIndex + 1, t_calcEnter, ref pathPlane);
      }
      else
      {
        // Because the test is <=, a target equal to a point's value walks past it. With start 1
        // and target 0.5 it stops at index 3 and blends points 2 and 3 with t 0.
        while (currentPercentage <= percentage)
        {
          prevBehindPercentage = currentPercentage;
          ++currentIndex;
          currentPercentage = levelPath.pathPoints[currentIndex].pathPlane.percentage;
        }

        float t_calcEnter = 0.0f;
        if (currentPercentage - prevBehindPercentage > 0.0f)
        {
          t_calcEnter = (percentage - prevBehindPercentage) / (currentPercentage - prevBehindPercentage);
        }

        InterpolatePlane (levelPath.pathPoints[currentIndex - 1], levelPath.pathPoints[currentIndex], currentIndex - 1, currentIndex, t_calcEnter, ref pathPlane);
      }
    }

    /// <summary>
    /// Same search as the percentage version, run on cumulative distanceOnPath; values at or past
    /// GetTotalPathLength return the last point.
    /// </summary>
    public void CalculatePathPlaneAtDistance(ref MovementPathData pathPlane, float distance, int startingIndex)
    {
      if (distance >= GetTotalPathLength())
      {
        pathPlane = levelPath.pathPoints[levelPath.numPathPoints - 1];
        pathPlane.indexToLeftPathPlane = (levelPath.numPathPoints - 1);
        return;
      }
      if (distance <= 0.0f)
      {
        pathPlane = levelPath.pathPoints[0];
        pathPlane.indexToLeftPathPlane = 0;
        return;
      }

      int currentIndex = startingIndex;
      float prevBehindDistance = levelPath.pathPoints[currentIndex].pathPlane.distanceOnPath;
      float currentDistance = levelPath.pathPoints[currentIndex].pathPlane.distanceOnPath;

      // A seed point farther along than the target means the target lies behind it, so the walk
      // goes backward.
      if (prevBehindDistance > distance)
      {
        // search BACKWARDS!
        while (currentDistance >= distance)
        {
          prevBehindDistance = currentDistance;
          --currentIndex;
          currentDistance = levelPath.pathPoints[currentIndex].pathPlane.distanceOnPath;
        }

        float t_calcEnter = 0.0f;
        // Equal distances on neighbouring points would divide by zero, so t stays 0.
        if (prevBehindDistance - currentDistance > 0.0f)
        {
          t_calcEnter = (distance - currentDistance) / (prevBehindDistance - currentDistance);
        }

        InterpolatePlane (levelPath.pathPoints[currentIndex], levelPath.pathPoints[currentIndex + 1], currentIndex, currentIndex + 1, t_calcEnter, ref pathPlane);
      }
      else
      {
        // Walks forward until a point's distance exceeds the target; prevBehindDistance is then
        // the last point at or before it.
        while (currentDistance <= distance)
        {
          prevBehindDistance = currentDistance;
          ++currentIndex;
          currentDistance = levelPath.pathPoints[currentIndex].pathPlane.distanceOnPath;
        }

        float t_calcEnter = 0.0f;
        if (currentDistance - prevBehindDistance > 0.0f)
        {
          t_calcEnter = (distance - prevBehindDistance) / (currentDistance - prevBehindDistance);
        }

        InterpolatePlane (levelPath.pathPoints[currentIndex - 1], levelPath.pathPoints[currentIndex], currentIndex - 1, currentIndex, t_calcEnter, ref pathPlane);
      }
    }

    /// <summary>
    /// Rotates local +Z into world space, giving the plane's facing direction along the path.
    /// </summary>
    static public void GetMovementPathNormal(MovementPathData pathData, ref Vector3 outNormal)
    {
      outNormal.x = 0.0f;
      outNormal.y = 0.0f;
      outNormal.z = 1.0f;
      outNormal = pathData.pathPlane.localToWorldRotation * outNormal;
    }

    /// <summary>
    /// Projects point onto the segment starting at the stored index. If the projection factor is at
    /// most 0.1 or at least 0.9, it steps to the neighbouring segment and keeps going while each
    /// new projected point is farther from the point than the previous one. Finally it blends that
    /// segment's two planes into pathData, which also updates the index used next time.
    /// </summary>
    public void UpdatePathData(ref MovementPathData pathData, Vector3 point)
    {
      int startingIndex = pathData.indexToLeftPathPlane;
      // Keeps startingIndex at most numPathPoints - 2 so that startingIndex + 1 is a valid point.
      if (pathData.indexToLeftPathPlane >= levelPath.numPathPoints - 1)
      {
        startingIndex = levelPath.numPathPoints - 2;
      }

      bool foundCalc = false;
      Vector3 currentPathPos;
      currentPathPos.x = 0;
      currentPathPos.y = 0;
      currentPathPos.z = 0;

      // On the first pass prevPathPos is the zeroed currentPathPos, so the first neighbour
      // comparison is measured against the origin.
      Vector3 prevPathPos = new Vector3(0,0,0);
      int prevIndex = startingIndex;
      // Seeds with the stored path-wide percentage, which is what prevPercentage holds during the
      // first pass.
      float currentPercentage = pathData.pathPlane.percentage;
      float prevPercentage = 0.0f;
      float distancePrevUniversePoint = 0.0f;
      float distanceCurrentUniversePoint = 0.0f;
      while (foundCalc == false)
      {
        prevPathPos = currentPathPos;
        prevPercentage = currentPercentage;
        // This overload also writes the projected point on the segment into currentPathPos for the
        // distance comparisons below.
        currentPercentage = MathFcns.GetClosetPointOnALine (levelPath.pathPoints[startingIndex].pathPlane.planeCenter, levelPath.pathPoints[startingIndex + 1].pathPlane.planeCenter, point, ref currentPathPos);
        if (currentPercentage <= PATH_CHECK_NEXT_ITEM_EPSILON)
        {
          // No segment before the first, so the search stops there; a factor below 0 is clamped
          // when InterpolatePlane blends.
          if (startingIndex - 1 < 0)
          {
            startingIndex = 0;
            foundCalc = true;
          }
          else
          {
            distancePrevUniversePoint = MathFcns.CalculateDistanceNoSqrt (point, prevPathPos);
            distanceCurrentUniversePoint = MathFcns.CalculateDistanceNoSqrt (point, currentPathPos);

            // If the previous segment's projected point is at least as close, it reverts to that
            // segment and its factor and stops; otherwise prevIndex records this segment and the
            // search moves back one.
            if ( distancePrevUniversePoint <= distanceCurrentUniversePoint)
            {
              startingIndex = prevIndex;
              currentPercentage = prevPercentage;
              foundCalc = true;
            }
            else
            {
              prevIndex = startingIndex;
              --startingIndex;
            }
          }
        }
        else if (currentPercentage >= 0.90f)
        {
          // The last segment starts at numPathPoints - 2, so the forward walk stops there.
          if (startingIndex + 1 >= levelPath.numPathPoints - 1)
          {
            startingIndex = levelPath.numPathPoints - 2;
            foundCalc = true;
          }
          else
          {
            distancePrevUniversePoint = MathFcns.CalculateDistanceNoSqrt(point, prevPathPos);
            distanceCurrentUniversePoint = MathFcns.CalculateDistanceNoSqrt(point, currentPathPos);

            if (distancePrevUniversePoint <= distanceCurrentUniversePoint)
            {
              startingIndex = prevIndex;
              currentPercentage = prevPercentage;
              foundCalc = true; // Stop!
            }
            else
            {
              prevIndex = startingIndex;
              ++startingIndex;
            }
          }
        }
        else
        {
          // A factor strictly between 0.1 and 0.9 keeps the current segment.
          foundCalc = true;
        }
      }

      // Guards the end index so that the blend never reads past the last point.
      int nextIndex = startingIndex + 1;
      if (nextIndex >= levelPath.numPathPoints)
        nextIndex = levelPath.numPathPoints - 1;

      InterpolatePlane (levelPath.pathPoints[startingIndex], levelPath.pathPoints[nextIndex], startingIndex, nextIndex, currentPercentage, ref pathData);
    }

    /// <summary>
    /// The three speeds are components in plane-local space. Example: (0, 0, 5) gives a velocity of
    /// length 5 along the plane's local +Z direction.
    /// </summary>
    static public void GetVelocityVectorFromPath(MovementPathData pathData, float speedX, float speedY, float speedZ, ref Vector3 outVel)
    {
      outVel.x = 0.0f;
      outVel.y = 0.0f;
      outVel.z = 0.0f;
      Vector3 calcVel;
      calcVel.x = speedX;
      calcVel.y = speedY;
      calcVel.z = speedZ;
      outVel = pathData.pathPlane.localToWorldRotation * calcVel;
    }

    /// <summary>
    /// Draws lines between consecutive plane centers with Debug.DrawLine, which uses its default
    /// duration, so a call is needed every frame to keep the path visible.
    /// </summary>
    public void drawPath(Color color)
    {
      for (uint index = 0; index < levelPath.numPathPoints - 1; ++index)
      {
        UnityEngine.Debug.DrawLine (levelPath.pathPoints[index].pathPlane.planeCenter, levelPath.pathPoints[index + 1].pathPlane.planeCenter, color);
      }
    }
}
