/*
 * Lobs a ball toward the hero, then draws its trail and explodes it on the terrain or on contact.
 * Init places it, aims it at a random point up to 200 units to either side of the hero and gives
 * it an upward speed. Each Update then applies gravity, pulls it toward the hero, records a
 * 16-point trail and checks the ground. Touching layer 11 or receiving ApplyDamage sets
 * CurrentDamage to 1, and the next Update hides the object. Awake must run before Init, which uses
 * the collider and shader helper Awake sets up.
 */
using UnityEngine;

public class Boss3BallScript : MonoBehaviour {
	
	public int Force;
	float	Radius;
	Vector3	Speed;
	int		Etat;
	int		DebrisID;
	ChangeShaderCollider	cs;
	int		CurrentDamage;
	Vector3	RotAxis;
	
	Vector3[]	TheQueue=new Vector3[16];
	int			IndexQueue;
	
	float		OriginalScale;
	float		OriginalRadius;
	
	Vector3		ThePos;
	
	// physic and fx optim...
	
	SphereCollider	scol;
	/// <summary>
	/// Holds 0 or 1, so the terrain height is sampled on alternate display frames, and consecutive
	/// balls alternate.
	/// </summary>
	int				Optim;
	float			BaseY;
	
public Boss3BallScript() {
	;
}

void OnTriggerEnter(Collider other) {
	if (other.gameObject.layer==11) {
		Vector3	Origin;
		Transform	mytransform;
		
		Origin=gameObject.transform.position;
		mytransform=other.transform;
		// Damage goes to the root object of the collider's hierarchy.
		while (mytransform.parent)
			mytransform=mytransform.parent;
		mytransform.gameObject.SendMessage(
							"ApplyDamage",
							new ColInfo(Force | 128,Origin,other.gameObject),
							SendMessageOptions.DontRequireReceiver);
		CurrentDamage=1;
	}
}

void ApplyDamage(ColInfo data) {
	// Only the first hit counts; CurrentDamage stays 1 until Init resets it.
	if (CurrentDamage==0) {
		// flag coup au but pour le calcul de précision
		GameController.Check_Shoot_Accuracy();
		
		// boum
		CurrentDamage=1;
		GameController.Add_Score(80);
		GameController.Heros_stat_nmi_destroyed++;
	}
}

void Awake() {
	cs=new ChangeShaderCollider(gameObject,"lavaball",GetInstanceID(),ChangeShaderCollider.ShaderType.DIFFUSECOLORADD,false);
	scol=GetComponent<SphereCollider>();
	if (scol!=null) {
		OriginalRadius=scol.radius;
	} else {
		OriginalRadius=1.0f;
	}
}


public void Init(Vector3 pos,float scale,int f) {
	Force=f;
	
	cs.ResetGlobalVar();
		
	OriginalScale=scale;
	DebrisID=GameController.AsteroidDebris;
	gameObject.transform.localScale=new Vector3(scale,scale,scale);
	
	if (scol!=null) {
		Radius=OriginalRadius*scale;
	} else {
		Radius=1.0f;
	}
	
	transform.position=pos;
	ThePos=pos;
	transform.rotation=Quaternion.identity;
	
	// choisis la tranche gameplay juste du bon coté de l'écran
	Vector3	tgt;
	tgt=GameController.TheHeros.transform.TransformPoint(Random.Range(-200,200),0,0);
	tgt-=pos;
	float	dist;
	dist=tgt.magnitude;
	// Horizontal speed covers 55% of the offset per second. Vertical speed is half the distance
	// clamped to 400..600, plus up to 100. A target 1000 away gives 500..600.
	tgt*=0.55f;
	dist*=0.5f;
	if (dist<400) dist=400;
	if (dist>600) dist=600;
	tgt.y=Random.Range(dist,dist+100);
	Speed=tgt;
	CurrentDamage=0;
	
	cs.ActiveNormalCollider();
	cs.SetVisible(true);
	
	RotAxis=Random.onUnitSphere;
	
	// Filling the ring with the start point keeps stale points from an earlier flight out of the
	// trail.
	for (int t=0;t<16;t++) TheQueue[t]=pos;
	IndexQueue=0;
	
	// stats
	GameController.Heros_stat_nmi_total++;
	
	// optim
	Optim=GameController.MultiOptimCpt++ & 1;
	BaseY=GameController.TheTerrainScript.GetBaseY(ref ThePos);
}


void ExploseMe(bool ground) {
	Vector3	pos;
	pos=ThePos;
	if (ground) GameController.myStructManager.insert_explosion2(pos,0.60f*OriginalScale);
	GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1.0f,0.5f+Random.value*0.5f);
	GameController.TheCameraScript.SetCameraChoc3D(pos,2.0f,2.0f);
	cs.SetVisible(false);
}

void Update() {
	bool	killme;
	killme=false;
	float	dt;
	dt=GameController.DeltaTimeFloat;
	Vector3	camerapos;
	
	
	camerapos=GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(ThePos);
	
	// mouvement
	if (CurrentDamage>0) {
		ExploseMe(false);
		killme=true;
	} else {
		
		GameController.Heros_stat_dodge_bullet_in_progress=1.0f;
		
		transform.RotateAround(RotAxis,5.0f*dt);
		
		ThePos+=Speed*dt;
		
		{
			Vector3	hpos;
			hpos=GameController.TheHeros.transform.TransformPoint(0,0,0);
			// This pull toward the hero adds to the velocity step each frame.
			ThePos=Vector3.Lerp(ThePos,hpos,0.2f*dt);
		}
		
		Speed.y+=-512*dt;
		
		IndexQueue++;
		// Masking with 15 wraps the index within the 16-entry ring.
		IndexQueue&=15;
		TheQueue[IndexQueue]=ThePos;
		
		if (Speed.y<0) {
			if ((GameController.VblCounter_Display & 1)==Optim) {
				BaseY=GameController.TheTerrainScript.GetBaseY(ref ThePos);
			}
			// The ground test runs only while falling, so a ball launched below the cached height
			// isn't destroyed on its way up.
			if (ThePos.y<=BaseY) {
				ThePos.y=BaseY;
				
				ExploseMe(true);
				killme=true;
			}
		}
		
		transform.position=ThePos;
		
		// effet
		GameController.SpriteEffect.SetRenderingParametersIndex(1);
		
		float	size,sizedec;
		Color	col;
		int		idx,t;
		size=OriginalScale*1.5f;
		col=new Color(0.0f,1.0f,0.0f,1.0f);
		idx=IndexQueue;
		sizedec=IndexQueue*20;
		
		for (t=0;t<16;t++) {
			GameController.SpriteEffect.Insert3DSprite(TheQueue[idx],size,col,sizedec,3);
			
			// Walks from newest to oldest point, each sprite 20% smaller and darker than the
			// previous one.
			idx--;idx&=15;
			size=Mathf.Lerp(size,0,0.2f);
			col=Color.Lerp(col,Color.black,0.2f);
			sizedec+=22.5f;
		}
	}
	
	// The ball is also removed on a bonus kill or when the hero's energy reaches zero.
	if (GameController.KillBonus) killme=true;
	if (GameController.Heros_Energy==0) killme=true;
	
	if (killme) gameObject.SetActiveRecursively(false);
	
}

}
