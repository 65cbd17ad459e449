/*
 * Drives a ground enemy that drops in near the hero, settles, then alternates between pausing and
 * rolling toward points picked around the hero until damage destroys it. Update runs a state
 * machine (arrive, static, roule, dead) and then moves the object by its orientation and speed,
 * applies gravity and terrain height, spins the "Boule" child, and manages a looping audio
 * channel, a pooled virtual collision and a missile lock. Init must run before Update to reset
 * state and counters and to place the enemy high above its first destination. ApplyDamage lowers
 * Life and calls ExploseMe, which sets the dead state so that the next Update calls DeleteNMI to
 * release everything and deactivate the object.
 */
using System;
using UnityEngine;

public class L5EnemyballScript : MonoBehaviour
{
	/// <summary>
	/// arrive falls until landing, static waits a random delay, roule rolls toward Destination,
	/// dead cleans up on the next Update.
	/// </summary>
	public enum StateEnemy
	{
		ETAT_arrive = 0,
		ETAT_roule = 1,
		ETAT_static = 2,
		ETAT_dead = 3
	}

	public int SprName = 11;

	public int Force = 10;

	public int StartLife = 30;

	public float RangeAttackNear = 50f;

	public float RangeAttackFar = 100f;

	public float OffsetY;

	public float OffsetZ;

	private int Life;

	private L5EnemyballScript.StateEnemy Etat;

	private int DebrisID = -1;

	private ChangeShaderCollider cs;

	private Vector3 Speed;

	private Quaternion CurrentOrientation;

	private Quaternion ExtraRotation;

	private int Cpt;

	/// <summary>
	/// pathData follows the enemy's own path position; pathDataDestination is refreshed for
	/// Destination in calcul_destination.
	/// </summary>
	private MovementPathData pathData = default(MovementPathData);

	private MovementPathData pathDataDestination = default(MovementPathData);

	/// <summary>
	/// LockIndex and LockID are -1 while no missile lock slot is held.
	/// </summary>
	private int LockIndex;

	private int LockID;

	private GameObject VC;

	private VirtualCollisionScript VCs;

	/// <summary>
	/// Frame countdown: it is set to 3 while rolling fast, so the virtual collision stays active
	/// for 3 more Updates after that stops.
	/// </summary>
	private int NeedActiveCollision;

	private float BaseY;

	private float Gravity;

	private float Radius;

	private Vector3 Center;

	/// <summary>
	/// -1 while no pooled audio channel is held.
	/// </summary>
	private int ChannelLocked;

	private int FlashCpt;

	/// <summary>
	/// VarF[0] is the static wait timer and VarF[1] the roll time limit, both in seconds.
	/// </summary>
	private float[] VarF = new float[8];

	private int[] VarI = new int[8];

	private int Progression;

	private float TargetDistance;

	private float TargetAngle;

	private Vector3 Destination;

	private bool FeetOnGround;

	private bool AlreadyCounted;

	private bool IsVisible;

	private GameObject Boule;

	private float rot;

	private int Optim;

	/// <summary>
	/// Climbs to the root of the touching object and sends it the world-space collider centre and
	/// radius, plus a trailing 0, as a float[5]; DontRequireReceiver keeps roots without a
	/// LevelOBJCollision handler from raising an error.
	/// </summary>
	private void OnTriggerStay(Collider other)
	{
		Transform root;
		for (root = other.transform; (bool)root.parent; root = root.parent)
		{
		}
		float[] array = new float[5];
		Vector3 vector = base.transform.TransformPoint(Center);
		array[0] = vector.x;
		array[1] = vector.y;
		array[2] = vector.z;
		array[3] = Radius;
		array[4] = 0f;
		root.gameObject.SendMessage("LevelOBJCollision", array, SendMessageOptions.DontRequireReceiver);
	}

