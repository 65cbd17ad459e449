/*
 * A lava ball lobbed at the hero. Init places it and computes a ballistic velocity, and Update
 * integrates gravity, pulls it toward a point ahead of the hero and draws a 16-sprite trail from a
 * ring buffer of past positions. The ball explodes and deactivates when it lands while falling,
 * when it touches a layer-11 collider, or when it is shot through ApplyDamage. It also deactivates
 * on KillBonus or when the hero's energy reaches 0.
 */
using UnityEngine;

public class LavaBallScript : MonoBehaviour {
	public int Force;

	private float Radius;
	private Vector3 Speed;
	private int Etat = 0;
	private int DebrisID;
	ChangeShaderCollider cs;
	/// <summary>
	/// Nonzero once the ball has touched something on layer 11 or been shot. The next Update then
	/// explodes and deactivates it.
	/// </summary>
	int CurrentDamage = 0;
	
	Vector3 RotAxis;
	int IndexQueue = 0;
	
	/// <summary>
	/// Ring buffer of the last 16 positions, indexed with &amp;15.
	/// </summary>
	Vector3[] TheQueue = new Vector3[16];
	float OriginalScale;
	float OriginalRadius;
	
	
	
	Vector3 ThePos;
	
	
	
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == 11)
		{
			Vector3 pos = gameObject.transform.position;
		
			Transform tr = other.transform ;
			while (tr.parent) tr = tr.parent ;	
			// Sends damage to the root of the touched object, with bit 128 added to Force and the
			// ball's position as the hit point.
			tr.gameObject.SendMessage("ApplyDamage", new ColInfo(Force|128,pos,other.gameObject), SendMessageOptions.DontRequireReceiver) ;
			CurrentDamage = 1;
		}
	}
	
	private void ApplyDamage(ColInfo data)
	{
		// Scores and counts the kill only once, because CurrentDamage blocks repeats.
		if (CurrentDamage==0)
		{
			GameController.Check_Shoot_Accuracy();
			
			CurrentDamage = 1;
			
			GameController.Add_Score(80);
			GameController.Heros_stat_nmi_destroyed++;
		}
	}

	SphereCollider scol;
	

	void Awake()
	{
		cs = new ChangeShaderCollider(gameObject, "lavaball",GetInstanceID(),ChangeShaderCollider.ShaderType.DIFFUSECOLORADD, false);
		scol = GetComponent<SphereCollider>();
		if (scol!=null) 
		{
			OriginalRadius = scol.radius;
		} else OriginalRadius = 1.0f;
	}
	
	public void Init(Vector3 pos, float scale)
	{
		cs.ResetGlobalVar();
		OriginalScale = scale;
		DebrisID = GameController.AsteroidDebris;
		transform.localScale = new Vector3(scale,scale,scale);
		
		if (scol!=null) 
		{
			Radius = OriginalRadius* scale;
		} else Radius = 1.0f;
		
		transform.position = pos;
		
		ThePos = pos;
		
		transform.rotation = Quaternion.identity;
		
		
		// The target is 200 ahead and 25 below the hero. The horizontal velocity is a quarter of
		// the offset, and the upward speed is half the distance clamped to 500 to 700, plus up to
		// 100. An offset of 1600 gives 400 per second forward and an upward speed between 700 and
		// 800.
		Vector3 TargetPos = GameController.TheHeros.transform.TransformPoint(0,-25,200);
		
		TargetPos-=pos;
		float D = TargetPos.magnitude;
		
		TargetPos*=0.25f;
		D*=0.5f;
		if (D<500) D = 500;
		if (D>700) D = 700;
		TargetPos.y = UnityEngine.Random.Range(D,D+100);

		
		Speed = TargetPos;
		
		CurrentDamage = 0;
		
		cs.ActiveNormalCollider();
		cs.SetVisible(true);
		RotAxis = UnityEngine.Random.onUnitSphere;
		
		// Fills the trail with the start position so no stale points from a previous use are
		// drawn.
		for (int n = 0; n<16;n++) TheQueue[n] = pos;
		IndexQueue = 0;
	
		GameController.Heros_stat_nmi_total++;
		// A shared counter gives successive balls alternating 0 and 1, so their terrain lookups
		// fall on different frames.
		Optim =  GameController.MultiOptimCpt++ &1;
		BaseY = GameController.TheTerrainScript.GetBaseY(ref ThePos);
		
	}
	
	private void ExploseMe(bool ground)
	{
		Vector3 EPos = ThePos;
		
		if (ground) GameController.myStructManager.insert_explosion2(EPos,0.6f*OriginalScale);
		
		GameController.PlayExtra3D(EPos, GameController.GCO.SOUND_explo,1.0f, 0.5f + UnityEngine.Random.value * 0.5f) ;
		
		GameController.TheCameraScript.SetCameraChoc3D(EPos,2,2);
		
		if (DebrisID>=0) cs.ExplodeWithDebrisGeneratorGROUND(transform, DebrisID, new Color(0.7f,0.7f,0.7f,1.0f));
		else cs.SetVisible(false);
	}

