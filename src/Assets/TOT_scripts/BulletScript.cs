/*
 * Runs a pooled projectile. Init or InitBoss places it, sets damage, speed and lifetime, and picks
 * a light colour and a trailing particle by type. Update moves it forward each frame and
 * deactivates it quietly when Live runs out. A trigger hit or a drop below the terrain triggers an
 * explosion and sound first. OnTriggerEnter sends ApplyDamage to the root of whatever it touches.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour
{
public int Force=5;
public float Speed=2048;
float Live=0;
public Color [] TheColor = new Color[4];
public Color [] TheColorBoss = new Color[4];
/// <summary>
/// Ticket from OptimLightCpt: once any later bullet takes a ticket, Update turns this light off, so
/// only the newest bullet's light stays on.
/// </summary>
int LightID=0;
/// <summary>
/// Position before this frame's move, used for midpoint impact points.
/// </summary>
Vector3 PreviousPosition=new Vector3();
/// <summary>
/// Set when a terrain script exists; only then is BaseY sampled and ground impact checked.
/// </summary>
bool ModeGround=false;
bool Impacted=false;
Light light;
int ParticuleID;
float BaseY=0;
int  Optim;

//----------------------------------------------------------------
void Awake()
	{
   light=gameObject.GetComponentInChildren<Light>();
	}// ---------------------------------------------------
//----------------------------------------------------------------
public void Init(Vector3 pos,Quaternion rot,int force,float speed,int sound,float liv,int type)
	{
	transform.position=pos;
	transform.rotation=rot;
	Force=force;
	Speed=speed;
	Live=liv;

	PreviousPosition=transform.position;
	LightID=GameController.OptimLightCpt++;
	// Right after the increment this is false, so the spawning bullet always starts lit.
	if (GameController.OptimLightCpt>LightID+1) light.enabled=false;
	else
	   {
   	light.enabled=true;
   	light.color=TheColor[type];
   	// The wider range applies only in shoot-them-up mode and only through Init.
   	if (GameController.Heros_Mode_ShootThemUp) light.light.range=500;

		}

	if ( GameController.TheTerrainScript!=null) ModeGround=true;
	else ModeGround=false;

	Impacted=false;

	// Types 0 to 3 choose the trail and light colour; for any other type no trail is inserted.
	switch(type)
	  {
	  case 0 : ParticuleID=GameController.myStructManager.insert_particule(transform,new Vector3(0,0,25),new Vector3(0,0,0),2,0.1f,0.05f,TheColor[0],TheColor[0],0,360,5,2);break;
	  case 1 : ParticuleID=GameController.myStructManager.insert_particule(transform,new Vector3(0,0,25),new Vector3(0,0,0),6,0.1f,0.05f,TheColor[1],TheColor[1],0,360,5,2);break;
	  case 2 : ParticuleID=GameController.myStructManager.insert_particule(transform,new Vector3(0,0,20),new Vector3(0,0,0),2,0.03f,0.03f,TheColor[0],TheColor[2],0,360,5,2);break;
	  case 3 : ParticuleID=GameController.myStructManager.insert_particule(transform,new Vector3(0,0,20),new Vector3(0,0,0),3,0.1f,0.1f,TheColor[3],TheColor[3],0,360,5,2);break;
	  }
	((SphereCollider)collider).radius=10;

	// Terrain height under the spawn point, so the first frame already has a floor.
	if ( ModeGround==true) BaseY=GameController.TheTerrainScript.GetBaseY(ref pos);

	// Picks the frame parity on which Update resamples the terrain.
	Optim=GameController.MultiOptimCpt++ & 1;
	}// ---------------------------------------------------
//----------------------------------------------------------------
public void InitBoss(Vector3 pos,Quaternion rot,int force,float speed,int sound,float liv,int type,int radius)
	{
	transform.position=pos;
	transform.rotation=rot;
	Force=force;
	Speed=speed;
	Live=liv;

	PreviousPosition=transform.position;
	LightID=GameController.OptimLightCpt++;
	if (GameController.OptimLightCpt>LightID+1) light.enabled=false;
	else
	   {
   	light.enabled=true;
   	light.color=TheColorBoss[type];
		}

	if ( GameController.TheTerrainScript!=null) ModeGround=true;
	else ModeGround=false;

	Impacted=false;

	// Boss trails use boss colours and start 150 or 75 units ahead instead of 25 or 20.
	switch(type)
	  {
	  case 0 : ParticuleID=GameController.myStructManager.insert_particule(transform,new Vector3(0,0,150),new Vector3(0,0,0),2,0.5f,0.5f,TheColorBoss[0],TheColorBoss[0],0,360,5,2);break;
	  case 1 : ParticuleID=GameController.myStructManager.insert_particule(transform,new Vector3(0,0,150),new Vector3(0,0,0),2,0.25f,0.25f,TheColorBoss[0],TheColorBoss[0],0,360,5,2);break;
	  case 2 : ParticuleID=GameController.myStructManager.insert_particule(transform,new Vector3(0,0,75),new Vector3(0,0,0),2,0.5f,0.5f,TheColorBoss[0],TheColorBoss[0],0,360,5,2);break;
	  case 3 : ParticuleID=GameController.myStructManager.insert_particule(transform,new Vector3(0,0,150),new Vector3(0,0,0),2,0.25f,0.25f,TheColorBoss[1],TheColorBoss[1],0,360,5,2);break;
	  }
	((SphereCollider)collider).radius=radius;
	}// ---------------------------------------------------


//---------------------------------------------------------
void OnTriggerEnter(Collider other)
	{
	// The damage point is the midpoint between the previous and current positions.
	Vector3 pm=gameObject.transform.position+PreviousPosition;
	pm*=0.5f;
	Transform t=other.transform;
	while (t.parent) t=t.parent;
	t.gameObject.SendMessage("ApplyDamage",new ColInfo(Force,pm,other.gameObject),SendMessageOptions.DontRequireReceiver);
	// The explosion and deactivation happen in the next Update.
	Impacted=true;
	}// --------------------------------------------
//---------------------------------------------------------
void Update()
  	{
	float tf=GameController.DeltaTimeFloat;
   // Stored before moving, so it holds the start of this frame's step.
   PreviousPosition=transform.position;

	if ( light && light.enabled==true)
	if (GameController.OptimLightCpt>LightID+1) light.enabled=false;

   // Moves along local forward by Speed*tf; at 2048 and tf 0.02 that is about 41 units.
   transform.Translate(0,0,Speed*tf);
   Vector3 pos=transform.position;

   Live-=tf;
   // Marks the dodge statistic every frame any bullet is alive.
   GameController.Heros_stat_dodge_bullet_in_progress=1.0f;

	// On expiry the trail is removed and the bullet hidden, with no explosion.
	if ( Live<0)
	   {
	   GameController.myStructManager.KillParticule(ParticuleID);
	   gameObject.SetActiveRecursively(false);
		return;
		}

	if ( ModeGround) 
	   {
		// The terrain height is resampled only on frames of its parity; other frames use the
		// cached value.
		if ( (GameController.VblCounter_Display&1)==Optim)
	   	BaseY=GameController.TheTerrainScript.GetBaseY(ref pos);

		// Going below the ground clamps the bullet there and counts as an impact.
		if ( pos.y<BaseY)
		   {
			pos.y=BaseY;
			Impacted=true;
			}
	   }
	   
	if ( Impacted==true)
	   {
	   // The explosion is placed at the midpoint of the last step.
	   pos=(pos+PreviousPosition)*0.5f;
	   GameController.myStructManager.KillParticule(ParticuleID);
	   GameController.myStructManager.insert_explosion(pos,0.2f,Vector3.zero);
	   GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1.0f,0.5f+Random.value*0.5f);
	   gameObject.SetActiveRecursively(false);
		return;
	   }
   }// ---------------------------------------------------
//---------------------------------------------------------
}// -----------------------------------------------------
