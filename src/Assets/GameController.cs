/*
 * Static helpers shared by the game: they play sounds through a pool of 16 audio sources, track
 * shot accuracy, reset the hero for a new or continued game, and adjust score by difficulty. They
 * also apply collected bonuses and place new ones in rings or spirals on the flight path. Other
 * helpers spawn pooled effects (explosions, heat waves, ray strikes, stargates, ray lights) or
 * append new instances to the DynamicObject array. GetAudioChannel writes the shared
 * CurrentAudioSource index, which the playback methods then read, so the two must run back to
 * back. Path-based placement first resolves a path plane through pathManager, then works in that
 * plane's local axes.
 */
using UnityEngine;

public partial class GameController : MonoBehaviour
{
	/// <summary>
	/// Passing true pauses the music and records whether it was actually playing. Passing false
	/// resumes only if that earlier call found it playing, so music that was already stopped stays
	/// stopped.
	/// </summary>
	public static void PauseUnpauseMUSIC(bool v)
	{
		if (v == true) {
			if (AudioSourceMusic.audio.isPlaying == true) {
				AudioSourceMusicPaused = true;
				AudioSourceMusic.audio.Pause();
			} else {
				AudioSourceMusicPaused = false;
			}
		} else {
			if (AudioSourceMusicPaused == true) {
				AudioSourceMusic.audio.Play();
			}
		}
	}

	/// <summary>
	/// First looks for an idle, unlocked source. If every source is busy, it steals one
	/// round-robin, stepping on from the last CurrentAudioSource and skipping locked ones. The mask
	/// with 15 wraps the index, so 15 steps to 0. Returns false only when all 16 sources are
	/// locked.
	/// </summary>
	static bool GetAudioChannel()
	{
		for (int i = 0 ; i < (1 << 4) ; i ++) {
			if (PoolAudioSource[i].audio.isPlaying == false && PoolAudioSourceLocked[i] == false) {
				CurrentAudioSource = i;
				return true;
			}
		}
		int tmp = (1 << 4);
		do {
			CurrentAudioSource ++;
			CurrentAudioSource = CurrentAudioSource & 15;
			tmp --;
		} while (PoolAudioSourceLocked[CurrentAudioSource] == true && tmp > 0);
		// After 16 steps the index is still on a locked source only if every source is locked.
		if (PoolAudioSourceLocked[CurrentAudioSource] == true) {
			return false;
		} 
		return true;
	}

