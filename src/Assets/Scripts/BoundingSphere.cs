/// <summary>
/// Sphere test helper with a public center and a radius whose setter also caches the squared
/// radius. Contains compares MathFcns.CalculateDistanceNoSqrt against that cached value, and both
/// Intersects overloads compare it against the square of the summed radii.
/// </summary>
public struct BoundingSphere {
  public UnityEngine.Vector3 center;
  private float sphereRadius;
  private float sphereSquareRadius;
  /// <summary>
  /// Set radius only through this property, so the cached square stays in step.
  /// </summary>
  public float radius { get{return sphereRadius;} set{sphereRadius = value; sphereSquareRadius = sphereRadius * sphereRadius;} }
  public float radiusSquared { get{return sphereSquareRadius;} }
  public bool Contains ( UnityEngine.Vector3 point ) {
    float distance = MathFcns.CalculateDistanceNoSqrt(center,point);
    // Strict less-than means a point lying exactly at the radius is not contained.
    if (distance < sphereSquareRadius)
      return true;
    return false;
  }
  public bool Intersects ( BoundingSphere sphere ) {
    // Sums the radii and then squares the sum, so radii 2 and 3 give 25. Spheres that only touch
    // do not count.
    float distanceToCheckAgainst = (sphereRadius + sphere.radius) * (sphereRadius + sphere.radius);
    float distance = MathFcns.CalculateDistanceNoSqrt(center,sphere.center);
    if (distance < distanceToCheckAgainst)
      return true;
    return false;
  }
  public bool Intersects ( UnityEngine.Vector3 point, float radius ) {
    float distanceToCheckAgainst = (sphereRadius + radius) * (sphereRadius + radius);
    float distance = MathFcns.CalculateDistanceNoSqrt(center,point);
    if (distance < distanceToCheckAgainst)
      return true;
    return false;
  }
}
