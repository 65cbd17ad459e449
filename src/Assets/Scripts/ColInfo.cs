/*
 * Carries one hit: a force, a position, the object hit and a missile flag that is false unless the
 * four-argument constructor sets it.
 */
using System;

using UnityEngine;


public struct ColInfo
{
  public ColInfo(int f, Vector3 p, GameObject hitobj)
  {
    force = f;
    pos = p;
    hit = hitobj;
    missile = false;
  }
  
  public ColInfo(int f, Vector3 p, GameObject hitobj, bool mis)
  {
    force = f;
    pos = p;
    hit = hitobj;
    missile = mis;
  }

  public int force;
  public Vector3 pos;
  public GameObject hit;
  public Boolean missile;

}
