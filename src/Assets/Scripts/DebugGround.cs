using UnityEngine;

public class DebugGround : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// In the editor, snaps the object onto the terrain and draws a 50-unit ray along LastNormal,
	/// read after GetBaseYN.
	/// </summary>
	void OnDrawGizmos() {
		Vector3 Pos = transform.position;
		float y = GameController.TheTerrainScript.GetBaseYN(ref Pos);
		Vector3 n = GameController.TheTerrainScript.LastNormal;
		Pos.y = y;
		transform.position = Pos;
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(Pos, 10.0f);
		Gizmos.DrawRay(Pos, n * 50.0f);
	}
	
}
