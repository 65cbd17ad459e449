/*
 * Assembles and drives the hero robot: Awake looks up bone children by name, spawns the chest and
 * rifle prefabs chosen by the GameController skin indices, and parents them under those bones. It
 * also pulls the plasma gun from the shared dynamic pool, creates the shield, ground vortex and
 * two cannons, and sets wrap mode and speed on every animation clip. free_heros undoes that setup.
 * The heros_animation_* helpers wrap the Animation component, and the choisi_etat_* methods switch
 * Etat while resetting the shared counters Cpt, VarF and VarI, choosing an animation and turning
 * the engine on or off through SetEngine. Active_Booster and StartIce/StopIce change booster and
 * freeze state from outside the state methods.
 */
using UnityEngine;

public partial class HeroScript : MonoBehaviour
{
/// <summary>
/// Runs in this order: the bones are found first because the chest, rifle and WeaponOffset all hang
/// off them, and anime must be fetched before the clip setup further down. Bassin is the parent of
/// the chest bone, not a named child.
/// </summary>
private void Awake() {
go = base.gameObject;
	
		DummyChest=GetChild("Chest");
		DummyWeapon=GetChild("Rifle");
		
		LHand=GetChild("LHand");
		
		Head=GetChild("Head");
		Bassin=DummyChest.transform.parent.gameObject;
		
// // // // // // // // // // Choix de tout le hero // // // // // // // // //	
		Chest=null;
		Weapon=null;
		// Fills four slots in each flare array, so ColorFlare and OffsetFlare must hold at least
		// four entries.
		ColorFlare[0] = new Color(1,1,0.2f,1);
		ColorFlare[1] = new Color(1,0.5f,0.2f,1);
		ColorFlare[2] = new Color(0.5f,0.7f,1,1);
		ColorFlare[3] = new Color(1,0.5f,0.7f,1);
		
		OffsetFlare[0] = new Vector3(0.5f,-9.826f,3f);
		OffsetFlare[1] = new Vector3(0.5f,-10.826f,3f);
		OffsetFlare[2] = new Vector3(0.5f,-10.826f,3f);
		OffsetFlare[3] = new Vector3(0.5f,-10.826f,3f);
		
		Vector3 ChestHeroOffset = new Vector3(0,1.29f,-0.71f);
		// Heros_Skin_Speed picks one of four chest prefabs; only values 0 to 3 set Chest, and any
		// other value leaves it null for the parenting below.
		switch ( GameController.Heros_Skin_Speed ) { 
		case 0:
			Chest=(GameObject)Instantiate(GameController.GCO.Chest0Prefab,ChestHeroOffset,Quaternion.identity);
		break;
		case 1:	
			Chest=(GameObject)Instantiate(GameController.GCO.Chest1Prefab,ChestHeroOffset,Quaternion.identity);
		break;
		case 2:
			Chest=(GameObject)Instantiate(GameController.GCO.Chest2Prefab,ChestHeroOffset,Quaternion.identity);
		break;
		case 3:
			Chest=(GameObject)Instantiate(GameController.GCO.Chest3Prefab,ChestHeroOffset,Quaternion.identity);
		break;
		}
		
		// Heros_Skin_Weapon chooses the rifle prefab the same way; all four cases spawn at the
		// same world position.
		switch ( GameController.Heros_Skin_Weapon ) { 
		case 0:
			Weapon=(GameObject)Instantiate(GameController.GCO.Riffle0Prefab,new Vector3(4.25f,-3.17f,1.06f),Quaternion.identity);
		break;
		case 1:	
			Weapon=(GameObject)Instantiate(GameController.GCO.Riffle1Prefab,new Vector3(4.25f,-3.17f,1.06f),Quaternion.identity);
		break;
		case 2:
			Weapon=(GameObject)Instantiate(GameController.GCO.Riffle2Prefab,new Vector3(4.25f,-3.17f,1.06f),Quaternion.identity);
		break;
		case 3:
			Weapon=(GameObject)Instantiate(GameController.GCO.Riffle3Prefab,new Vector3(4.25f,-3.17f,1.06f),Quaternion.identity);
		break;
		}
		
		// Assigning Transform.parent keeps the world position, so each part stays where it was
		// spawned and its offset from the bone is whatever that gap is now.
		Chest.transform.parent=DummyChest.transform;
		Weapon.transform.parent=DummyWeapon.transform;
								 
		// World-space gap between the rifle and its bone, measured right after parenting.
		WeaponOffset=Weapon.transform.position-DummyWeapon.transform.position;
		
		// The plasma gun comes from GameController.DynamicObject and is detached so it no longer
		// follows its former hierarchy.
		PlasmaGun=GameController.DynamicObject[GameController.IndexPlasmaGun];
		// Separation du plasma par rapport au root // 
		PlasmaGun.transform.parent = null;
		
// // // // Activation Script // // // // 
		PlasmaGun.SetActiveRecursively(true);
		// The object is activated briefly only so GetComponentInChildren can find the script,
		// which skips inactive objects; it is deactivated again right after.
		ThePlasmaGunScript = PlasmaGun.GetComponentInChildren<PlasmaGunScript>();
// // // // Desactivation // // // //
		PlasmaGun.SetActiveRecursively(false);
		
		
		// cs is kept for SetEngine, which shows or hides the engine through it.
		cs =  new ChangeShaderCollider(go,"heros",GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSESPECULAR,true );
		
	    // The light is optional; its color is stored only when one exists, and SetEngine tests it
	    // before each use.
	    light = go.GetComponentInChildren<Light>();
	    if (light) {
	      lightbasecolor = light.color;     
	    }
		
		anime=go.GetComponentInChildren<Animation>();
		
		EngineIsOn = true;
		
		// WRAPMODE :
		// 1 : ONCE // 2 : LOOP 
		
		AnimationState anim;
		// Loop is used for continuous motion and idles, Once for one-shot actions, ClampForever
		// holds the last frame, and PingPong plays back and forth. Speed scales playback: 1.5 here
		// plays the fly clip half again as fast, and arrival at 0.3 runs at under a third of
		// speed.
		anim = anime[ANIME_fly]; anim.wrapMode = WrapMode.Loop; anim.speed = 1.5f;
		
		anim = anime[ANIME_death]; anim.wrapMode = WrapMode.Once; anim.speed = 1.0f;
		
		anim = anime[ANIME_arrival]; anim.wrapMode = WrapMode.Once; anim.speed = 0.3f;
		anim = anime[ANIME_flipl]; anim.wrapMode = WrapMode.Once; anim.speed = 1.5f;
		anim = anime[ANIME_flipr]; anim.wrapMode = WrapMode.Once; anim.speed = 1.5f;
		
		anim = anime[ANIME_communication]; anim.wrapMode = WrapMode.Once; anim.speed = 0.9f;
		
		anim = anime[ANIME_shoot]; anim.wrapMode = WrapMode.Once; anim.speed = 4.0f;
		
		anim = anime[ANIME_impactc]; anim.wrapMode = WrapMode.Once; anim.speed = 2.0f;
		anim = anime[ANIME_impactl]; anim.wrapMode = WrapMode.Once; anim.speed = 2.0f;
		anim = anime[ANIME_impactr]; anim.wrapMode = WrapMode.Once; anim.speed = 2.0f;
		anim = anime[ANIME_impactbig]; anim.wrapMode = WrapMode.Once; anim.speed = 2.0f;
		
		anim = anime[ANIME_static1]; anim.wrapMode = WrapMode.Loop; anim.speed = 1.5f;
		anim = anime[ANIME_static_fight]; anim.wrapMode = WrapMode.Loop; anim.speed = 2.0f;
		anim = anime[ANIME_static2]; anim.wrapMode = WrapMode.Loop; anim.speed = 1.5f;
		
		anim = anime[ANIME_run]; anim.wrapMode = WrapMode.Loop; anim.speed = 1.5f;
		anim = anime[ANIME_marche]; anim.wrapMode = WrapMode.Loop; anim.speed = 1.5f;
		anim = anime[ANIME_marche_arriere]; anim.wrapMode = WrapMode.Loop; anim.speed = 1.5f;
		
		anim = anime[ANIME_landing]; anim.wrapMode = WrapMode.Once; anim.speed = 0.4f;
		anim = anime[ANIME_takeoff]; anim.wrapMode = WrapMode.Once; anim.speed = 1f;
		anim = anime[ANIME_endrun]; anim.wrapMode = WrapMode.Once; anim.speed = 1.5f;
		anim = anime[ANIME_releve]; anim.wrapMode = WrapMode.PingPong; anim.speed = 2f;
		
		anim = anime[ANIME_shoot_ground]; anim.wrapMode = WrapMode.Loop; anim.speed = 0.5f;
		
		anim = anime[ANIME_ramasse_bidon]; anim.wrapMode = WrapMode.Once; anim.speed = 2.0f;
		anim = anime[ANIME_static_bidon]; anim.wrapMode = WrapMode.Loop; anim.speed = 1.2f;
		anim = anime[ANIME_marche_bidon]; anim.wrapMode = WrapMode.Loop; anim.speed = 1.2f;
		anim = anime[ANIME_lance_bidon]; anim.wrapMode = WrapMode.Once; anim.speed = 2.0f;
		
		anim = anime[ANIME_impactc_ground]; anim.wrapMode = WrapMode.Once; anim.speed = 1.50f;
		anim = anime[ANIME_impactl_ground]; anim.wrapMode = WrapMode.Once; anim.speed = 1.50f;
		anim = anime[ANIME_impactr_ground]; anim.wrapMode = WrapMode.Once; anim.speed = 1.50f; 
		anim = anime[ANIME_impactbig_ground]; anim.wrapMode = WrapMode.Once; anim.speed = 1.50f;
		
		anim = anime[ANIME_punch1]; anim.wrapMode = WrapMode.Once; anim.speed = 1.50f;
		anim = anime[ANIME_punch2]; anim.wrapMode = WrapMode.Once; anim.speed = 1.50f;
		anim = anime[ANIME_punch3]; anim.wrapMode = WrapMode.Once; anim.speed = 1.50f;
		
		anim = anime[ANIME_kick1]; anim.wrapMode = WrapMode.Once; anim.speed = 2f;
		anim = anime[ANIME_kick2]; anim.wrapMode = WrapMode.Once; anim.speed = 2f;
		anim = anime[ANIME_kick3]; anim.wrapMode = WrapMode.Once; anim.speed = 2f;
		
		// The three punch b clips use ClampForever, so each one freezes on its final pose until
		// another clip replaces it.
		anim = anime[ANIME_punch1b]; anim.wrapMode = WrapMode.ClampForever; anim.speed = 2.5f;
		anim = anime[ANIME_punch2b]; anim.wrapMode = WrapMode.ClampForever; anim.speed = 1f;
		anim = anime[ANIME_punch3b]; anim.wrapMode = WrapMode.ClampForever; anim.speed = 1.5f;
		
		anim = anime[ANIME_punch4b]; anim.wrapMode = WrapMode.Once; anim.speed = 1.5f;
		
		anim = anime[ANIME_charge]; anim.wrapMode = WrapMode.PingPong; anim.speed = 1.3f;
				
		anim = anime[ANIME_spin]; anim.wrapMode = WrapMode.Once; anim.speed = 2f;
		
		anim = anime[ANIME_run_punch]; anim.wrapMode = WrapMode.ClampForever; anim.speed = 1f;
		
		anim = anime[ANIME_ride_bike]; anim.wrapMode = WrapMode.ClampForever; anim.speed = 1f;
		anim = anime[ANIME_static_bike]; anim.wrapMode = WrapMode.ClampForever; anim.speed = 1f;
		
		anim = anime[ANIME_static_skate]; anim.wrapMode = WrapMode.Loop; anim.speed = 1f;
		anim = anime[ANIME_shoot_skate]; anim.wrapMode = WrapMode.ClampForever; anim.speed = 1f;
		anim = anime[ANIME_choc_skate]; anim.wrapMode = WrapMode.ClampForever; anim.speed = 1f;
		
// Starting orientation, later passed to heat waves from StartIce and Active_Booster.
CurrentOrientation = transform.rotation;

FootL=GetChild("LFoot");
FootR=GetChild("RFoot");

	// Foot trails stay off until Active_Booster enables them; either foot may lack a
	// TrailRenderer, so each is checked separately.
	FootLTrail = FootL.GetComponent<TrailRenderer>(); 
	FootRTrail = FootR.GetComponent<TrailRenderer>(); 
	if (FootLTrail!=null) FootLTrail.enabled = false;
	if (FootRTrail!=null) FootRTrail.enabled = false;
							 
	BoosterTrail = false;
	
// // // // Separation du bouclier par rapport au root // 
	TheShield = (GameObject)Instantiate(GameController.GCO.ShieldherosPrefab,new Vector3(0,0,0),Quaternion.identity);
	TheShield.transform.parent = null;
	
	TheShieldScript = TheShield.GetComponent<ShieldEffectScript>();
	TheShieldScript.Owner = this.gameObject;
	TheShieldScript.IsHero = true;
	
	// The radius comes from a child SphereCollider first, then one on this object; without either,
	// Radius is 1 and Center keeps its previous value.
	SphereCollider coll = GetComponentInChildren<SphereCollider>();
	if ( coll  == null )
		coll = GetComponent<SphereCollider>();
	// on va chercher le rayon dans le sphereCollider
	if (coll != null)
	{
		Radius = coll.radius;
		Center = coll.center;
	}
	else
		Radius = 1.0f;
		
	// GVs is the vortex script that choisi_etat_super_em starts.
	GroundVortex = (GameObject)Instantiate(GameController.GCO.GroundVortexPrefab,Vector3.zero,Quaternion.identity);
	GVs = GroundVortex.GetComponent<GroundVortexScript>();
	
		// Both cannons are created up front and kept inactive.
		for (int i=0;i<2;i++) {
			TheCannon[i] = (GameObject)Instantiate(GameController.GCO.HeroCannonPrefab,Vector3.zero,Quaternion.identity);
			TheCannon[i].SetActiveRecursively(false);
		}
	
	// FlechMat uses render queue 4000, after the standard transparent queue of 3000, so anything
	// drawn with it renders after transparent geometry.
	Fleche = new Mesh();
	
	FlechMat = new Material(GameController.GCO.BlendingNoTextureAlpha_shader);
	FlechMat.renderQueue = 4000;
}

/// <summary>
/// Writes pathData into the caller's variable through the ref parameter.
/// </summary>
public void CopyPathData ( ref MovementPathData dest )
{
	dest = pathData;
}

/// <summary>
/// Teardown for Awake: collision is released, the shield's owner is cleared, and the shield, vortex
/// and cannons are destroyed immediately with their references nulled.
/// </summary>
public void free_heros () {
ReleaseVirtualCollision(true);

// // // // Remise a zero du bouclier // // // 
if (TheShieldScript != null) TheShieldScript.Owner = null;
ThePlasmaGunScript = null;
TheShieldScript = null;
DestroyImmediate(TheShield);
DestroyImmediate(GroundVortex); GroundVortex=null; GVs=null;
for (int i=0;i<2;i++) {
	DestroyImmediate(TheCannon[i]); TheCannon[i]=null;
}

TheShield = null;
TheShieldScript = null;

// Parts are detached before destruction; the plasma gun came from the dynamic pool and is only
// detached and dereferenced here, never destroyed.
Weapon.transform.parent = null;
PlasmaGun.transform.parent = null;
Chest.transform.parent = null;

DestroyImmediate(Weapon); 			Weapon = null;
DestroyImmediate(LHand); 			Weapon = null;
DestroyImmediate(FootL); 			FootL = null;
DestroyImmediate(FootR); 			FootR = null;
DestroyImmediate(Chest); 			Chest = null;
DestroyImmediate(Bassin); 			Bassin = null;
DestroyImmediate(Head); 			Head = null;

PlasmaGun = null;
DummyChest=null;
DummyChest=null;

}

/// <summary>
/// Resets the light change counter at first frame.
/// </summary>
void Start () {
cptlightchange = 0;
}

/// <summary>
/// Acts only when the value changes. EngineIsOn is set true in Awake, so an early SetEngine(true)
/// does nothing, and the light and engine visuals always switch together.
/// </summary>
void SetEngine(bool v) {
	if (v != EngineIsOn) {
	EngineIsOn = v;
		if (!v) {
		    if (light)  light.enabled=false;
		    cs.SetVisibleEngine(false);
		} else {
		    if (light) light.enabled=true;
	    	cs.SetVisibleEngine(true);
		}
	}
}

/// <summary>
/// Takes one chopper from the dynamic pool and runs Init before activating it. If the pool returns
/// null, TheChopperScript stays null.
/// </summary>
public void InsertChopper (int progression)
{
	GameObject tho = GameController.FromDynamic ( GameController.IndexChopper, 1 );
	TheChopperScript = null;
	if ( tho != null ) {
		TheChopperScript = tho.GetComponent<ChopperScript>();
		TheChopperScript.Init( progression );
		tho.SetActiveRecursively ( true );
	}
}

/// <summary>
/// Same pattern as InsertChopper for the buggy.
/// </summary>
public void InsertBuggy (int progression)
{
	GameObject tho = GameController.FromDynamic ( GameController.IndexBuggy, 1 );
	TheBuggyScript = null;
	if ( tho != null ) {
		TheBuggyScript = tho.GetComponent<BuggyScript>();
		TheBuggyScript.Init( progression );
		tho.SetActiveRecursively ( true );
	}
}

/// <summary>
/// Same pattern, but it keeps a SkateScript from the object it receives.
/// </summary>
public void InsertSkate (int progression)
{
	GameObject tho = GameController.FromDynamic ( GameController.IndexBuggy, 1 );
	TheSkateScript = null;
	if ( tho != null ) {
		TheSkateScript = tho.GetComponent<SkateScript>();
		TheSkateScript.Init( progression );
		tho.SetActiveRecursively ( true );
	}
}


// // // // ANIMATIONS // // // //

private void heros_animation_flying()
{
	// Each helper below is a fixed cross-fade or play call. The short fades (0.012 to 0.05 s) are
	// used for reactions, and the 0.5 s fades for idles.
	anime.CrossFade(ANIME_fly,0.05f);		
}
private void heros_animation_flip_left()
{
	anime.CrossFade(ANIME_flipl,0.05f);
}
private void heros_animation_flip_right()
{
	anime.CrossFade(ANIME_flipr,0.05f);
}
private void heros_animation_introduction()
{
	// Play with no fade, starting the communication clip at once.
	anime.Play(ANIME_communication);
}
private void heros_animation_shoot()
{
	anime.CrossFade(ANIME_shoot,0.025f);
}
private void heros_animation_shoot_ground()
{
	anime.CrossFade(ANIME_shoot_ground,0.025f);
}
private void heros_animation_impact()
{
	anime.CrossFade(ANIME_impactc,0.025f);
}
private void heros_animation_impactL()
{
	anime.CrossFade(ANIME_impactl,0.025f);
}
private void heros_animation_impactR()
{
	anime.CrossFade(ANIME_impactr,0.025f);
}
private void heros_animation_impact_GROUND()
{
	anime.CrossFade(ANIME_impactc_ground,0.025f);
}
private void heros_animation_impactL_GROUND()
{
	anime.CrossFade(ANIME_impactl_ground,0.025f);
}
private void heros_animation_impactR_GROUND()
{
	anime.CrossFade(ANIME_impactr_ground,0.025f);
}
private void heros_animation_impactBig()
{
	anime.CrossFade(ANIME_impactbig,0.012f);
}
private void heros_animation_impactBig_GROUND()
{
	anime.CrossFade(ANIME_impactbig_ground,0.012f);
}
private void heros_animation_arrival()
{
	anime.CrossFade(ANIME_arrival,0.012f);
}
private void heros_animation_dead()
{
	anime.CrossFade(ANIME_death,0.012f);
}
private void heros_animation_static_bidon()
{
	anime.CrossFade(ANIME_static_bidon,0.5f);
}
private void heros_animation_static1()
{
	anime.CrossFade(ANIME_static1,0.5f);
}

private void heros_animation_static_punch() {
	anime.CrossFade ( ANIME_static_fight, 0.1f );
}	

private void heros_animation_static2()
{
	anime.CrossFade(ANIME_static2,0.5f);
}
private void heros_animation_static1_fast() 
{
	anime.CrossFade(ANIME_static1,0.1f);
}
private void heros_animation_static2_fast()
{
	anime.CrossFade(ANIME_static2,0.1f);
}
private void heros_animation_static1_fast_cut() 
{
	// Stop followed by Play makes an instant cut with no blend from the previous pose.
	anime.Stop();
	anime.Play(ANIME_static1);
}
private void heros_animation_static2_fast_cut()
{
	anime.Stop();
	anime.Play(ANIME_static2);
}
private void heros_animation_static1_queued()
{
	// CrossFadeQueued waits for the current clips to finish before fading in the idle.
	anime.CrossFadeQueued(ANIME_static1,0.2f);
}
private void heros_animation_static2_queued()
{
	anime.CrossFadeQueued(ANIME_static2,0.2f);
}
private void heros_animation_static_after_landing_queued()
{
	// A one second queued fade blends the landing into the idle more slowly than the 0.2 s
	// variants.
	anime.CrossFadeQueued(ANIME_static1,1f);
}
private void heros_animation_run()
{
	anime.CrossFade(ANIME_run,0.2f);
}
private void heros_animation_marche()
{
	anime.CrossFade(ANIME_marche,0.2f);
}
private void heros_animation_marche_bidon()
{
	anime.CrossFade(ANIME_marche_bidon,0.2f);
}
private void heros_animation_ramasse_bidon()
{
	anime.CrossFade(ANIME_ramasse_bidon,0.2f);
}
private void heros_animation_lance_bidon()
{
	anime.CrossFade(ANIME_lance_bidon,0.2f);
}
private void heros_animation_marche_arriere()
{
	anime.CrossFade(ANIME_marche_arriere,0.2f);
}
private void heros_animation_landing()
{
	anime.CrossFade(ANIME_landing,0.012f);
}
private void heros_animation_takeoff()
{
	anime.CrossFade(ANIME_takeoff,0.012f);
}
private void heros_animation_endrun()
{
	anime.CrossFade(ANIME_endrun,0.1f);
}
private void heros_animation_run_punch()
{
	anime.CrossFade(ANIME_run_punch,0.1f);
}
private void heros_animation_releve()
{
	anime.CrossFade(ANIME_releve,0.2f);
}
private void heros_animation_punch1()
{
	// The first punch of a combo stops and samples every clip before playing, so it starts from a
	// hard cut; punch2 and punch3 then cross-fade from it.
	anime.Stop();
	anime.Sample();
	anime.Play(ANIME_punch1);
}
private void heros_animation_punch2()
{
	anime.CrossFade(ANIME_punch2,0.3f);
}
private void heros_animation_punch3()
{
	anime.CrossFade(ANIME_punch3,0.3f);
}
private void heros_animation_punch1b()
{
	// Same hard start as punch1, applied to the b combo.
	anime.Stop();
	anime.Sample();
	anime.Play(ANIME_punch1b);
}
private void heros_animation_punch2b()
{
	anime.CrossFade(ANIME_punch2b,0.05f);
}
private void heros_animation_punch3b()
{
	anime.CrossFade(ANIME_punch3b,0.1f);
}
private void heros_animation_punch4b()
{
	anime.CrossFade(ANIME_punch4b,0.1f);
}
private void heros_animation_kick1()
{
	// Same hard start for the first kick.
	anime.Stop();
	anime.Sample();
	anime.Play(ANIME_kick1);
}
private void heros_animation_kick2()
{
	anime.CrossFade(ANIME_kick2,0.1f);
}
private void heros_animation_kick3()
{
	anime.CrossFade(ANIME_kick3,0.1f);
}
private void heros_animation_charge()
{
	anime.CrossFade(ANIME_charge,0.1f);
}
private void heros_animation_ride_bike()
{
	anime.CrossFade(ANIME_ride_bike,0.1f);
}
private void heros_animation_static_bike()
{
	anime.CrossFade(ANIME_static_bike,0.1f);
}
private void heros_animation_static_skate()
{
	anime.CrossFade(ANIME_static_skate,0.5f);
}
private void heros_animation_choc_skate()
{
	anime.CrossFade(ANIME_choc_skate,0.012f);
}
private void heros_animation_shoot_skate()
{
	anime.CrossFade(ANIME_shoot_skate,0.025f);
}

public void StopIce ()
{
// Clearing HeroFrozen ends the freeze; the ice effect is stopped and dropped only when one is
// held.
HeroFrozen = 0;
if (TheHeroIceScript!=null) {
	TheHeroIceScript.Stop();
	TheHeroIceScript = null;
}
}

/// <summary>
/// Only starts when not already frozen, so hits during a freeze do not restart it. It sets
/// HeroFrozen to 3, pushes Speed.z to -100 and tints the sky and main light cyan.
/// </summary>
private void StartIce() {
	if (HeroFrozen<=0) {
		GameController.PlayExtra3D ( this.transform.position,GameController.GCO.SOUND_choc,0.5f,1.00f);
		HeroFrozen=3f;
		Speed.z=-100f;
		GameController.SkySphereAjoutColor = new Color(0,4,4,1);
		GameController.MainLight.light.color = new Color(0,3,3,1);
		if (GameController.TegraMode) {
			// The heat wave is added only in TegraMode.
			GameController.InsertHeatWave ( this.transform.position,CurrentOrientation,4,2f,MinDistanceRamasse,200f,Vector3.zero );
		}
		// The ice effect is taken from the pool once and reused, with Init called on every freeze.
		if (TheHeroIceScript==null) {
			GameObject ice = GameController.FromDynamic ( GameController.IndexHeroIce, 1 );					
			TheHeroIceScript=ice.GetComponent<HeroIceScript>();
		}
		if (TheHeroIceScript!=null) {
			TheHeroIceScript.Init();
		}
	}
}

/// <summary>
/// Does nothing in the listed states, which cover the intros, win, dead, time out and the special
/// attacks.
/// </summary>
public void Active_Booster ( Vector3 pos, Quaternion q, float pathdistance ) {

if ( (Etat == StateRobot.ETAT_ROBOT_INTRODUCTION_GAGNE) ||
	 (Etat == StateRobot.ETAT_ROBOT_EXTRA_LASER) ||
     (Etat == StateRobot.ETAT_ROBOT_INTRODUCTION) ||  
	 (Etat == StateRobot.ETAT_ROBOT_INTRODUCTION_BOSS) ||
	 (Etat == StateRobot.ETAT_ROBOT_SUPER_EM) ||
	 (Etat == StateRobot.ETAT_ROBOT_CHOOSE_WEAPON) ||
	 (Etat == StateRobot.ETAT_ROBOT_SUPER_LIGHTNING) ||
	 (Etat == StateRobot.ETAT_ROBOT_MEGABOMB) ||
	 (Etat == StateRobot.ETAT_ROBOT_MORT) ||
	 (Etat == StateRobot.ETAT_ROBOT_TIME_OUT) 
	 ) {
		 return;
}


// Otherwise it resets the hit bonus, stores the booster's position, rotation and path distance,
// and sets Booster_Energy to 3000.
GameController.reset_hit_bonus();

BoosterPos      = pos;
BoosterQuat     = q;
BoosterDistance = pathdistance;
		  
Booster_Energy = 3000;

BoosterText = 0;

// The booster sound replaces the current clip at volume and pitch 1.
audio.clip = GameController.GCO.SOUND_booster;
audio.volume = 1;
audio.pitch = 1;
audio.Play();
	
// LANCER L'AFFICHAGE DES ANNEAUX SOUS LES PIEDS DU HEROS

if (!BoosterTrail) {
	// BoosterTrail stops the foot trails from being enabled again on repeated pickups.
	if (FootLTrail!=null) FootLTrail.enabled = true;
	if (FootRTrail!=null) FootRTrail.enabled = true;
	BoosterTrail = true;
}

if ( GameController.TegraMode ) {
	GameController.InsertHeatWave ( this.transform.position,CurrentOrientation,4,0.25f,MinDistanceRamasse,400f,Vector3.zero );
}


}

// // // // ETATS // // // //

private void choisi_etat_introduction()
{
// VarF[0..5] hold cumulative thresholds alternating steps of 90 and 10: 0, 90, 100, 190, 200, 290.
// IntroText_voice -1 means no voice has been chosen yet.
Cpt = 0;
Etat = StateRobot.ETAT_ROBOT_INTRODUCTION;
heros_animation_introduction();

VarF[0] = 0;
VarF[1] = VarF[0]+90;
VarF[2] = VarF[1]+10;
VarF[3] = VarF[2]+90;
VarF[4] = VarF[3]+10;
VarF[5] = VarF[4]+90;

IntroText_cpt = 0;
IntroText_phase = 0;
IntroText_voice = -1;

SetEngine(false);
}

public void choisi_etat_introduction_gagne()
{
// Clears booster energy, damage flags, cannon, ice and the plasma gun before the win arrival
// plays. Ice and the gun are cleared only when active.
Cpt = 0;
Booster_Energy = 0;

CurrentDamage=0;
CurrentDamageEject=false;
CurrentDamageFlamme=false;
CurrentDamageSlowMotion=false;

StopCannon();

if (HeroFrozen>0f) StopIce();

if (PlasmaGunEnergy>0) SetPlasmaGun(false,0);

Etat = StateRobot.ETAT_ROBOT_INTRODUCTION_GAGNE;

GameController.PlayMusic(GameController.MUSIC.MUSIC_none,false);
heros_animation_arrival();

// Scratch values for the win state: VarF[0] starts at 100, while VarF[1] and VarI[0] start at 0.
VarF[0] = 100;
VarF[1] = 0;

VarI[0] = 0;

SetEngine(false);
}

/// <summary>
/// Half slow motion, charge animation and the ground vortex start together; invincibility and
/// booster energy are zeroed.
/// </summary>
public void choisi_etat_super_em()
{
Cpt = 0;
GameController.HalfSlowMotion = true;
Etat = StateRobot.ETAT_ROBOT_SUPER_EM;
VarF[0] = 0;
heros_animation_charge();
GVs.StartVortex();
Invicible = 0;
Booster_Energy = 0;
}

/// <summary>
/// Same entry as super EM but without the vortex.
/// </summary>
public void choisi_etat_super_lightning()
{
Cpt = 0;
GameController.HalfSlowMotion = true;
Etat = StateRobot.ETAT_ROBOT_SUPER_LIGHTNING;
VarF[0] = 0;
heros_animation_charge();
Invicible = 0;
Booster_Energy = 0;
}

/// <summary>
/// Full slow motion while choosing. VarF[1..4] start at -400, VarF[5] at 12 and VarF[7] at 0. Choix
/// -1 means nothing is chosen yet, and CurrentChoix starts at 3.
/// </summary>
private void choisi_etat_choose_weapon()
{
Cpt = 0;
GameController.SlowMotion = true;
Etat = StateRobot.ETAT_ROBOT_CHOOSE_WEAPON;
VarF[0] = 0;
VarF[1] = -400;
VarF[2] = -400;
VarF[3] = -400;
VarF[4] = -400;
VarF[5] = 12;

VarF[7] = 0;

// On the ground the pose cuts to the idle; in the air it fades to flying.
if (OnGround) {
heros_animation_static2_fast_cut();
} else {
heros_animation_flying();
}
Invicible = 0;
Booster_Energy = 0;

Choix = -1;
CurrentChoix = 3;

GameController.SetHalfMusicVolume();

	GameController.PlayExtra2D ( GameController.GCO.SOUND_get_bonus2,2,1);
}

/// <summary>
/// Returns false and changes nothing when the hero has no energy or either slow motion mode is
/// already on. Otherwise it enters the boss intro and returns true.
/// </summary>
public bool choisi_etat_introduction_boss()
{
	if ( GameController.Heros_Energy <= 0 )
		return false;
		
	if ( GameController.SlowMotion )
		return false;
		
	if ( GameController.HalfSlowMotion )
		return false;
		
	Cpt = 0;
	GameController.SlowMotion = true;
	Etat = StateRobot.ETAT_ROBOT_INTRODUCTION_BOSS;
	VarF[0] = 0;
	VarF[1] = 1000;
	VarF[2] = 0;
	VarF[3] = 4;
	

	if (OnGround) {
	heros_animation_static2_fast_cut();
	} else {
	heros_animation_flying();
	}
	Invicible = 0;
	Booster_Energy = 0;
	
	GameController.PlayMusic(GameController.MUSIC.MUSIC_none,false);
	
	// The door sound plays twice with different last arguments, 0.50 and 0.75.
	GameController.PlayExtra3D ( base.transform.position,GameController.GCO.SOUND_door,1f,0.50f);
	GameController.PlayExtra3D ( base.transform.position,GameController.GCO.SOUND_door,1f,0.75f);
	
	return true;
}

private void choisi_etat_flying()
{
Cpt=0;
Etat = StateRobot.ETAT_ROBOT_FLYING;
heros_animation_flying();
SetEngine(true);
}

/// <summary>
/// Returns true when a run counter is still active in the same direction, without restarting it.
/// Otherwise it restarts CptCourse at 450 for dir and returns false. For example, dir 1 while
/// CptCourse is 200 and the direction is 1 returns true; dir -1 resets the counter to 450 and
/// returns false.
/// </summary>
private bool new_cpt_course(int dir)
{
if (CptCourse>0) {
	if (CptCourseDirection==dir) return true;
}
CptCourseDirection = dir;
CptCourse = 450;
return false;
}

private void choisi_etat_static_punch()
{
// Enters the fight idle with the engine off.
Cpt=0;
Etat = StateRobot.ETAT_ROBOT_STATIC_PUNCH;
heros_animation_static_punch();
SetEngine(false);
}

private void choisi_etat_static()
{
Cpt=0;

// A positive StaticFightCpt diverts to the fight idle. Otherwise one of the two idle animations is
// picked at even odds, and the engine is turned off on both paths.
if ( StaticFightCpt > 0.0f ) {
	choisi_etat_static_punch ();
}
else {
	Etat = StateRobot.ETAT_ROBOT_STATIC;
	if (Random.value > 0.5f) heros_animation_static1();
	else heros_animation_static2();

	SetEngine(false);	
}

}

}