	private void ExploseMe(Vector3 pos)
	{
		// The pos argument is overwritten, so effects always start from the collider centre.
		pos = base.transform.TransformPoint(Center);
		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white);
		GameController.myStructManager.insert_explosion(pos, 0.1f, Vector3.zero);
		float baseY = GameController.TheTerrainScript.GetBaseY(ref pos);
		Vector3 position = pos;
		// The explosion sprite is raised to terrain height so it never starts underground.
		if (position.y < baseY)
		{
			position.y = baseY;
		}
		if (UnityEngine.Random.value > 0.5f)
		{
			GameController.InsertNewExplo(position, 0, 3f);
		}
		else
		{
			GameController.InsertNewExplo(position, 2, 3f);
		}
		GameController.PlayExtra3D(pos, GameController.GCO.SOUND_explo, 1f, 0.5f + UnityEngine.Random.value * 0.5f);
		GameController.Add_Score(100);
		GameController.TheCameraScript.SetCameraChoc3D(pos, 2f, 2f);
		Etat = L5EnemyballScript.StateEnemy.ETAT_dead;
		position.y += 2f;
		base.transform.position = position;
		// Enemies with a debris type break apart; the rest are just hidden.
		if (DebrisID >= 0)
		{
			cs.ExplodeWithDebrisGeneratorGROUND(base.transform, DebrisID, GameController.CurrentLevelTintExploded);
		}
		else
		{
			cs.SetVisible(false);
		}
		cs.ActiveNoneCollider();
		Cpt = 100;
	}

	/// <summary>
	/// The low 7 bits of force are damage; bit 512 also kills outright and bit 256 is dropped.
	/// Example: 600 becomes 88 with Life set to 0, so Life ends at -88 and the enemy explodes; 300
	/// becomes 44 damage.
	/// </summary>
	private void ApplyDamage(ColInfo data)
	{
		if (Life > 0)
		{
			GameController.Check_Shoot_Accuracy();
			int num = data.force;
			if (num >= 512)
			{
				num -= 512;
				Life = 0;
			}
			if (num >= 256)
			{
				num -= 256;
			}
			num &= 0x7F;
			Life -= num;
			if (Life <= 0)
			{
				Vector3 position = data.pos;
				ExploseMe(position);
				GameController.Heros_stat_nmi_destroyed++;
				free_channel_locked();
				return;
			}
			// A hit that does not kill flashes white for 3 frames (FlashCpt counts down in
			// Update), sets Speed.z to -100 while facing the hero so the ball is knocked back, and
			// hops it upward with a vertical speed of 50 to 99.
			cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR, Color.white);
			FlashCpt = 3;
			Speed.z = -100f;
			CurrentOrientation = Quaternion.LookRotation(GameController.TheHeros.transform.position - base.transform.position);
			Gravity = UnityEngine.Random.Range(50, 100);
			GameController.record_hit_bonus();
			GameController.Add_Score(10);
			GameController.TheCameraScript.SetCameraChoc3D(data.pos, 1f, 1f);
		}
	}

	/// <summary>
	/// Radius and Center come from a sphere collider on a child or on this object; without one,
	/// Radius is 1 and Center stays zero.
	/// </summary>
	private void Awake()
	{
		cs = new ChangeShaderCollider(base.gameObject, "ball", GetInstanceID(), ChangeShaderCollider.ShaderType.LITEDDIFFUSE);
		SphereCollider sphereCollider = GetComponentInChildren<SphereCollider>();
		if (sphereCollider == null)
		{
			sphereCollider = GetComponent<SphereCollider>();
		}
		if (sphereCollider != null)
		{
			Radius = sphereCollider.radius;
			Center = sphereCollider.center;
		}
		else
		{
			Radius = 1f;
		}
		IsVisible = false;
		Boule = GameController.GetChild(base.gameObject, "Boule");
	}

	private void smoke(bool force)
	{
		// Unless forced, smoke is emitted only on frames whose display counter matches Optim in
		// the low 2 bits, one frame in four.
		if ((GameController.VblCounter_Display & 3) == (Optim & 3) || force)
		{
			Vector3 position = base.transform.position;
			position.y = BaseY;
			position.x += UnityEngine.Random.Range(-10, 10);
			position.z += UnityEngine.Random.Range(-10, 10);
			float num = 0.1f + UnityEngine.Random.value * 0.2f;
			GameController.myStructManager.insert_smoke_color(position, num, num, new Vector3(0f, 20f, 0f), 0f, 1, new Color(0.5f, 0.5f, 0.5f), new Color(0f, 0f, 0f));
		}
	}

	/// <summary>
	/// With a 40% chance TargetDistance is 0, so the ball heads straight for the hero's lead point.
	/// </summary>
	private void choose_new_destination()
	{
		TargetDistance = UnityEngine.Random.Range(RangeAttackNear, RangeAttackFar);
		if (UnityEngine.Random.value > 0.6f)
		{
			TargetDistance = 0f;
		}
		float targetAngle = TargetAngle;
		do
		{
			// Redraws the angle in the -70..69 degree range until it differs from the previous one
			// by at least 10 degrees.
			TargetAngle = (float)UnityEngine.Random.Range(0, 140) - 70f;
		}
		while (Mathf.Abs(TargetAngle - targetAngle) < 10f);
		VarF[1] = (float)UnityEngine.Random.Range(2, 3);
	}

	/// <summary>
	/// Rotates the hero's flattened forward by TargetAngle and goes TargetDistance along it, then
	/// adds the hero position plus a lead of twice the hero's forward speed. Example: angle 30,
	/// distance 80, hero speed 50 gives a point 80 units out, 30 degrees off the hero's heading,
	/// shifted 100 units ahead.
	/// </summary>
	private void calcul_destination()
	{
		Vector3 vector = Vector3.forward * 200f;
		Vector3 vector2 = GameController.TheHeros.transform.rotation * vector;
		vector2.y = 0f;
		Quaternion quaternion = Quaternion.LookRotation(vector2);
		quaternion *= Quaternion.AngleAxis(TargetAngle, Vector3.up);
		float targetDistance = TargetDistance;
		Destination = quaternion * new Vector3(0f, 0f, targetDistance);
		Vector3 vector3 = new Vector3(0f, 0f, GameController.TheHeroScript.Speed.z * 2f);
		// A reversing hero adds no lead.
		if (vector3.z < 0f)
		{
			vector3.z = 0f;
		}
		Destination += GameController.TheHeros.transform.position + GameController.TheHeroScript.CurrentOrientation * vector3;
		// The point is kept 30 units inside the gates, pulled back onto the path when it collides,
		// and then set to terrain height.
		GameController.TheGroundGateScript.ClampGate(ref Destination, 30f);
		GameController.TheGroundGateScript.ClampGateStart(ref Destination, 30f);
		GameController.pathManager.UpdatePathData(ref pathDataDestination, Destination);
		Vector3 position = Destination;
		if (GameController.pathManager.CollidePathInfoSimpleGROUND(pathDataDestination, ref position, 0.8f) > 0)
		{
			Destination = position;
		}
		Destination.y = GameController.TheTerrainScript.GetBaseY(ref Destination);
	}

	/// <summary>
	/// A hero on a vehicle gets a target 1000 units away within about 5 degrees of its heading; on
	/// foot it is twice RangeAttackFar within about 50 degrees.
	/// </summary>
	private void choose_destination_arrive()
	{
		if (GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
		{
			TargetDistance = 1000f;
		}
		else
		{
			TargetDistance = RangeAttackFar * 2f;
		}
        TargetAngle = ((!GameController.TheHeroScript.OnBike && !GameController.TheHeroScript.OnBuggy && !GameController.TheHeroScript.OnSkate) ? ((float)UnityEngine.Random.Range(0, 100) - 50f) : ((float)UnityEngine.Random.Range(0, 10) - 5f));
		calcul_destination();
	}

	public void Init()
	{
		DebrisID = GameController.EnemyTypeDebris[13];
		cs.ResetGlobalVar();
		GameController.Heros_stat_nmi_total++;
		// Both path records must be copied from the hero before choose_destination_arrive, which
		// updates pathDataDestination.
		GameController.TheHeroScript.CopyPathData(ref pathData);
		GameController.TheHeroScript.CopyPathData(ref pathDataDestination);
		Progression = (int)(pathData.pathPlane.percentage * 1000f);
		choose_destination_arrive();
		Vector3 position = Destination;
		Speed = Vector3.zero;
		Gravity = 0f;
		Cpt = 0;
		VarF[0] = 0f;
		Etat = L5EnemyballScript.StateEnemy.ETAT_arrive;
		if (!GameController.TheHeroScript.OnBike && !GameController.TheHeroScript.OnBuggy && !GameController.TheHeroScript.OnSkate)
		{
			// Spawns 500 to 600 units above Destination on foot, or 100 above on a vehicle, and
			// falls under gravity in the arrive state.
			position.y += 500f + UnityEngine.Random.value * 100f;
		}
		else
		{
			position.y += 100f;
		}
		base.transform.position = position;
		cs.SetVisible(true);
		cs.ActiveNormalCollider();
		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white);
		Life = StartLife;
		FeetOnGround = false;
		LockID = -1;
		LockIndex = -1;
		ExtraRotation = Quaternion.identity;
		VC = null;
		VCs = null;
		NeedActiveCollision = 0;
		GameController.Global_Nb_Enenmy_Ground++;
		AlreadyCounted = false;
		ChannelLocked = -1;
		IsVisible = cs.IsVisible();
		Boule.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		rot = 0f;
		Optim = GameController.OptimEnemy & 7;
	}

	/// <summary>
	/// AlreadyCounted makes sure the ground enemy counters are adjusted only once, even if this
	/// runs again.
	/// </summary>
	private void DeleteNMI()
	{
		if (LockIndex >= 0)
		{
			GameController.MissileLockSystem.DeleteLock(LockIndex, LockID);
			LockIndex = -1;
		}
		if ((bool)VC)
		{
			VC.SetActiveRecursively(false);
		}
		VC = null;
		VCs = null;
		free_channel_locked();
		if (!AlreadyCounted)
		{
			AlreadyCounted = true;
			GameController.Global_Nb_Enenmy_Ground--;
			GameController.EnemyCountedGround++;
		}
		base.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// The previous channel value tells a fresh acquisition, which sets up and starts the looping
	/// turbine clip, apart from later frames, which only move and repitch it. If the pool has no
	/// free channel, nothing plays and the next call tries again.
	/// </summary>
	private void update_channel_locked(float pitch)
	{
		int channelLocked = ChannelLocked;
		if (ChannelLocked < 0)
		{
			ChannelLocked = GameController.GetAudioChannelLocked();
		}
		if (ChannelLocked >= 0)
		{
			if (pitch > 3f)
			{
				pitch = 3f;
			}
			if (channelLocked < 0)
			{
				GameController.PoolAudioSource[ChannelLocked].audio.clip = GameController.GCO.SOUND_turbine;
				GameController.PoolAudioSource[ChannelLocked].audio.pitch = pitch;
				GameController.PoolAudioSource[ChannelLocked].audio.volume = 0.5f * GameController.DataOption.SfxVolume;
				GameController.PoolAudioSource[ChannelLocked].audio.loop = true;
				GameController.PoolAudioSource[ChannelLocked].transform.position = base.transform.position;
				GameController.PoolAudioSource[ChannelLocked].audio.Play();
			}
			else
			{
				GameController.PoolAudioSource[ChannelLocked].transform.position = base.transform.position;
				GameController.PoolAudioSource[ChannelLocked].audio.pitch = pitch;
			}
		}
	}

	/// <summary>
	/// Clearing the PoolAudioSourceLocked flag returns the channel to the pool.
	/// </summary>
	private void free_channel_locked()
	{
		if (ChannelLocked >= 0)
		{
			GameController.PoolAudioSource[ChannelLocked].audio.Stop();
			GameController.PoolAudioSource[ChannelLocked].audio.loop = false;
			GameController.PoolAudioSourceLocked[ChannelLocked] = false;
			ChannelLocked = -1;
		}
	}

	private void Update()
	{
		// flag asks for a missile lock, flag2 draws the shadow, and flag3 makes the ball face the
		// hero rather than Destination.
		bool flag = false;
		bool flag2 = false;
		float alpha = 10f;
		bool flag3 = true;
		float deltaTimeFloat = GameController.DeltaTimeFloat;
		Vector3 position = base.transform.position;
		if (Life > 0)
		{
			// Destination is recomputed every frame while alive, so targets follow the moving
			// hero.
			calcul_destination();
		}
		if (FlashCpt > 0)
		{
			FlashCpt--;
			if (FlashCpt == 0)
			{
				cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white);
            }
		}
		IsVisible = cs.IsVisible();
		switch (Etat)
		{
		case L5EnemyballScript.StateEnemy.ETAT_arrive:
			flag = true;
			flag2 = true;
			if (FeetOnGround)
			{
				Etat = L5EnemyballScript.StateEnemy.ETAT_static;
				VarF[0] = UnityEngine.Random.Range(0.5f, 1.5f);
				smoke(true);
				GameController.PlayExtra3D(position, GameController.GCO.SOUND_electro, 1f, 1.5f + UnityEngine.Random.value * 0.5f);
				GameController.myStructManager.insert_light(position + new Vector3(0f, 40f, 0f), 0.06f, 0.3f, 1f, 8f);
				if (IsVisible && flag && GameController.TheTerrainScript.Visible && GameController.Heros_CanShoot && GameController.TheHeroScript.Touchable && !GameController.NmiPresentation[SprName])
				{
					GameController.TheCameraScript.SetCameraJumper(base.transform.TransformPoint(0f, 100f, 60f), base.transform.TransformPoint(0f, 0f, 0f), SprName);
				}
			}
			break;
		case L5EnemyballScript.StateEnemy.ETAT_static:
			flag = true;
			flag2 = true;
			Speed.z = Mathf.Lerp(Speed.z, 0f, deltaTimeFloat);
			VarF[0] -= deltaTimeFloat;
			if (VarF[0] <= 0f)
			{
				choose_new_destination();
				Etat = L5EnemyballScript.StateEnemy.ETAT_roule;
			}
			break;
		case L5EnemyballScript.StateEnemy.ETAT_roule:
			flag = true;
			flag2 = true;
			flag3 = false;
			// Rolling eases toward speed 200 and ends within 10 units of Destination or when the
			// VarF[1] timer runs out.
			Speed.z = Mathf.Lerp(Speed.z, 200f, deltaTimeFloat);
			VarF[1] -= deltaTimeFloat;
			if (Speed.z > 40f)
			{
				smoke(false);
			}
			if ((Destination - position).magnitude < 10f || VarF[1] <= 0f)
			{
				Etat = L5EnemyballScript.StateEnemy.ETAT_static;
				VarF[0] = UnityEngine.Random.Range(0.5f, 1.5f);
			}
			break;
		case L5EnemyballScript.StateEnemy.ETAT_dead:
            DeleteNMI();
			return;
		}
		if (flag3)
		{
			CurrentOrientation = Quaternion.Lerp(CurrentOrientation, Quaternion.LookRotation(GameController.TheHeros.transform.position - position), deltaTimeFloat);
		}
		else
		{
			Vector3 vector = Destination - position;
			// The distance check stops LookRotation from being given a zero vector.
			if (vector.sqrMagnitude > 1f)
			{
				CurrentOrientation = Quaternion.Lerp(CurrentOrientation, Quaternion.LookRotation(vector), deltaTimeFloat);
			}
		}
		// Speed is in local space, so the negative z set by a hit moves the ball backward.
		position += CurrentOrientation * Speed * deltaTimeFloat;
		// Gravity acts as vertical velocity, losing 256 units per second every second.
		Gravity -= 256f * deltaTimeFloat;
		Vector3 position2 = position;
		uint num2 = GameController.pathManager.CollidePathInfoSimpleGROUND(pathData, ref position2, 0.9f);
		if (num2 > 0)
		{
			// A path collision pulls the position back gradually, blending at 3 times the frame
			// delta.
			position = Vector3.Lerp(position, position2, deltaTimeFloat * 3f);
		}
		if (GameController.TheTerrainScript != null)
		{
			BaseY = GameController.TheTerrainScript.GetBaseY(ref position);
			position.y += Gravity * deltaTimeFloat;
			if (position.y <= BaseY)
			{
				position.y = Mathf.Lerp(position.y, BaseY, deltaTimeFloat * 100f);
				FeetOnGround = true;
				// Falling faster than 64 plays an impact sound and shakes the camera; FeetOnGround
				// turns arrive into static on the next Update.
				if (Gravity < 0f)
				{
					if (Gravity < -64f)
					{
						GameController.PlayExtra3D(base.transform.position, GameController.GCO.SOUND_choc, 0.3f, 0.8f);
						GameController.TheCameraScript.SetCameraChocHautBas(1f, 1f);
					}
					Gravity = 0f;
				}
			}
			else
			{
				FeetOnGround = false;
			}
		}
		base.transform.position = position;
		base.transform.rotation = CurrentOrientation;
		// The inner sphere spins around its local X axis at 5 degrees per unit of speed, so 1000
		// degrees per second at speed 200.
		rot += Speed.z * 5f * deltaTimeFloat;
		Boule.transform.localRotation = Quaternion.Euler(rot, 0f, 0f);
		Progression = (int)(pathData.pathPlane.percentage * 1000f);
		if (Etat == L5EnemyballScript.StateEnemy.ETAT_roule && Speed.z > 50f)
		{
			// The turbine pitch is 1 at full speed 200 and is capped at 3.
			update_channel_locked(Speed.z / 200f);
			NeedActiveCollision = 3;
		}
		else
		{
			free_channel_locked();
		}
		if (NeedActiveCollision > 0)
		{
			NeedActiveCollision--;
			if (VC == null)
			{
				VC = GameController.GetVirtualCollisionFromPool();
				if (VC != null)
				{
					VCs = VC.GetComponent<VirtualCollisionScript>();
					VC.SetActiveRecursively(true);
					// The pooled collision sphere has radius 15 and carries Force combined with
					// bit 128.
					VCs.Init(4096u, position, 15f, 128 | Force, 1f);
				}
			}
			if (VC != null)
			{
				VCs.Run(position, 15f, true);
			}
		}
		else if ((bool)VC)
		{
			VC.SetActiveRecursively(false);
			VC = null;
		}
		if (flag)
		{
			if (LockIndex < 0)
			{
				LockIndex = GameController.MissileLockSystem.GetLock(base.gameObject, 2f, 1f, OffsetY, OffsetZ);
				LockID = GameController.MissileLockSystem.GetLockID(LockIndex);
			}
		}
		else if (LockIndex >= 0)
		{
			GameController.MissileLockSystem.DeleteLock(LockIndex, LockID);
			LockIndex = -1;
		}
		if (LockIndex >= 0)
		{
			// UpdateLock gets visibility each frame and may return a new index.
			LockIndex = GameController.MissileLockSystem.UpdateLock(LockIndex, LockID, IsVisible);
		}
		if (flag2)
		{
			GameController.SpriteEffect.SetRenderingParametersIndex(2);
			// A shadow sprite of size 20 is drawn under the ball.
			GameController.SpriteEffect.Insert3DSpriteShadow(base.transform.position, 20f, 24, alpha);
		}
	}
}