int Optim;
	float BaseY; 

	void Update () {
		
		bool NeedDestroy = false;
		
		float DeltaTime = GameController.DeltaTimeFloat;
		Matrix4x4 TheWTLMatrix = GameController.TheCamera.camera.transform.worldToLocalMatrix;
		Vector3 vd = TheWTLMatrix.MultiplyPoint(ThePos);
		
		if (CurrentDamage>0)
				{
					ExploseMe(false);
					NeedDestroy = true;
				} else
				{
					GameController.Heros_stat_dodge_bullet_in_progress = 1;
					
					transform.RotateAround(RotAxis,5.0f*DeltaTime);
					ThePos+=Speed*DeltaTime;
					
					Vector3 offp = GameController.TheHeros.transform.TransformPoint(0,0,200);
					
					// After moving, the ball is pulled 20% per second toward the point ahead of
					// the hero, and gravity removes 512 per second from the vertical speed.
					ThePos = Vector3.Lerp(ThePos,offp,0.2f*DeltaTime);
					
					Speed.y+=-512 *DeltaTime;
					
					IndexQueue++;
					IndexQueue&=15;
					TheQueue[IndexQueue] = ThePos;
					
					// Ground contact is checked only while descending, with the terrain height
					// refreshed every other frame.
					if (Speed.y<0.0f)
					{
						
						if (((GameController.VblCounter_Display &1)==(Optim)))
						{
							BaseY = GameController.TheTerrainScript.GetBaseY(ref ThePos);
						}
						
						if (ThePos.y<=BaseY) 
						{
							ThePos.y = BaseY;
							ExploseMe(true);
							NeedDestroy = true;
						}
					
					}
						
					transform.position = ThePos;
					
					
					GameController.SpriteEffect.SetRenderingParametersIndex(1);
					float size = OriginalScale*1.5f;
					Color colbase = new Color(1,1,1,1);
					
					// The trail is drawn from newest to oldest, each step 20% smaller and darker
					// and rotated 22.5 degrees.
					int nn = IndexQueue;
					float angle = IndexQueue*20;
					for (int n = 0; n <16; n++)
					{
						GameController.SpriteEffect.Insert3DSprite(TheQueue[nn], size,colbase,angle,3);
						nn-=1;nn&=15;
						size = Mathf.Lerp(size,0,0.2f);
						colbase = Color.Lerp(colbase,Color.black,0.2f);
						
						angle+=22.5f;
					}
						
				}
				
				
				// Global conditions that remove every live ball at once.
				if (GameController.KillBonus) NeedDestroy = true;
				if (GameController.Heros_Energy==0) NeedDestroy = true;
				
			if (NeedDestroy)
			{
				gameObject.SetActiveRecursively(false);
			}		
		
	}
}
