/*
 * Runs a fixed pool of 256 short-lived visual effects and spawners (explosions, smoke, starfields,
 * asteroid and snowball generators, debris meshes, lights, sprite trails) without allocating per
 * effect. Slots live in one array and are threaded into a free list and a used list through index
 * links. Each insert_ method pops a free slot, fills the fields its type needs and pushes it on
 * the used list; it returns silently when the pool is full. Process must be called once per frame:
 * it refreshes the shared time steps, cached camera and sprite renderer, then walks the used list
 * and hands each slot to its process_ method. That method draws or moves the slot and frees it
 * when it expires, and FreeAll empties the pool through the matching free_ methods.
 */
using UnityEngine;

public class StructManager
{
/// <summary>
/// Selects which process_ and free_ method Process and FreeAll dispatch a slot to.
/// </summary>
public enum StructType
{
TYPE_explosion		=	0,
TYPE_smoke			=	1,
TYPE_starfield		=	2,
TYPE_starfieldStreched	=	3,
TYPE_asteroidzone	=	4,
TYPE_objet_explode	=	5,
TYPE_explosion2		=	6,
TYPE_impact		    =	7,
TYPE_generator_ground	=	8,
TYPE_light			=	9,
TYPE_particule	=	10,
};
/// <summary>
/// One pool slot: each effect type reads its own subset of these fields, and some fields carry a
/// different quantity per type, as noted below.
/// </summary>
public struct MyObject
{
public StructType type;
public Vector3 pos;
/// <summary>
/// Velocity per unit of tf for moving effects; process_impact instead uses it as the sprite scale.
/// </summary>
public Vector3 pas;
public Quaternion rot;
public Color color;
/// <summary>
/// Sprite size for most types; for debris meshes it holds a rotation rate in degrees per unit of tf
/// that decays to zero.
/// </summary>
public Vector3 scale;
public Vector3 scaleobj;
public GameObject go;
/// <summary>
/// Age in ticks, 256 per unit of tf (see ti), for sprite animations; debris meshes use it as a
/// per-call countdown instead.
/// </summary>
public int cpt;
public float cptf;
public float angle;
/// <summary>
/// Vertical speed added along world up each call; debris lowers it every call so it falls.
/// </summary>
public float gravity;
public int end_zone;	//tile * 10 for precision decimal
public int start_zone;  //tile *10 for precision
public int GraphicMode;
public int Nb;
public Mesh mesh;
public Material material;
public Vector3[] ListVector3;
/// <summary>
/// Links of the used list, or for a free slot of the free list where only suivant matters; -1 ends
/// a list.
/// </summary>
public int precedent;
public int suivant;
/// <summary>
/// The slot's own array position, set once in the constructor and never changed.
/// </summary>
public int index;
public bool OnGround;
public bool flipped;
public int Spr;

/// <summary>
/// Fields prefixed with P belong to TYPE_particule: a trail of sprites interpolated between two
/// offsets of the transform Pt.
/// </summary>
public Transform Pt;
public int Pspr;
public Vector3 POffsetStart;
public Vector3 POffsetEnd;
public float PZoomStart;
public float PZoomEnd;
public Color PColorStart;
public Color PColorEnd;
public float PRotateStart;
public float PRotateEnd;
public float PSpeed;
public int PNb;
public bool POnOff;

};

const uint MAX_STRUCT = 256;
private MyObject[] List_Struct;
/// <summary>
/// Heads of the free list and of the used list, -1 when empty; Nb_Struct_Used counts slots on the
/// used list.
/// </summary>
int Debut_Struct_Libre;
int Debut_Struct_Utilise;
int Nb_Struct_Used;
/// <summary>
/// Per-frame values set by Process: tf and tfr copy the game and real delta times, ti is tf times
/// 256 truncated, e.g. tf 0.0166 gives ti 4, and a tf below 1/256 gives 0 so tick counters stand
/// still that frame.
/// </summary>
float tf;
float tfr;
int ti;
/// <summary>
/// GraphicMode last passed to the shared sprite renderer this frame, so process_ methods switch its
/// rendering parameters only when the mode changes.
/// </summary>
int last_spr_index;
Transform cached;
SpriteRenderer cached_s;

/// <summary>
/// Brightness multiplier for both starfields; each starfield insert resets it to 0 and
/// process_starfield_streched eases it toward StarfieldLightToGo.
/// </summary>
public float StarfieldLight;
public float StarfieldLightToGo;
/// <summary>
/// Asteroids spawned since the last insert_asteroidzone, capped by the zone's Nb.
/// </summary>
public int GlobalNbAsteroid;

/// <summary>
/// Starts with every slot on the free list in index order 0, 1, ... 255 and an empty used list.
/// </summary>
public	StructManager()
	{
int i;
	List_Struct=new MyObject[MAX_STRUCT];
	Debut_Struct_Libre=0;
	Debut_Struct_Utilise=-1;
	for (i=0;i<MAX_STRUCT;i++)
	    {
	    List_Struct[i].precedent=-1;
	    List_Struct[i].suivant=-1;
	    List_Struct[i].index=i;
	    List_Struct[i].pos=Vector3.zero;
		List_Struct[i].pas=Vector3.zero;
		List_Struct[i].scale=Vector3.zero;
		List_Struct[i].color=Color.white;
	    }
	//organisation des struct en liste chaiiee
	for (i=0;i<(MAX_STRUCT-1);i++)
	    {
	    List_Struct[i].suivant=(i+1);
		List_Struct[i].precedent=-1;
	    }
	List_Struct[MAX_STRUCT-1].suivant=-1;
    Nb_Struct_Used=0;
	}

//struture to us
int request_struct()
	{
int	idx;

    if (Nb_Struct_Used==MAX_STRUCT) return -1;
    idx=Debut_Struct_Libre;
	if (idx<0) return -1;	//no free struct anymore
    Debut_Struct_Libre=List_Struct[idx].suivant;
    List_Struct[idx].suivant=Debut_Struct_Utilise;
    List_Struct[idx].precedent=-1;
    if (Debut_Struct_Utilise>=0) List_Struct[Debut_Struct_Utilise].precedent=List_Struct[idx].index;
    Debut_Struct_Utilise=List_Struct[idx].index;
    Nb_Struct_Used++;
	return idx;
	}

/// <summary>
/// Unlinks slot s from the used list in constant time using both links, drops its mesh, material
/// and transform references, and pushes it on the free list. s must be on the used list, or both
/// lists and the count go wrong.
/// </summary>
void free_struct(int s)
	{
int precedent;
int suivant;
    precedent=List_Struct[s].precedent;
    suivant=List_Struct[s].suivant;
    List_Struct[s].material=null;
    List_Struct[s].mesh=null;
    List_Struct[s].Pt=null;

    if (precedent>=0) List_Struct[precedent].suivant=suivant;
    else Debut_Struct_Utilise=suivant;
    if (suivant>=0) List_Struct[suivant].precedent=precedent;
    List_Struct[s].suivant=Debut_Struct_Libre;
    Debut_Struct_Libre=List_Struct[s].index;
    Nb_Struct_Used--;
	}


public void	insert_explosion(Vector3 pos,float scale,Vector3 pas)
	{
int s;
	s=request_struct();
	if (s<0) return;

	List_Struct[s].type=StructType.TYPE_explosion;
	List_Struct[s].pos=pos;
	List_Struct[s].pas=pas;
	// Random size boost of up to 50 percent.
	scale=scale*(1.0f+Random.value*0.5f);
	List_Struct[s].scale.x=List_Struct[s].scale.y=scale;
	List_Struct[s].scale.z=scale;
	List_Struct[s].color=Color.white;
	List_Struct[s].angle=Random.Range(0,360);
    List_Struct[s].cpt=0;
    List_Struct[s].GraphicMode=1;
    // Each explosion tints the sky and raises bloom, capped at 1.
    GameController.SkySphereAjoutColor+=new Color(0.1f,0.05f,0.03f);
    GameController.GCO.CurrentBloomIntensity+=0.1f;
    if (GameController.GCO.CurrentBloomIntensity>1)
        {
        GameController.GCO.CurrentBloomIntensity=1;
        }

	}

public void free_explosion(ref MyObject o)
	{
    free_struct(o.index);
	}


void process_explosion(ref MyObject o)
	{
bool	retour;
int sprite;

    if (last_spr_index!=o.GraphicMode)
        {
        cached_s.SetRenderingParametersIndex(o.GraphicMode);
        last_spr_index=o.GraphicMode;
        }

    // Cycles three frames, sprites 8 to 10, switching every 32 ticks; while on the first of them a
    // new random angle is picked each call, which makes it flicker.
    sprite=(o.cpt>>5)%3;
    if (sprite==0) o.angle=Random.Range(0,360) ;
    sprite+=8 ;
    o.pos+=o.pas*tf;
    retour=cached_s.Insert3DSprite(o.pos,o.scale,o.color,o.angle,sprite);

    o.cpt+=ti;

    // All three channels fade by tf per call, so from white the slot is freed after about one unit
    // of tf, or earlier if the renderer rejects the sprite.
    float d;
    d=1.0f*tf;
    o.color.g-=d;
    o.color.b-=d;
    o.color.r-=d;
    o.scale=o.scale*0.98f;
    if ((o.color.g<0)||(!retour)) free_struct(o.index);
	}





public void	insert_explosion2(Vector3 pos,float scale)
	{
int s;
	s=request_struct();
	if (s<0) return;

	List_Struct[s].type=StructType.TYPE_explosion2;
	List_Struct[s].pos=pos;
	List_Struct[s].scale.x=List_Struct[s].scale.y=scale;
	List_Struct[s].scale.z=scale;
	List_Struct[s].color=Color.white;
    List_Struct[s].cpt=0;
    List_Struct[s].GraphicMode=1;
    GameController.SkySphereAjoutColor+=new Color(0.1f,0.05f,0.03f);
    GameController.GCO.CurrentBloomIntensity+=0.1f;
    if (GameController.GCO.CurrentBloomIntensity>1)
        {
        GameController.GCO.CurrentBloomIntensity=1;
        }

	}

public void free_explosion2(ref MyObject o)
	{
    free_struct(o.index);
	}


void process_explosion2(ref MyObject o)
	{
bool	retour;
int sprite;

    if (last_spr_index!=o.GraphicMode)
        {
        cached_s.SetRenderingParametersIndex(o.GraphicMode);
        last_spr_index=o.GraphicMode;
        }


    // Plays sprites 26 to 38 once, 16 ticks each; index 13 (208 ticks) frees the slot.
    sprite=o.cpt>>4;
    if (sprite==13) {free_struct(o.index);return;}
    sprite+=26;
    retour=cached_s.Insert3DSprite(o.pos,o.scale,o.color,sprite);

    o.cpt+=ti;

    if (!retour) free_struct(o.index);
	}


public void	insert_smoke(Vector3 pos,float scale,Vector3 pas,float gravity,int graphicmode = 1)
	{
int s;
    // No smoke is created during a camera jump.
    if (GameController.TheCameraScript.JumpInProgress) return;
    s=request_struct();
	if (s<0) return;

	List_Struct[s].type=StructType.TYPE_smoke;
	List_Struct[s].pos=pos;
	List_Struct[s].pas=pas;
	scale=scale*(0.8f+0.2f*Random.value);
	List_Struct[s].scale.x=List_Struct[s].scale.y=scale;
	List_Struct[s].scale.z=1;
	List_Struct[s].PColorStart=Color.white;
	List_Struct[s].PColorEnd=Color.white;
	// Angle is at least 1, which process_smoke takes as the signal to spin the puff.
	List_Struct[s].angle=1+Random.Range(0,360);
    List_Struct[s].cpt=0;
    List_Struct[s].GraphicMode=graphicmode;
    List_Struct[s].gravity=gravity;
	}

public void	insert_smoke_color(Vector3 pos,float scalex,float scaley,Vector3 pas,float gravity,int graphicmode,Color start,Color end)
	{
int s;
    if (GameController.TheCameraScript.JumpInProgress) return;
    s=request_struct();
	if (s<0) return;

	List_Struct[s].type=StructType.TYPE_smoke;
	List_Struct[s].pos=pos;
	List_Struct[s].pas=pas;
	scalex=scalex*(0.8f+0.2f*Random.value);
	scaley=scaley*(0.8f+0.2f*Random.value);
	List_Struct[s].scale.x=scalex;
	List_Struct[s].scale.y=scaley;
	List_Struct[s].scale.z=1;
	List_Struct[s].PColorStart=start;
	List_Struct[s].PColorEnd=end;
	// Angle 0 keeps colored smoke unrotated.
	List_Struct[s].angle=0;
    List_Struct[s].cpt=0;
    List_Struct[s].GraphicMode=graphicmode;
    List_Struct[s].gravity=gravity;
	}

void free_smoke(ref MyObject o)
	{
    free_struct(o.index);
	}


void process_smoke(ref MyObject o)
	{
bool	retour;
int sprite;

    if (last_spr_index!=o.GraphicMode)
        {
        cached_s.SetRenderingParametersIndex(o.GraphicMode);
        last_spr_index=o.GraphicMode;
        }


    // Frame index grows every 64 ticks and is drawn counting down from sprite 21; the slot dies at
    // index 8, 512 ticks.
    sprite=o.cpt>>6;
    if ((sprite==8)||GameController.TheCameraScript.JumpInProgress) {free_struct(o.index);return;}
    // grad falls linearly from 1 to 0 over 460 ticks, so it usually ends the puff before the frame
    // limit; the color moves from PColorStart to PColorEnd and is also scaled by grad to fade out.
    // Example: at cpt 230 grad is 0.5.
    float grad;
    grad=(float)o.cpt;
    grad=grad/460.0f;
    grad=1-grad;
    if (grad<0) grad=0;
    if (o.angle>0) o.angle=(o.angle+30*tf);
    sprite=21-sprite;
    retour=cached_s.Insert3DSprite(o.pos,o.scale,Color.Lerp(o.PColorEnd,o.PColorStart,grad)*grad,o.angle,sprite);

    o.pos+=o.pas*tf;
    // Gravity pushes along world up, expressed in the camera's local axes through the cached
    // camera transform.
    o.pos+=cached.InverseTransformDirection(Vector3.up*o.gravity*tf);
    o.cpt+=ti;

    if (!retour||(grad==0)) free_struct(o.index);
	}




public void	insert_starfield(int nb)
	{
int s;
int i;
	s=request_struct();
	if (s<0) return;

	List_Struct[s].type=StructType.TYPE_starfield;
	// Stars start at integer coordinates from -500 to 499 on each axis; each is registered once
	// with the sprite renderer here and afterwards updated in bulk.
	List_Struct[s].ListVector3=new Vector3[nb];
	List_Struct[s].color=new Color(1,1,1,1);
	List_Struct[s].scale=new Vector3(0.3f,0.3f,1);
	List_Struct[s].GraphicMode=3;
    GameController.SpriteEffect.SetRenderingParametersIndex(3);
    for (i=0;i<nb;i++)
        {
        List_Struct[s].ListVector3[i].x=Random.Range(0,1000)-500;
        List_Struct[s].ListVector3[i].y=Random.Range(0,1000)-500;
        List_Struct[s].ListVector3[i].z=Random.Range(0,1000)-500;
        GameController.SpriteEffect.Insert3DSpriteRelCamera(List_Struct[s].ListVector3[i],List_Struct[s].scale,List_Struct[s].color,22);
        }
    StarfieldLight=0;
    StarfieldLightToGo=0;
	}

void free_starfield(ref MyObject o)
	{
    o.ListVector3=null;
    free_struct(o.index);
	}


void process_starfield(ref MyObject o)
	{
Vector3 d;
float h;
int i;
    if (last_spr_index!=o.GraphicMode)
        {
        cached_s.SetRenderingParametersIndex(o.GraphicMode);
        last_spr_index=o.GraphicMode;
        }
	// Stars move opposite to twice the camera movement, and any coordinate leaving the cube of
	// half-size 500 wraps to the other side, so the field never runs out around the camera.
	d=GameController.TheCameraScript.CameraMovement*2;
	h=500;
    for (i=o.ListVector3.Length-1;i>=0;i--)
	{
    o.ListVector3[i]-=d;
    if (o.ListVector3[i].z<-h) o.ListVector3[i].z+=h*2;
    if (o.ListVector3[i].z>h) o.ListVector3[i].z-=h*2;

    if (o.ListVector3[i].x<-h) o.ListVector3[i].x+=h*2;
    if (o.ListVector3[i].x>h) o.ListVector3[i].x-=h*2;

    if (o.ListVector3[i].y<-h) o.ListVector3[i].y+=h*2;
    if (o.ListVector3[i].y>h) o.ListVector3[i].y-=h*2;
	}

    // Brightness is scaled by StarfieldLight, so the field stays dark until that value is raised.
    GameController.SpriteEffect.Update3DSpriteRelCamera(o.ListVector3,o.scale,o.color*StarfieldLight,22,0,h);
	}

public void	insert_starfield_streched(int nb)
	{
int s;
int i;
	s=request_struct();
	if (s<0) return;

	List_Struct[s].type=StructType.TYPE_starfieldStreched;
	// Stores pairs: each even index is a streak tail, the following odd index its head.
	List_Struct[s].ListVector3=new Vector3[nb*2];
	List_Struct[s].color=new Color(1,1,1,1);
	List_Struct[s].scale=new Vector3(0.3f,0.3f,10);
	List_Struct[s].GraphicMode=3;
    GameController.SpriteEffect.SetRenderingParametersIndex(3);
    for (i=0;i<nb*2;i+=2)
        {
        List_Struct[s].ListVector3[i].x=Random.Range(0,2000)-1000;
        List_Struct[s].ListVector3[i].y=Random.Range(0,2000)-1000;
        List_Struct[s].ListVector3[i].z=Random.Range(0,2000)-1000;
        List_Struct[s].ListVector3[i+1]=List_Struct[s].ListVector3[i];
        GameController.SpriteEffect.Insert3DSpriteRelCamera(List_Struct[s].ListVector3[i],List_Struct[s].scale,List_Struct[s].color,22);
        }
    StarfieldLight=0;
    StarfieldLightToGo=0;
	}

void free_starfield_streched(ref MyObject o)
	{
    o.ListVector3=null;
    free_struct(o.index);
	}


void process_starfield_streched(ref MyObject o)
	{
Vector3 d;
float h,f,g,val;
int i;
    StarfieldLight=Mathf.Lerp(StarfieldLight,StarfieldLightToGo,tf*0.1f);
    if (last_spr_index!=o.GraphicMode)
        {
        cached_s.SetRenderingParametersIndex(o.GraphicMode);
        last_spr_index=o.GraphicMode;
        }
    // An active booster triples the movement, the streak scale and the brightness.
    val=1;
    if (GameController.TheHeroScript.Booster_Energy>0) val=3;
	d=GameController.TheCameraScript.CameraMovement*2*val;
	// f is how far each tail catches up with its head per call: scale.z divided by the movement's
	// summed absolute components, clamped to 0.1..0.9, and no movement gives 0.9. Example: scale.z
	// 10 and movement (0,0,50) give f 0.2, so tails lag and streaks lengthen at speed.
	f=Mathf.Abs(d.x)+Mathf.Abs(d.y)+Mathf.Abs(d.z);
	if (f>0) f=o.scale.z/f;
	else f=1;
	if (f>0.9f) f=0.9f;
	if (f<0.1f) f=0.1f;
	g=1-f;
	h=1000;
    for (i=o.ListVector3.Length-2;i>=0;i-=2)
	{
    // The tail moves toward the head's previous position before the head itself moves; wrapping
    // shifts both ends by the same amount so a streak is never split across the cube of half-size
    // 1000.
    o.ListVector3[i]=o.ListVector3[i]*g+o.ListVector3[i+1]*f;
    o.ListVector3[i+1]-=d;
    if (o.ListVector3[i].z<-h) {o.ListVector3[i].z+=h*2;o.ListVector3[i+1].z+=h*2;}
    if (o.ListVector3[i].z>h) {o.ListVector3[i].z-=h*2;o.ListVector3[i+1].z-=h*2;}

    if (o.ListVector3[i].x<-h) {o.ListVector3[i].x+=h*2;o.ListVector3[i+1].x+=h*2;}
    if (o.ListVector3[i].x>h) {o.ListVector3[i].x-=h*2;o.ListVector3[i+1].x-=h*2;}

    if (o.ListVector3[i].y<-h){o.ListVector3[i].y+=h*2;o.ListVector3[i+1].y+=h*2;}
    if (o.ListVector3[i].y>h) {o.ListVector3[i].y-=h*2;o.ListVector3[i+1].y-=h*2;}
	}

    GameController.SpriteEffect.Update3DSpriteRelCameraStreched(o.ListVector3,o.scale*val,o.color*val*StarfieldLight,22,0,h);
	}

public void	insert_asteroidzone(float end_percentage,int nb)
	{
int s;
	s=request_struct();
	if (s<0) return;

	List_Struct[s].type=StructType.TYPE_asteroidzone;
	// Stored in tenths to match Heros_Progression.
	List_Struct[s].end_zone=(int)(end_percentage*10.0f);
	List_Struct[s].Nb=nb;
	// Resets the shared count, so a new zone restarts the asteroid budget.
	GlobalNbAsteroid=0;
	}


void process_asteroidzone(ref MyObject o)
	{
    if (GameController.Heros_Progression>o.end_zone) {free_struct(o.index);return;}
    // cptf is a countdown: a wave spawns only once it drops below 0, then it is pushed back by
    // 0.5, so waves come about every 0.5 units of tf. While hero energy is 0 the countdown keeps
    // running but nothing spawns.
    o.cptf-=tf;
    if (GameController.Heros_Energy==0) return;
    if (o.cptf<0) o.cptf+=0.5f; else return;

GameObject go;
AsteroidScript ast;
Vector3 p;
int i;
// Up to three asteroids per wave, stopping once GlobalNbAsteroid reaches Nb.
for (i=0;i<3;i++)
    {
    if (GlobalNbAsteroid>=o.Nb) return;
    GlobalNbAsteroid++;

    // Position is built in the hero's local axes: random lateral offset within 500, placed 1500,
    // 1700 or 1900 ahead, flattened to y 0 in shoot-them-up mode, then turned into world space by
    // the hero's rotation and position.
    p=Random.insideUnitSphere*500;
    p.z=1500+200*i;//distance from hero
    if (GameController.Heros_Mode_ShootThemUp) p.y=0;
    p=GameController.TheHeros.transform.TransformDirection(p);
    p+=GameController.TheHeros.transform.position;
    go=GameController.GetAsteroidFromPool();
    if (go!=null)
        {
        ast=go.GetComponent<AsteroidScript>();
	    ast.Init(p);
	    go.SetActiveRecursively(true);
        }
    }
	}

void free_asteroidzone(ref MyObject o)
	{
    free_struct(o.index);
	}


public void	insert_objet_explode(Vector3 pos,Quaternion q,MeshFilter m,Material mat,Vector3 pas,float g,bool useground,Color tint)
	{
int s;
    s=request_struct();
	if (s<0) return;

	List_Struct[s].type=StructType.TYPE_objet_explode;
	List_Struct[s].pos=pos;
	List_Struct[s].rot=q;
    List_Struct[s].mesh=m.sharedMesh;
    // A copy of the material, so tinting and the shader change affect only this debris; the copy
    // is destroyed when the slot ends.
    List_Struct[s].material=new Material(mat);
	List_Struct[s].pas=pas*2.0f;
	List_Struct[s].gravity=g*2.0f;
	List_Struct[s].material.color=tint;
	List_Struct[s].material.shader=GameController.GCO.DiffuseColor_shader;
	// cpt counts calls, not ticks: 60 calls of life, 120 when the debris lands on terrain.
	List_Struct[s].cpt=60;
	// A random spin axis and rate of magnitude 1000, in degrees per unit of tf.
	List_Struct[s].scale=Random.onUnitSphere*1000;
	List_Struct[s].scaleobj=Vector3.one;
    List_Struct[s].OnGround=useground;
    if (List_Struct[s].OnGround) List_Struct[s].cpt+=60;
	}

public void	insert_objet_explode(Vector3 pos,Quaternion q,Mesh m,Material mat,Vector3 pas,float g,bool useground,Vector3 scaleobj,Color tint)
	{
int s;
    s=request_struct();
	if (s<0) return;

	List_Struct[s].type=StructType.TYPE_objet_explode;
	List_Struct[s].pos=pos;
	List_Struct[s].rot=q;
    List_Struct[s].mesh=m;
    List_Struct[s].material=new Material(mat);
	List_Struct[s].pas=pas*2.0f;
	List_Struct[s].gravity=g*2.0f;
    // A negative red component in tint keeps the copied material's own shader and color.
    if (tint.r>=0)
    	{
    	List_Struct[s].material.shader=GameController.GCO.DiffuseColor_shader;
		List_Struct[s].material.color=tint;
    	}
	List_Struct[s].cpt=60;
	List_Struct[s].scale=Random.onUnitSphere*200;
	List_Struct[s].scaleobj=scaleobj;
    List_Struct[s].OnGround=useground;
    if (List_Struct[s].OnGround) List_Struct[s].cpt+=60;
	}


void process_objet_explode(ref MyObject o)
	{
    o.cpt--;
    if (o.cpt==0)
        {
        Object.Destroy(o.material);
        o.material=null;o.mesh=null;
        free_struct(o.index);
        return;
        }
Matrix4x4 m;
float hauteur;
	m=Matrix4x4.TRS(o.pos,o.rot,o.scaleobj);
    // Drawn on layer 9 every call until the last 20, then only on odd counts, so it blinks before
    // vanishing.
    if (((o.cpt&1)!=0)||(o.cpt>20)) Graphics.DrawMesh(o.mesh,m,o.material,9);
    o.pos+=o.pas*tf;
    o.pos+=cached.InverseTransformDirection(Vector3.up*o.gravity*tf);
    o.rot*=Quaternion.Euler(o.scale*tf);
    // Spin decays toward zero by a fraction tf per call.
    o.scale=Vector3.Lerp(o.scale,Vector3.zero,tf);
    if (!o.OnGround) o.gravity+=-30*tf;
    else
        {
        // Ground debris falls faster and, when below terrain height plus 10 while falling, is set
        // on that height, stopped vertically and slowed horizontally.
        o.gravity+=-512*tf;
		hauteur=GameController.TheTerrainScript.GetBaseY(ref o.pos);
        if ((o.pos.y<(hauteur+10))&&(o.gravity<0))
		    {
		    o.pos.y=hauteur+10;
    		o.gravity=0;
    		o.pas=Vector3.Lerp(o.pas,Vector3.zero,tf);
    		}
        }

	}

void free_objet_explode(ref MyObject o)
	{
	Object.Destroy(o.material);
    o.mesh=null;o.material=null;
    free_struct(o.index);
	}




public void	insert_impact(Vector3 pos,int spr,int nb,float scale,bool flip)
	{
int s;
	s=request_struct();
	if (s<0) return;

	List_Struct[s].type=StructType.TYPE_impact;
	List_Struct[s].pos=pos;
	// pas holds the sprite scale for impacts.
	List_Struct[s].pas=new Vector3(scale,scale,1);
	List_Struct[s].color=Color.white;
	List_Struct[s].cpt=0;
	List_Struct[s].Spr=spr;
	List_Struct[s].Nb=nb;
    List_Struct[s].GraphicMode=1;
    List_Struct[s].flipped=flip;
	}

void process_impact(ref MyObject o)
	{
int sprite;

    if (last_spr_index!=o.GraphicMode)
        {
        cached_s.SetRenderingParametersIndex(o.GraphicMode);
        last_spr_index=o.GraphicMode;
        }

    o.cpt+=ti;

    // Plays Nb frames from Spr, 16 ticks each; e.g. Nb 4 lives 64 ticks showing Spr to Spr+3. cpt
    // is advanced before drawing, so a large ti can skip the first frame.
    if (o.cpt>=o.Nb*16) {free_struct(o.index);return;}
    sprite=(o.cpt>>4)+o.Spr;
    if (!o.flipped) cached_s.Insert3DSprite(o.pos,o.pas,o.color,sprite);
    else cached_s.Insert3DSpriteFlipped(o.pos,o.pas,o.color,sprite);
	}

void free_impact(ref MyObject o)
	{
    free_struct(o.index);
	}




public void	insert_generator_ground(int start,int end,int quoi,int nb)
	{
int s;
	s=request_struct();
	if (s<0) return;

	List_Struct[s].type=StructType.TYPE_generator_ground;
    List_Struct[s].cptf=0;
	List_Struct[s].end_zone=end;
	List_Struct[s].start_zone=start;
	List_Struct[s].Nb=nb;
	List_Struct[s].Spr=quoi;	//0:boules de neige
	}


void process_generator_ground(ref MyObject o)
	{
	// The generator ends when ground mode is off or its budget Nb is used up; outside the
	// start_zone..end_zone progression range it waits without advancing its timer.
	if (!GameController.MustBeOnGround||(o.Nb==0)) {free_struct(o.index);return;}
    if ((GameController.Heros_Progression<o.start_zone)||(GameController.Heros_Progression>o.end_zone)) return;
    o.cptf+=tf;
switch(o.Spr)
	{
	// Only kind 0 spawns anything: one snowball per 60 units of tf, keeping the remainder in cptf.
	case 0:
    if (o.cptf>60)
        {
        o.cptf-=60;
        o.Nb--;
        GameController.InsertSnowBall();
        }
	break;
	}

	}

void free_generator_ground(ref MyObject o)
	{
    free_struct(o.index);
	}




public void insert_light(Vector3 pos,float r,float g,float b,float intensity,float range = 600.0f,float speed = 1.0f)
	{
int s;
GameObject go;

	s=request_struct();
	if (s<0) return;

	go=GameController.GetLightFromPool();
	// No pooled light is available, so the slot is released at once.
	if (go==null) {free_struct(List_Struct[s].index);return;}
	go.SetActiveRecursively(true);
	List_Struct[s].type=StructType.TYPE_light;
 	go.light.color=List_Struct[s].color=new Color(r,g,b,1);
 	go.light.intensity=intensity;
    // Shoot-them-up mode raises the range to at least 800.
    if ((GameController.Heros_Mode_ShootThemUp)&&(range<800)) range=800;
	go.light.range=range;
	go.transform.position=pos;
	// cptf is the light level, starting at twice the given color, and angle holds the fade speed;
	// with speed 1 it fades linearly to 0 over 2 units of tf, where the light is switched off and
	// the slot freed.
	List_Struct[s].cptf=2;
	List_Struct[s].angle=speed;
	List_Struct[s].go=go;
	}


void process_light(ref MyObject o)
	{
	o.cptf-=tf*o.angle;
	if (o.cptf<=0) {o.go.SetActiveRecursively(false);free_struct(o.index);return;}
	o.go.light.color=o.color*o.cptf;
	}

void free_light(ref MyObject o)
	{
    free_struct(o.index);
	}



/// <summary>
/// s is the handle returned by insert_particule, and -1 is ignored. Turning a trail off stops
/// drawing and freezes its animation but keeps the slot.
/// </summary>
public void SetOnOffParticule(int s,bool OnOff)
	{
	if (s<0) return;
	List_Struct[s].POnOff=OnOff;
	}

/// <summary>
/// Clearing the transform makes the next Process free the slot.
/// </summary>
public void KillParticule(int s)
	{
	if (s<0) return;
	List_Struct[s].Pt=null;
	}

/// <summary>
/// Returns the slot index as a handle for SetOnOffParticule and KillParticule, or -1 when the pool
/// is full.
/// </summary>
public int	insert_particule(Transform t,Vector3 start,Vector3 end,int spr,float zoomstart,float zoomend,Color colorstart,Color colorend,float rotstart,float rotend,int nb,float speed)
	{
int s;

	s=request_struct();
	if (s<0) return -1;

	List_Struct[s].type=StructType.TYPE_particule;
	List_Struct[s].Pt=t;
	List_Struct[s].POffsetStart=start;
	List_Struct[s].POffsetEnd=end;
	List_Struct[s].Pspr=spr;
	List_Struct[s].PZoomStart=zoomstart;
	List_Struct[s].PZoomEnd=zoomend;
	List_Struct[s].PColorStart=colorstart;
	List_Struct[s].PColorEnd=colorend;
	List_Struct[s].PRotateStart=rotstart;
	List_Struct[s].PRotateEnd=rotend;
	List_Struct[s].PNb=nb;
	List_Struct[s].POnOff=true;
	List_Struct[s].cptf=0;
	List_Struct[s].PSpeed=speed;
	List_Struct[s].GraphicMode=1;
	return s;
	}

void process_particule(ref MyObject o)
	{
	// A null transform, including a destroyed Unity object, which compares equal to null, ends the
	// trail.
	if (o.Pt==null) {free_struct(o.index);return;}
	if (!o.POnOff) return;
Vector3 op,sp,ep;
float z;
Color c;
float r,f,step;
Transform t;
int nb;
	t=o.Pt;
	sp=t.TransformPoint(o.POffsetStart);
	ep=t.TransformPoint(o.POffsetEnd);
	nb=o.PNb;
	f=o.cptf;
	step=1.0f/nb;
	if (last_spr_index!=o.GraphicMode)
        {
        cached_s.SetRenderingParametersIndex(o.GraphicMode);
        last_spr_index=o.GraphicMode;
        }

// Draws nb sprites evenly spaced along the trail parameter, starting at cptf and wrapping past 1;
// each interpolates position between the two transformed offsets, plus zoom, color and rotation.
// Example: nb 4 and cptf 0.3 give 0.3, 0.55, 0.8 and 0.05.
while (nb>0)
	{
	op=Vector3.Lerp(sp,ep,f);
	z=Mathf.Lerp(o.PZoomStart,o.PZoomEnd,f);
	c=Color.Lerp(o.PColorStart,o.PColorEnd,f);
	r=Mathf.Lerp(o.PRotateStart,o.PRotateEnd,f);
    cached_s.Insert3DSprite(op,z,c,r,o.Pspr);
	f+=step;if (f>1.0f) f-=1.0f;nb--;
	}
	// Advances with the real delta time scaled by PSpeed, kept within 0..1.
	o.cptf+=tfr*o.PSpeed;
	while (o.cptf>=1.0f)
	    {
	    o.cptf-=1.0f;
	    }
	}

void free_particule(ref MyObject o)
	{
    free_struct(o.index);
	}






/// <summary>
/// Walks the used list from its head once per frame. The next link is read before dispatching
/// because a process_ method may free the current slot, which rewrites its suivant to point into
/// the free list.
/// </summary>
public void Process()
{
int s,n;

tf=GameController.DeltaTimeFloat;
tfr=GameController.DeltaTimeFloatReal;
ti=(int)(tf*256);
last_spr_index=-1;	//force change sprite effect rendering parameters
cached=GameController.TheCamera.camera.transform;
cached_s=GameController.SpriteEffect;

    s=Debut_Struct_Utilise;
	if (s>=0) do
	  {
	  n=List_Struct[s].suivant;
	  switch(List_Struct[s].type)
	     {
	     case StructType.TYPE_explosion: process_explosion(ref List_Struct[s]); break;
	     case StructType.TYPE_smoke: process_smoke(ref List_Struct[s]); break;
	     case StructType.TYPE_starfield: process_starfield(ref List_Struct[s]); break;
	     case StructType.TYPE_starfieldStreched: process_starfield_streched(ref List_Struct[s]); break;
	     case StructType.TYPE_asteroidzone: process_asteroidzone(ref List_Struct[s]); break;
	     case StructType.TYPE_objet_explode: process_objet_explode(ref List_Struct[s]); break;
	     case StructType.TYPE_explosion2: process_explosion2(ref List_Struct[s]); break;
	     case StructType.TYPE_impact: process_impact(ref List_Struct[s]); break;
	     case StructType.TYPE_generator_ground: process_generator_ground(ref List_Struct[s]); break;
	     case StructType.TYPE_light: process_light(ref List_Struct[s]); break;
	     case StructType.TYPE_particule: process_particule(ref List_Struct[s]); break;
	     }
	  s=n;
	  } while (s>=0);
}



/// <summary>
/// Releases every used slot through its type's free_ method, reading each next link before the slot
/// is freed.
/// </summary>
public void FreeAll()
{
int s,n;
    cached=GameController.TheCamera.camera.transform;
    cached_s=GameController.SpriteEffect;

    s=Debut_Struct_Utilise;
	if (s>=0) do
	  {
	  n=List_Struct[s].suivant;
	  switch(List_Struct[s].type)
	     {
	     case StructType.TYPE_explosion: free_explosion(ref List_Struct[s]); break;
	     case StructType.TYPE_smoke: free_smoke(ref List_Struct[s]); break;
	     case StructType.TYPE_starfield: free_starfield(ref List_Struct[s]); break;
	     case StructType.TYPE_starfieldStreched: free_starfield_streched(ref List_Struct[s]); break;
	     case StructType.TYPE_asteroidzone: free_asteroidzone(ref List_Struct[s]); break;
	     case StructType.TYPE_objet_explode: free_objet_explode(ref List_Struct[s]); break;
	     case StructType.TYPE_explosion2: free_explosion2(ref List_Struct[s]); break;
	     case StructType.TYPE_impact: free_impact(ref List_Struct[s]); break;
	     case StructType.TYPE_generator_ground: free_generator_ground(ref List_Struct[s]); break;
	     case StructType.TYPE_light: free_light(ref List_Struct[s]); break;
	     case StructType.TYPE_particule: free_particule(ref List_Struct[s]); break;
	     }
	  s=n;
	  } while (s>=0);
}



}
