/*
 * Flies an object in the hero's path frame. Init starts it 250 below and 300 behind the hero at
 * the hero's maximum forward speed plus 100. Update, unless paused, steers it toward a point 2000
 * ahead of the hero for 15 seconds (250 below for the first 5), then turns it toward a far-off
 * point above and to one side while its speed eases toward double. In range it releases one pooled
 * enemy per second, alternating sides. It deactivates once it is 2000 or more ahead of the hero.
 */
using System;


using UnityEngine;

public class CruiserScript : MonoBehaviour {

	
	private Vector3 pos;
	private Quaternion rot;
	private float cpt;
	private Vector3 dest;
	private float Speed;
	
	float XEscape;
	int NbCurrentDamage;
	
	int CptEnemyGeneration;
	byte EnemySide;
	bool SoundPaused;
	
	private short id_s;
	private ChangeShaderCollider cs;

	float originalvolume;
		
	/// <summary>
	/// Each hit spawns an explosion at the hit point, plays a sound at the cruiser and is counted;
	/// Update turns the count into a flash and score and zeroes it at the end of the frame.
	/// </summary>
	private void ApplyDamage(ColInfo data) {
		Vector3 Pos = data.pos;
        GameController.myStructManager.insert_explosion(Pos, 0.1f, Vector3.zero);
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_explo, 1, 0.5f + UnityEngine.Random.value * 0.5f);
		NbCurrentDamage++;
		
        GameController.Check_Shoot_Accuracy();		
	}

	void Awake() {
		cs = new ChangeShaderCollider(gameObject,
			"cruiser",
			GetInstanceID(),
			ChangeShaderCollider.ShaderType.LITEDDIFFUSE,
			false
		);
		originalvolume = audio.volume;
	}
	
	public void Init() {
		cs.ResetGlobalVar();

		pos = GameController.TheHeros.transform.position;
		// Offset given in path-plane local space, then rotated into world space.
		pos += GameController.TheHeroScript.pathData.pathPlane.localToWorldRotation * new Vector3(0, -250.0f, -300.0f);
		rot = GameController.TheHeroScript.pathData.pathPlane.localToWorldRotation;
		cpt = 0;
		Speed = GameController.TheHeroScript.CurrentMaxSpeedZ + 100;
		// Picks the side the evasion turns toward.
		if (UnityEngine.Random.value > 0.5f) XEscape = 20000;
		else XEscape = -20000;
		
		NbCurrentDamage = 0;
		
		CptEnemyGeneration = 0;
		EnemySide = 0;
		SoundPaused = false;
		audio.volume = originalvolume * GameController.DataOption.SfxVolume;
	}

	// Use this for initialization
	void Start () {
	}
	
