/*
 * Turns this object's collider on only while it lies within ActivationDistance along the camera's
 * depth axis, checking every other frame. While it is on, each trigger contact sends
 * FrontOBJCollisionProcess, with the collider's bounds-centre height, to the other object's root.
 */
using UnityEngine;

public class CollisionOnlyScript : MonoBehaviour
{

	private float YCOL;
	private Collider COL;
	private bool Active;
	private int Optim;
	public float ActivationDistance = 4000;
	
	void OnTriggerStay(Collider other) {
		Transform root = other.transform;
		while (root.parent) {
			root = root.parent;
		}
		root.gameObject.SendMessage("FrontOBJCollisionProcess", YCOL, SendMessageOptions.DontRequireReceiver);
	}
	
	void Awake() {
		COL = gameObject.collider;
		
		if (COL != null) YCOL = COL.bounds.center.y;
		COL.enabled = Active = false;
		
		Optim = GameController.MultiOptimCpt++;
		// Optim alternates 0 and 1 across instances, so each frame only half of them do the
		// distance check.
		Optim &= 1;
	}
	
	void Update() {
		// On evite des recalcules
		
		if ((GameController.VblCounter_Display & 1) == Optim) return;
		
		float d;
		Vector3 Pos = GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(transform.position);
		
		d = Mathf.Abs(Pos.z);
		if (d > ActivationDistance) {
			if (Active) {
				Active = false;
				COL.enabled = false;
			}
		} else {
			if (!Active) {
				Active = true;
				COL.enabled = true;
			}
		}
	}
}
