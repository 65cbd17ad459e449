/*
 * Moves a hero bullet forward, checks it against the terrain, damages what it touches and ends it
 * with an explosion. Both Init methods set position, speed, lifetime and a particle trail, and
 * they share one light scheme. Each bullet takes the next value of a global light counter, and its
 * light stays on only while no later bullet has taken one, so only the newest bullet lights the
 * scene. Update moves the bullet, spends its lifetime, and on impact or timeout kills the trail
 * and deactivates the object.
 */
using UnityEngine;

public class HeroBulletScript : MonoBehaviour
{
	float Live;
	int LightID;
	Vector3 PreviousPosition;
	bool ModeGround;
	bool Impacted;
	Light light;
	int ParticuleID;
	float OriginalRange;
	/// <summary>
	/// Collider radius read in Awake, or 1 when there is no sphere collider, so repeated Inits can
	/// scale from the same base value.
	/// </summary>
	float Radius;
	SphereCollider Col;
	public int Force=5;
	public float Speed=2048;
 	public Color[] TheColor = new Color[4];
 
	void Awake()
	{
		light = gameObject.GetComponentInChildren<Light>();
		OriginalRange = light.range;
		Col = GetComponentInChildren<SphereCollider>();
		if (Col==null){Col = GetComponent<SphereCollider>();}
		if (Col!=null){Radius = Col.radius;} else {Radius=1;}
	}
 
	public void InitBigBullet(Vector3 pos,Quaternion rot,int force,float speed,int sound,float liv)
	{
		transform.position=pos;
		transform.rotation=rot;
		Force=force;
		Speed=speed;
		Live = liv;
		PreviousPosition = transform.position;		
 
		LightID = GameController.OptimLightCpt++;
		// True only if another bullet has already taken a later counter value, so a new bullet
		// normally starts with its light on.
		if (GameController.OptimLightCpt>(LightID+1))
		{light.enabled = false;}
		else 
		{
			light.enabled = true;
			light.color=new Color(0.5f,1,1);						
			light.light.range = 500;		
		}
 
		if (GameController.TheTerrainScript!=null){ModeGround=true;} else {ModeGround=false;}
		Impacted=false;		
		int type = 5 ;
		ParticuleID = GameController.myStructManager.insert_particule(transform,new Vector3(0,0,600),new Vector3(0,0,-600),
		type,1.5f,0.5f,new Color(0.5f,1,0.5f),Color.black,0,720,8,2);
		// The big bullet uses a collider four times the base radius, and the normal Init sets it
		// back.
		Col.radius=Radius*4;
 
	}
 
	public void Init(Vector3 pos,Quaternion rot,int force,float speed,int sound,float liv,int type)
	{
		transform.position=pos;
		transform.rotation=rot;
		Force=force;
		Speed=speed;
		Live = liv;
		PreviousPosition = transform.position;		
 
		LightID = GameController.OptimLightCpt++;
		if (GameController.OptimLightCpt>(LightID+1))
		{light.enabled = false;}
		else 
		{
			light.enabled = true;
			// The type indexes TheColor, which has four entries, so type must be 0 to 3.
			light.color=TheColor[type];			
			if (GameController.Heros_Mode_ShootThemUp) {
				light.light.range = 500;
			} else {
				light.light.range = OriginalRange;
			}
		}
 
		if (GameController.TheTerrainScript!=null){ModeGround=true;} else {ModeGround=false;}
		Impacted=false;
		int explo;
		// Type 0 uses particle style 7 and the other types use 2 plus the type, so type 1 gives 3.
		if (type==0) 
		{explo = 7 ;} else
		{explo = 2 + type ;}
		
		ParticuleID = GameController.myStructManager.insert_particule(transform,new Vector3(0,0,200),new Vector3(0,0,0),
		explo,0.5f,0.1f,Color.white,Color.black,0,360,4,2);
		Col.radius=Radius;
	}
 
	void OnTriggerEnter(Collider other)
	{
		// The hit point is the midpoint between this frame's position and the previous one.
		Vector3 ptCol = gameObject.transform.position + PreviousPosition;
		ptCol*=0.5f;
		Transform t = other.transform;
		// Damage goes to the top-level object of the hierarchy, not to the collider's own object.
		while (t.parent){t = t.parent;}		
		t.gameObject.SendMessage("ApplyDamage",new ColInfo(Force,ptCol,other.gameObject),SendMessageOptions.DontRequireReceiver);
		Impacted=true;
	}
 
	void Update()
	{
		float DeltaTime = GameController.DeltaTimeFloat;
		PreviousPosition = transform.position;
		if (light)
		{
			if (light.enabled)
			{
				// With LightID 3, the light stays on while the counter is 4 and goes off once the
				// next bullet moves it to 5.
				if (GameController.OptimLightCpt>(LightID+1))
				{light.enabled = false;}	
			}
		}
		transform.Translate(0,0,Speed*DeltaTime);		
		Vector3 v =  transform.position;
		Live-=DeltaTime;
		if (Live<0){GameController.myStructManager.KillParticule(ParticuleID);gameObject.SetActiveRecursively(false);return;}	
 
		if (ModeGround)
		{
			// On terrain levels the bullet is held at ground height, and touching the ground
			// counts as an impact.
			float y = GameController.TheTerrainScript.GetBaseY(ref v);
			if (v.y<y){v.y=y;Impacted=true;}				
 
		}
 
		if (Impacted){GameController.myStructManager.KillParticule(ParticuleID);
		v = (v + PreviousPosition)*0.5f ;
		GameController.myStructManager.insert_explosion(v,0.2f,Vector3.zero);
			GameController.PlayExtra3D(v, GameController.GCO.SOUND_explo, 1, 0.5f + Random.value * 0.5f);
		gameObject.SetActiveRecursively(false);}
	}
 
 
 
}