	/// <summary>
	/// Reserves an idle source by marking it locked and returns its index, or -1 when none is free.
	/// Nothing in this file clears the lock.
	/// </summary>
	public static int GetAudioChannelLocked()
	{
		for (int i = 0 ; i < (1 << 4) ; i ++) {
			if (PoolAudioSource[i].audio.isPlaying == false && PoolAudioSourceLocked[i] == false) {
				PoolAudioSourceLocked[i] = true;
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Volume is scaled by the options' SFX volume. The source is placed at the camera position so
	/// the sound plays at the viewer rather than at a point in the world.
	/// </summary>
	public static void PlayExtra2D(AudioClip n, float volume, float pitch)
	{
		if (GetAudioChannel() == true) {
			PoolAudioSource[CurrentAudioSource].audio.clip = n;
			PoolAudioSource[CurrentAudioSource].audio.volume = volume * DataOption.SfxVolume;
			PoolAudioSource[CurrentAudioSource].audio.pitch = pitch;
			PoolAudioSource[CurrentAudioSource].transform.position = TheCamera.transform.position;
			PoolAudioSource[CurrentAudioSource].audio.Play();
		}
	}

	/// <summary>
	/// Uses the given voice directly, with no idle or lock check, and replaces whatever it is
	/// playing. This suits a channel obtained from GetAudioChannelLocked; voice must be 0 to 15.
	/// </summary>
	public static void PlayExtra2D(int voice, AudioClip n, float volume, float pitch)
	{
		PoolAudioSource[voice].audio.clip = n;
		PoolAudioSource[voice].audio.volume = volume * DataOption.SfxVolume;
		PoolAudioSource[voice].audio.pitch = pitch;
		PoolAudioSource[voice].transform.position = TheCamera.transform.position;
		PoolAudioSource[voice].audio.Play();	
	}

	public static void PlayExtra3D(Vector3 pos, AudioClip n, float volume, float pitch)
	{
		// The position is moved into camera space, where z is the distance in front of the camera.
		// Sounds 5000 or more units ahead are dropped before a channel is taken, while sounds
		// behind the camera still play.
		Vector3 u = TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(pos);
		if (u.z >= 5000.0f) {
			return;
		}
		if (GetAudioChannel() == true) {
			PoolAudioSource[CurrentAudioSource].audio.clip = n;
			PoolAudioSource[CurrentAudioSource].audio.volume = volume * DataOption.SfxVolume;
			PoolAudioSource[CurrentAudioSource].audio.pitch = pitch;
			PoolAudioSource[CurrentAudioSource].transform.position = pos;
			PoolAudioSource[CurrentAudioSource].audio.Play();
		}
	}

	public static void Check_Shoot_Accuracy()
	{
		// A hit counts only while a shot window is open, and closing it here means several hits
		// from one window count once.
		if (Heros_stat_shoot_in_progress > 0.0f) {
			Heros_stat_shoot_in_progress = 0.0f;
			Heros_stat_shoot_hit ++;
		}
	}

	public static void Start_Shoot_Accuracy(float delay)
	{
		// Every shot counts toward the total. The open window is stretched to at least delay and
		// is never shortened.
		Heros_stat_shoot_total ++;
		if (Heros_stat_shoot_in_progress < delay) {
			Heros_stat_shoot_in_progress = delay;
   		}
	}

	public static void Init_Debut_Game(bool continue_game)
	{
		Heros_Gold = 0;
		Heros_Score = 0;
		Heros_PowerUp = 0;
		
		Heros_Shield_nb = DataOption.ColdStart_Heros_Shield_nb;
		Heros_Shield = Heros_Shield_nb;
		
		Heros_Energy_nb = DataOption.ColdStart_Heros_Energy_nb;
		Heros_Energy = Heros_Energy_nb;
		
		Heros_Lock_nb = DataOption.ColdStart_Heros_Lock_nb;
		Heros_Lock = Heros_Lock_nb;

		Heros_Skin_Defense = DataOption.ColdStart_Heros_Skin_Defense;
		Heros_Skin_Speed = DataOption.ColdStart_Heros_Skin_Speed;
		Heros_Skin_Weapon = DataOption.ColdStart_Heros_Skin_Weapon;

		SlowMotion = false;
		HalfSlowMotion = false;

		// The first super weapon slot starts at 3 and the other two at 0.
		Heros_Super_Weapon[0] = 3;
		Heros_Super_Weapon[1] = 0;
		Heros_Super_Weapon[2] = 0;

		for (int i = 0 ; i < 32 ; i ++) {
			NmiPresentation[i] = false;
		}			

		J_Level = 10;

		// A new game clears the autosave index. A continued game is flagged only if the stored
		// level is in 0 to 99 and an autosave index is still set after SaveToGame runs.
		if (continue_game == false) {
			DataOption.AutoSaveIndex = -1;
		}
		GameIsAContinueGame = false;
		if (continue_game == true) {
			if (DataOption.J_Level >= 0 && DataOption.J_Level < 100) {
				SaveToGame();
				if (DataOption.AutoSaveIndex >= 0) { // Game Saved exists
					GameIsAContinueGame = true;		//		A Game to be continued
				}
			}
		}
	}

	/// <summary>
	/// Adds a difficulty bonus of 0, 10, 20 or 30 percent, with minimums of 1, 2 and 3, then rounds
	/// the bonus up to a multiple of 5. For example, n = 37 at difficulty 2 gives 740 / 100 = 7,
	/// which rounds to 10, so the result is 47. For difficulty 0 or any unknown value, n comes back
	/// unchanged.
	/// </summary>
	public static int CompenseScore(int n)
	{
		int pts = 0;

		if (n == 0) {
			return 0;
		}

		switch (DataOption.DifficultyLevel){
		case 0:
			break;
		case 1:
			pts = (n * 10) / 100;
			if (pts < 1) {
				pts = 1;
			}
			break;
		case 2:
			pts = (n * 20) / 100;
			if (pts < 2) {
				pts = 2;
			}
			break;
		case 3:
			pts = (n * 30) / 100;
			if (pts < 3) {
				pts = 3;
			}
			break;
		}

		// A bonus of 7 becomes 7 / 5 = 1, then 2, then 10. A bonus already divisible by 5,
		// including 0, is kept.
		if (pts % 5 != 0) {
			pts /= 5;
			pts ++;
			pts *= 5;
		}

		return n + pts;
	}

	public static void Add_Score(int n)
	{
		Heros_Score += n;
	}

	/// <summary>
	/// Adds n exactly as given, the same as Add_Score; no CompenseScore is applied here.
	/// </summary>
	public static void Add_Score_Compensed(int n)
	{
		Heros_Score += n;
	}

	public static void Apply_Bonus(BonusScript.BonusType type)
	{
		// Every bonus picked up counts, including a power bonus taken when already at the cap.
		Heros_stat_bonus_collected ++;

		switch (type) {
			// Shield, life and lock each add 5 and are capped at their current maximums.
			case BonusScript.BonusType.SHIELD:
				Heros_Shield += 5;
				if (Heros_Shield > Heros_Shield_nb) {
					Heros_Shield = Heros_Shield_nb;
				}
				PlayBonus(GCO.SOUND_get_bonus);
				break;
			case BonusScript.BonusType.LIFE:
				Heros_Energy += 5;
				if (Heros_Energy > Heros_Energy_nb) {
					Heros_Energy =	Heros_Energy_nb;
				}
				PlayBonus(GCO.SOUND_get_bonus);
				break;
			case BonusScript.BonusType.LOCK:
				Heros_Lock += 5;
				if (Heros_Lock > Heros_Lock_nb) {
					Heros_Lock = Heros_Lock_nb;
				}
				PlayBonus(GCO.SOUND_get_bonus);
				break;
			case BonusScript.BonusType.GOLD:
				if (J_Level < 10) {
					Heros_Gold += 5;
				} else {
					Heros_Gold += 5;
				}
				// Gold is capped at 999 whatever the level.
				if (Heros_Gold > 999) {
					Heros_Gold = 999;
				}
				PlayBonus(GCO.SOUND_get_bonus);
				break;
			case BonusScript.BonusType.POWER:
				// Power rises to at most 2 and resets the hero's Powerup_Tir. At the cap, the
				// pickup only plays the normal bonus sound.
				if (Heros_PowerUp < 2) {
					Heros_PowerUp ++;
					TheHeroScript.Powerup_Tir = 0;
					PlayComment(GCO.SOUND_powerup);
				} else {
					PlayBonus(GCO.SOUND_get_bonus);
				}
				break;
		}
	}
		
	/// <summary>
	/// Takes an object from the pool for the type. When the pool returns null, nothing spawns and
	/// the spawned-bonus total is left alone. The bonus is initialised before it is activated.
	/// </summary>
	public static void InsertBonus(Vector3 pos, BonusScript.BonusType type, bool shouldmove)
	{
		GameObject	tmp = null;
		BonusScript	dynamic;
		
		switch (type) {
			case BonusScript.BonusType.SHIELD:
				tmp = GetBonusSHIELDFromPool();
				break;
			case BonusScript.BonusType.LIFE:
				tmp = GetBonusLIFEFromPool();
				break;
			case BonusScript.BonusType.LOCK:
				tmp = GetBonusLOCKFromPool();
				break;
			case BonusScript.BonusType.GOLD:
				tmp = GetBonusGOLDFromPool();
				break;
			case BonusScript.BonusType.POWER:
				tmp = GetBonusPOWERFromPool();
				if (tmp != null) {
					// The power-up delay is reset only when a power bonus really appears.
					PowerUp_Delay = 0;
				}
				break;
		}
		
		if (tmp != null) {
			dynamic = tmp.GetComponent<BonusScript>();
			dynamic.Init(pos, type, shouldmove);
			tmp.SetActiveRecursively(true);
			Heros_stat_bonus_total ++;
		}
	}

	/// <summary>
	/// Finds the path plane that lies distance ahead of the hero. The ring centre is shifted to the
	/// hero's relative spot on that plane, pathRelativeXY z and w scaled by the plane radii. Then
	/// nb bonuses are spaced evenly on a circle of radius in the plane's local XY.
	/// </summary>
	public static void InsertBonusCircle(float distance, BonusScript.BonusType type, int nb, float radius, bool shouldmove)
	{
		MovementPathData md = new MovementPathData();
		md.indexToLeftPathPlane = TheHeroScript.pathData.indexToLeftPathPlane;
		pathManager.CalculatePathPlaneAtDistance(ref md, distance + TheHeroScript.pathData.pathPlane.distanceOnPath, 0);
		
		Vector3 pos = md.pathPlane.planeCenter;
		Vector3 off = Vector3.zero;
		off.x = md.pathPlane.radiusX * TheHeroScript.pathRelativeXY.z;
		off.y = md.pathPlane.radiusY * TheHeroScript.pathRelativeXY.w;
				
		pos += md.pathPlane.localToWorldRotation * off;
		
		float start = 0.0f;
		// With nb = 4 the angles are 0, 90, 180 and 270, which give local offsets (0, r), (r, 0),
		// (0, -r) and (-r, 0).
		float step = 360.0f / nb;
		
		for (int i = 0 ; i < nb ; i ++) {
			Vector3 o = Vector3.zero;
			o.x = Mathf.Sin(start * Mathf.Deg2Rad) * radius;
			o.y = Mathf.Cos(start * Mathf.Deg2Rad) * radius;
			
			InsertBonus(pos + (md.pathPlane.localToWorldRotation * o), type, shouldmove);
			start += step;
		}
	}

	/// <summary>
	/// Works like InsertBonusCircle, but the ring is centred on the plane centre plus a fixed
	/// plane-local offset instead of following the hero's position.
	/// </summary>
	public static void InsertBonusCircleCenter(float distance, BonusScript.BonusType type, int nb, float radius, bool shouldmove, Vector3 off)
	{
		MovementPathData md = new MovementPathData();
		md.indexToLeftPathPlane = TheHeroScript.pathData.indexToLeftPathPlane;
		pathManager.CalculatePathPlaneAtDistance(ref md, distance + TheHeroScript.pathData.pathPlane.distanceOnPath, 0);
		
		Vector3 pos = md.pathPlane.planeCenter;
		pos += md.pathPlane.localToWorldRotation * off;

		float start = 0.0f;
		float step = 360.0f / nb;
		
		for (int i = 0 ; i < nb ; i ++) {
			Vector3 o = Vector3.zero;
			o.x = Mathf.Sin(start * Mathf.Deg2Rad) * radius;
			o.y = Mathf.Cos(start * Mathf.Deg2Rad) * radius;
			
			InsertBonus(pos + (md.pathPlane.localToWorldRotation * o), type, shouldmove);
			start += step;
		}	
	}

	public static void InsertBonusCircleCenter(float distance, BonusScript.BonusType type, int nb, float radius, bool shouldmove)
	{
		InsertBonusCircleCenter(distance, type, nb, radius, shouldmove, Vector3.zero);
	}

	/// <summary>
	/// percentage runs from 0 to 100 along the path. Each of nbtotal bonuses turns a further 360 /
	/// nb degrees and moves pasz along the plane's local z. The path data is refreshed after each
	/// step so the next rotation follows the path.
	/// </summary>
	public static void InsertBonusSpirale(float percentage, BonusScript.BonusType type, int nb, float radius, int nbtotal, bool shouldmove, bool fromground, float pasz)
	{
		MovementPathData md = new MovementPathData();
		md.indexToLeftPathPlane = TheHeroScript.pathData.indexToLeftPathPlane;
		pathManager.CalculatePathPlaneAtPathPercentage(ref md, percentage / 100.0f, md.indexToLeftPathPlane);

		Vector3 pos = md.pathPlane.planeCenter;
		
		float start = 0.0f;
		float step = 360.0f / nb;

		Vector3 steps = new Vector3(0.0f, 0.0f, pasz);

		for (int j = 0 ; j < nbtotal ; j ++) {
			Vector3 o = Vector3.zero;
			o.x = Mathf.Sin(start * Mathf.Deg2Rad) * radius;
			o.y = Mathf.Cos(start * Mathf.Deg2Rad) * radius;

			Vector3 p;

			// Setting the centre height to ground + radius + 10 keeps the lowest point of the
			// circle, at 180 degrees where cos is -1, 10 units above the terrain.
			if (fromground == true) {
				float terrainY = TheTerrainScript.GetBaseY(ref pos);
				p = pos;
				p.y = terrainY + radius + 10.0f;
				p += md.pathPlane.localToWorldRotation * o;
			} else {
				p = pos + (md.pathPlane.localToWorldRotation * o);
			}
			InsertBonus(p, type, shouldmove);

			pos += md.pathPlane.localToWorldRotation * steps;
			pathManager.UpdatePathData(ref md, pos);
			start += step;
		}
	}

	public static void InsertBonusPlasmaGun(float progression, Vector3 p, float energy, bool arriving)
	{
		Vector3 tpos;

		// Plasma gun bonuses exist only in Tegra mode.
		if (TegraMode == false) {
			return;
		}
		
		// An arriving bonus is placed on the path at progression / 1000; otherwise it is placed at
		// the given p.
		if (arriving == true) {
			MovementPathData md = new MovementPathData();
			md.indexToLeftPathPlane = TheHeroScript.pathData.indexToLeftPathPlane;
			pathManager.CalculatePathPlaneAtPathPercentage(ref md, progression / 1000.0f, md.indexToLeftPathPlane);
			tpos = md.pathPlane.planeCenter;
		} else {
			tpos = p;
		}

		GameObject objdyn;
		objdyn = FromDynamic(IndexBonusPlasmaGun, 1);
		if (objdyn != null) {
			BonusPlasmaGunScript dynamic;
			dynamic = objdyn.GetComponent<BonusPlasmaGunScript>();
			objdyn.SetActiveRecursively(true);
			dynamic.Init(tpos, energy, arriving);
		}
	}

	public static int InsertDynamic(GameObject prefab, Vector3 pos, Quaternion q, bool active)
	{
		// The index is taken before NbDynamicObject goes up, so the new instance fills the next
		// free slot and that slot is returned.
		int ret = NbDynamicObject ++;
		DynamicObject[ret] = (GameObject) Instantiate(prefab, pos, q);
		if (active == false) {
			DynamicObject[ret].SetActiveRecursively(false);
		}
		return ret;
	}

	public static void InsertCruiser()
	{
		CruiserScript dynamic;

		// The cruiser lives permanently at IndexCruiser and is only reinitialised and shown again
		// here.
		dynamic = DynamicObject[IndexCruiser].GetComponent<CruiserScript>();
		dynamic.Init();
		DynamicObject[IndexCruiser].SetActiveRecursively(true);
	}

	/// <summary>
	/// n from 0 to 3 picks one of four explosion pools; any other n spawns nothing.
	/// </summary>
	public static void InsertNewExplo(Vector3 pos, int n, float time)
	{
		GameObject objdyn = null;
		NewExplosionScript dynamic;
		switch (n) {
		case 0:
			objdyn = FromDynamic(IndexExplo1, 8);
			break;
		case 1:
			objdyn = FromDynamic(IndexExplo2, 8);
			break;
		case 2:
			objdyn = FromDynamic(IndexExplo3, 8);
			break;
		case 3:
			objdyn = FromDynamic(IndexExplo4, 8);
			break;
		}
	
		if (objdyn != null) {
			dynamic = objdyn.GetComponent<NewExplosionScript>();
			objdyn.SetActiveRecursively(true);
			dynamic.Init(pos, time);
		
			// In Tegra mode on the ground, every explosion also makes a heat wave, with scale 200
			// for n = 3 and 20 otherwise. In the air, only n = 3 makes one. InsertHeatWave skips
			// this in shoot-them-up mode.
			if (TegraMode == true) {
				if (MustBeOnGround == true) {
					if (n != 3) {
						InsertHeatWave(pos, Quaternion.identity, 0, 1.6f, 20.0f, 400.0f, Vector3.zero);
					} else {
						InsertHeatWave(pos, Quaternion.identity, 0, 1.6f, 200.0f, 400.0f, Vector3.zero);
					}
				} else {
					if (n == 3) {
						InsertHeatWave(pos, Quaternion.identity, 0, 1.6f, 200.0f, 400.0f, Vector3.zero);
					}
				}
			}
		}
	}

	public static void InsertNewExploDebris(Vector3 pos, float time)
	{
		GameObject objdyn = null;

		objdyn = FromDynamic(IndexExplo5, 8);
		if (objdyn != null) {
			NewExplosionScript dynamic = objdyn.GetComponent<NewExplosionScript>();
			objdyn.SetActiveRecursively(true);
			dynamic.Init(pos, time);
		}
	}

	public static void InsertRayStrike(bool fake)
	{
		GameObject objdyn = null;
		objdyn = FromDynamic(IndexRayStrike, 8);
		if (objdyn != null) {
			RayStrickScript dynamic = objdyn.GetComponent<RayStrickScript>();
			objdyn.SetActiveRecursively(true);
			dynamic.Init(fake);
		}
	}

	public static void InsertHeatWave(Vector3 pos, Quaternion q, int type, float speed, float scale1, float scale2, Vector3 slide)
	{
		if (Heros_Mode_ShootThemUp == true) {
			return;
		}
		
		GameObject objdyn = FromDynamic(IndexHeatWave, 8);
		if (objdyn != null) {
			HeatWaveScript dynamic = objdyn.GetComponent<HeatWaveScript>();
			objdyn.SetActiveRecursively(true);
			dynamic.Init(pos, q, scale1, scale2, type, speed, slide);
		}
	}

	public static void InsertJunk(float percentage)
	{
		// percentage is passed on unscaled here, unlike the other path helpers, which divide by
		// 100 or 1000.
		MovementPathData md = new MovementPathData();
		md.indexToLeftPathPlane = 0;
		pathManager.CalculatePathPlaneAtPathPercentage(ref md, percentage, 0);

		// The remainder by 3 picks one of three junk prefabs.
		int which_junk = Random.Range(0, 512) % 3;

		Vector3 pos = md.pathPlane.planeCenter;
		
		// Shifting by -0.7 radius and then adding a random 0 to 1.4 radius gives a spread of plus
		// or minus 70 percent of each plane radius around the centre.
		pos.x -= md.pathPlane.radiusX * 0.7f;
		pos.y -= md.pathPlane.radiusY * 0.7f;
		pos.x += Random.value * md.pathPlane.radiusX * 1.4f;
		pos.y += Random.value * md.pathPlane.radiusY * 1.4f;
		if (which_junk == 0) {
			DynamicObject[NbDynamicObject ++] = (GameObject) Instantiate(GCO.Junk1Prefab, pos, Quaternion.identity);
		}
		if (which_junk == 1) {		
			DynamicObject[NbDynamicObject ++] = (GameObject) Instantiate(GCO.Junk2Prefab, pos, Quaternion.identity);
		}
		if (which_junk == 2) {
			DynamicObject[NbDynamicObject ++] = (GameObject) Instantiate(GCO.Junk3Prefab, pos, Quaternion.identity);
		}
	}

	public static void InsertStargate(float percentage)
	{
		GameObject objdyn = FromDynamic(IndexStargate, 8);
		if (objdyn != null) {
			StargateScript dynamic = objdyn.GetComponent<StargateScript>();
			dynamic.Init(percentage);
			objdyn.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// The path plane is at percentage / 1000, and the ground height under its centre sets the
	/// base. The beam object and its light are then raised by separate heights above that ground.
	/// </summary>
	public static void InsertRaylight(float percentage, int end, float hauteur_from_ground, float light_hauteur_from_ground, float light_range, float zx, float zy, int intensity)
	{
		GameObject objdyn = FromDynamic(IndexRaylight, 8);
		if (objdyn != null) {
			MovementPathData md = new MovementPathData();
			md.indexToLeftPathPlane = 0;
			pathManager.CalculatePathPlaneAtPathPercentage(ref md, percentage / 1000.0f, 0);

			Vector3 pos = md.pathPlane.planeCenter;
			
			pos.y = TheTerrainScript.GetBaseY(ref pos);
			Vector3 light = pos;
			
			pos.y += hauteur_from_ground;
			light.y += light_hauteur_from_ground;

			RaylightScript dynamic = objdyn.GetComponent<RaylightScript>();
			dynamic.Init(pos, light, light_range, md.pathPlane.localToWorldRotation, end, zx, zx, zy, new Color(1.0f, 1.0f, 0.8f, 1.0f), new Color(1.0f, 1.0f, 0.8f, 1.0f) * 0.5f, new Color(1.0f, 1.0f, 0.8f, 1.0f) * 0.5f, intensity, false);

			objdyn.SetActiveRecursively(true);
		}
	}

	public static void InsertGroundGate()
	{
		// The slot index is read before the counter goes up, so both lines refer to the same new
		// gate.
		DynamicObject[NbDynamicObject] = (GameObject) Instantiate(GCO.GroundGatePrefab, Vector3.zero, Quaternion.identity);
		TheGroundGateScript = DynamicObject[NbDynamicObject ++].GetComponent<GroundGateScript>();
	}

	public void AddOverlay2()
	{
		// A single additive layer is rendered at queue 4002, and its sprite list is reset
		// automatically.
		SpriteRenderer.RenderingParameters[] rp = new SpriteRenderer.RenderingParameters[1];
		rp[0].blending = SpriteRenderer.Blending.Additive;
		rp[0].renderQueue = 4002;
		rp[0].autoResetList = true;

		SpriteOverlay2 = TheCamera2D.AddComponent<SpriteRenderer>();
		SpriteOverlay2.Initialize(SpriteRenderer.CameraType.CameraType2D, 2 * 64, rp, 2);
		SpriteOverlay2.AddInfo(effectsSpriteInfo.spriteInfo, new Texture2D[] {effectstex0});
	}

	/// <summary>
	/// Unity's boolean test skips a component that is missing or already destroyed. The field is
	/// cleared either way, so repeated calls do nothing.
	/// </summary>
	public void RemoveOverlay2()
	{
		if (SpriteOverlay2) {
			DestroyImmediate(SpriteOverlay2);
		}
		SpriteOverlay2 = null;
	}
}