// Update is called once per frame
	void Update () {
		if (PauseScript.PauseStatus > 0) {
			if (audio != null && audio.isPlaying) {
				SoundPaused = true;
				audio.Pause();
			}
			return;
		}
		
		if (SoundPaused) {
			SoundPaused = false;
			audio.Play();
		}
		
		float df = GameController.DeltaTimeFloat;
		
		cpt += df;
		
		// Scores 50 once per frame that had any hit, not once per hit: three hits in one frame
		// still give 50.
		if (NbCurrentDamage > 0) {
			cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR, new Color(1,1,1,1), true);
			GameController.Add_Score(50);
			GameController.record_hit_bonus();
			
		} else {
			cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, new Color(1,1,1,1), false);
		}
		Vector3 thecaminit;
		
		thecaminit = GameController.TheHeros.transform.position;
		
		Vector3 rd = (pos - thecaminit);	
		// Puts the offset into path-plane local axes, so z is distance ahead of the hero and y is
		// height above it.
		rd = GameController.TheHeroScript.pathData.pathPlane.worldToLocalRotation * rd;
		if (rd.z > 200 && rd.z < 6000 && GameController.Global_Nb_Enemy < GameController.Maximum_Nb_Enemy)
		{
			// Accumulates whole milliseconds and keeps the remainder: at df 0.016 that is 16 per
			// frame, so an enemy appears every 63 frames.
			CptEnemyGeneration += (int)(df * 1000.0f);
			if (CptEnemyGeneration >= 1000) {
				CptEnemyGeneration -= 1000;
				Vector3 posback;
				if (EnemySide == 0) posback = transform.TransformPoint(new Vector3(100, -25, 147));
				else posback = transform.TransformPoint(new Vector3(-75, -25, 147));
				// Spawn side alternates between the +100 and -75 offsets.
				EnemySide ^= 1;
				
				Vector3 posfront = transform.TransformPoint(new Vector3(0, -25, 147));
				
				// Enemies face from the front point toward their spawn point.
				Quaternion prot = Quaternion.LookRotation(posback - posfront, transform.rotation * Vector3.up);
				
				short con_etype = GameScript.table_enemy[0];
				
				GameObject newe = GameController.GetEnemyFromPool(con_etype);
				if (newe != null) {
					EnemyScript es = newe.GetComponent<EnemyScript>();
					newe.SetActiveRecursively(true);
					es.Init(posback, prot, con_etype, 100, rot * new Vector3(0, 0, Speed), GameController.EnemyTypeDebris[con_etype]);
				}
			}
		}
		
		if (rd.z < 2000) { // Cruiser qui passe, on controle l'evasion du futur missiles
			GameController.Enemy_Extern_Only = 16;
		} else { // Cruiser passé
			gameObject.SetActiveRecursively(false);
			return;
		}
		
		if (cpt < 15) {
			if (cpt < 5) {
				dest = GameController.TheHeros.transform.position;
				dest += GameController.TheHeroScript.pathData.pathPlane.localToWorldRotation * new Vector3(0, -250.0f, 2000.0f);
			} else {
				dest = GameController.TheHeros.transform.position;
				dest += GameController.TheHeroScript.pathData.pathPlane.localToWorldRotation * new Vector3(0, 0, 2000.0f);
			}
			Quaternion destquat = Quaternion.LookRotation(dest - pos, GameController.TheHeroScript.pathData.pathPlane.localToWorldRotation * Vector3.up);
			// Turns toward the target at rate df; evasion below uses a tenth of this.
			rot = Quaternion.Lerp(rot, destquat, 1.0f * df);
			Speed = GameController.TheHeroScript.CurrentMaxSpeedZ + 100;
			if (rd.y < 200 && rd.z < 800) { // CRAsh
				float pw;
				if (rd.z > 0) {
					// Shock strength from distance: rd.z 500 gives 0.5 and rd.z -100 gives 0.4,
					// doubled for the camera.
					pw = (1000 - rd.z) / 1000;
				} else {
					pw = (500 + rd.z) / 1000;
				}
				GameController.TheCameraScript.SetCameraChoc(2.0f * pw, 1);
				rd.y = 200 - rd.y;
				rd.x = 0;
				rd.z = 0;
				rd = GameController.TheHeroScript.pathData.pathPlane.localToWorldRotation * rd;
			}
		}
		else { // Evade
			dest = GameController.TheHeros.transform.position;
			dest += GameController.TheHeroScript.pathData.pathPlane.localToWorldRotation * new Vector3(XEscape, 20000.0f, 1000.0f);
			Quaternion destquat = Quaternion.LookRotation(dest - pos, GameController.TheHeroScript.pathData.pathPlane.localToWorldRotation * Vector3.up);
			rot = Quaternion.Lerp(rot, destquat, 0.1f * df);
			Speed = Mathf.Lerp(Speed, (GameController.TheHeroScript.CurrentMaxSpeedZ + 100) * 2, df * 0.5f);
		}
		
		pos = pos + (rot * (new Vector3(0, 0, Speed * df)));
		
		transform.position = pos;
		transform.rotation = rot;
		
		// Clears the hits so the flash and score last only the frame after they arrive.
		NbCurrentDamage = 0;
	}
}
