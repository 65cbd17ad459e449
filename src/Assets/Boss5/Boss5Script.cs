/*
 * Runs one boss fight as a state machine driven from Update, with the current state held in Etat.
 * Awake configures the clips, finds the bones and builds the sword-trail mesh, and Init, which
 * depends on that setup, resets the fight and starts the arrival state. Hits reported to
 * ApplyDamage pile up in per-weak-point arrays, and the next unpaused Update turns them into life
 * loss, flashes and camera effects before clearing them at the end of the frame. Each Update then
 * runs the current state, moves and turns the boss, picks the shader, keeps the missile locks and
 * draws the shadow. Attacks hit the hero through a pooled collision object held in VC and VCs.
 */
using UnityEngine;

public class Boss5Script: MonoBehaviour
{
#region CONST_VAR
	/// <summary>
	/// Evaluates to 19 (bits 0, 1 and 4 set) and is passed as the layer argument of
	/// Graphics.DrawMesh when the trail is drawn in ETAT_shoot3.
	/// </summary>
	private const int CAMERA_3D_LAYER_MASK= 1 << 0 | 1 << 1 | 1 << 4;
	
	
	
	/// <summary>
	/// Etat is only assigned inside the choisi_etat_* methods, and each of them also resets Cpt and
	/// VarF[0]. The fight runs arrive, then presentation_weak_point, then static. From static the
	/// boss moves into the attacks, parade and encaisse, and it ends in mort.
	/// </summary>
	public enum StateBoss5
	{
		ETAT_arrive,
		ETAT_static,
		ETAT_mort,
		ETAT_encaisse,
		ETAT_shoot1,
		ETAT_shoot2,
		ETAT_shoot3,
		ETAT_parade,
        ETAT_presentation_weak_point
    }

    /// <summary>
    /// Sets the length of every per-weak-point array below. Index 0 is the head bone, 1 the spine
    /// bone and 2 the left-hand bone, as assigned in Awake.
    /// </summary>
    private const int NbWeakPoint = 3;

    private StateBoss5 Etat = StateBoss5.ETAT_arrive;
	
	/// <summary>
	/// Base life. Init scales it by difficulty into TheLifeCopy, and Life counts down from that
	/// value.
	/// </summary>
	public int TheLife = 1000;
	
	private ChangeShaderCollider cs;
	
	private Vector3 Speed = Vector3.zero;
	
	private Quaternion CurrentOrientation;
	
	private Animation anime;
	
	/// <summary>
	/// Holds the clip speeds that PauseScript saves on the first paused frame, so they can be
	/// restored when the pause ends.
	/// </summary>
	private float[] AnimeSpeed;
	
	private bool AnimePaused = false;
	
	private string ANIME_arrive = "jump";
	private string ANIME_static = "idle2";
	private string ANIME_static2 = "idle";
	private string ANIME_walk = "walk";
	private string ANIME_mort = "death2";
	private string ANIME_encaisse_gauche = "hit1";
	private string ANIME_encaisse_droit = "hit2";
	private string ANIME_encaisse_centre = "hit3";
	private string ANIME_shoot1 = "attack3";
	private string ANIME_shoot2 = "attack6";
	private string ANIME_shoot3 = "attack2";
	private string ANIME_parade = "attack5";
    private string ANIME_emotion1 = "emotion1";
    private string ANIME_emotion2 = "emotion2";

    MovementPathData pathData;

	
	/// <summary>
	/// Step counter for the current state. In arrive and mort it records which timed one-shot
	/// events have already fired. In presentation_weak_point it is the index of the weak point
	/// being shown, and in shoot2 it orders the lunge and its two impacts.
	/// </summary>
	private int Cpt = 0;
	
	/// <summary>
	/// Controls whether queued hits reduce Life. States set it every frame, and slow-motion and
	/// missile hits force it on for the frame.
	/// </summary>
	private bool Touchable = false;
	
	/// <summary>
	/// Flat_R is reset to -1 at the start of each Update. A value of 0 or more means the
	/// flat-colour shader is used this frame.
	/// </summary>
	private float Flat_R = 0f;
	private float Flat_G = 0f;
	private float Flat_B = 0f;
	
	/// <summary>
	/// Rises by 1 in each frame where any weak point was hit, up to 10, and falls by 1.5 per
	/// second. A value above 8 during encaisse makes the boss parry or counter-attack.
	/// </summary>
	private float Enerve = 0f;
	
	/// <summary>
	/// Seconds left during which hits don't reduce Life. While it is above zero the boss also
	/// blinks.
	/// </summary>
	private float Invincible = 0f;
	
	/// <summary>
	/// Euler offset added on top of CurrentOrientation to jolt the body when hit. It eases back
	/// toward zero every frame.
	/// </summary>
	private Vector3 ExtraRotation = Vector3.zero;

    /// <summary>
    /// Scratch values for the current state. VarF[0] is the time spent in the state in seconds, and
    /// VarF[1] is reset by the attacks and counted up in mort.
    /// </summary>
    private float[] VarF=new float[8];

    private int TheLifeCopy;
	
	private int Life;
	
	/// <summary>
	/// Damage taken since the last burst of weak-point explosions. It is compared against a fifth
	/// of TheLifeCopy.
	/// </summary>
	private int TotalDamage;
	
	/// <summary>
	/// Hit accumulators, one slot per weak point, filled by ApplyDamage during the frame and
	/// cleared at the end of Update.
	/// </summary>
	private int[] CurrentDamage=new int[NbWeakPoint];
	
	private bool[] CurrentDamageEject=new bool[NbWeakPoint];
	
	private bool[] CurrentDamageFlamme=new bool[NbWeakPoint];
	
	private bool[] CurrentDamageSlowMotion=new bool[NbWeakPoint];
	
	/// <summary>
	/// Cooldown in seconds after a slow-motion hit. While it runs, new slow-motion flags for that
	/// point are ignored and the damage-burst explosions skip it.
	/// </summary>
	private float[] CurrentDamageSlowMotionDelay=new float[NbWeakPoint];
	
	/// <summary>
	/// Position of the hits on each weak point this frame, averaged as hits come in.
	/// </summary>
	private Vector3[] CurrentDamagePos=new Vector3[NbWeakPoint];
	
	private bool[] CurrenDamageMissile=new bool[NbWeakPoint];
	
	private GameObject VC=null;
	
	private VirtualCollisionScript VCs=null;
	
	/// <summary>
	/// Number of Update calls the pooled collision object survives without a new
	/// SetVirtualCollision call before it is released.
	/// </summary>
	private int VirtualCollisionTimeoutCpt=0;


    private GameObject[] WeakPoint=new GameObject[NbWeakPoint];
    /// <summary>
    /// LockIndex and LockID hold the missile-lock handles per weak point. A LockIndex of -1 means
    /// the point has no lock.
    /// </summary>
    private int[] LockIndex = new int[NbWeakPoint];
    private int[] LockID = new int[NbWeakPoint];
    private Vector3[] WeakPointOffset=new Vector3[NbWeakPoint];
    private Vector3[] WeakPointLookAt=new Vector3[NbWeakPoint];
    /// <summary>
    /// The alpha of each colour is the flash strength. Any alpha above zero marks that weak point
    /// as flashing in the shader step of Update.
    /// </summary>
    private Color[] ImpactShaderColor = new Color[NbWeakPoint];
    private Vector3[] ImpactShaderImpact = new Vector3[NbWeakPoint];
    private float[] ImpactShaderAttenuation = new float[NbWeakPoint];
    /// <summary>
    /// Flame level of each weak point, starting at 1 and falling to 0 over two seconds.
    /// </summary>
    private float[] ImpactInFlamme=new float[NbWeakPoint];

    /// <summary>
    /// Copied each frame from VCs.AllTimeCollided in SetVirtualCollision. When true, the attack
    /// states end early.
    /// </summary>
    private bool HasImpacted=false;
	
	/// <summary>
	/// Ground position given to Init. StartPos is 900 units above it, and the arrival state lowers
	/// the boss from StartPos to OriginalPos.
	/// </summary>
	private Vector3 OriginalPos;
	
	private Vector3 StartPos;
	
	/// <summary>
	/// Size and light arguments for the pelvis shadow sprite. A NeedShadow of zero draws no shadow.
	/// </summary>
	private float NeedShadow=0f;
	
	private float NeedShadowLight=0f;
	
	/// <summary>
	/// Walking flag with a hold timer, so the walk clip doesn't flicker on and off when the angle
	/// to the hero hovers around the threshold.
	/// </summary>
	private bool iswalking=false;
	
	private float keepwalkingcpt=0f;
	
	private GameObject Bassin;
	
	private GameObject Sword;
	
	private GameObject Shoulder;
	
	private GameObject SwordDummy1;
	
	private GameObject SwordDummy2;
	
	private GameObject MainDroite;

    /// <summary>
    /// Sixteen vertices forming 8 edge pairs and 7 quads. Pair 0 is always the newest sword
    /// position.
    /// </summary>
    private Mesh TraineeMesh;

    private Vector3[] TraineeVertex = new Vector3[16]; 

    /// <summary>
    /// Per-vertex colours for the two trail looks. One of them is assigned to the mesh when shoot3
    /// starts.
    /// </summary>
    private Color[] TraineeRed=new Color[16];

    private Color[] TraineeBlue = new Color[16]; 

    private Material MatTrainee;

    private int IndexTrainee=0;

    /// <summary>
    /// True selects the blue trail, and the value is passed to VCs.SetIce during the attack.
    /// </summary>
    private bool TypeShoot3=false;

    /// <summary>
    /// Position the boss eases toward this frame. Update resets it to OriginalPos every frame, so
    /// any state that doesn't set it draws the boss back home.
    /// </summary>
    public Vector3 BossGoPos;

    public Vector3 BossGoAttackPos;
		/// <summary>
		/// Searches every child Transform, including inactive ones and the object itself, and
		/// returns the first whose name matches exactly, or null. It allocates an array on each
		/// call, and in this file it is only called from Awake.
		/// </summary>
		GameObject GetChild (string name)
	{
			// get all transform child
			System.Object[] components = GetComponentsInChildren(typeof(Transform), true);
			Transform t;
			foreach (System.Object component in components) 
		{
				t = (Transform)component;
				if (t.gameObject.name == name)
						return t.gameObject;
		}
			return null;
	}
	
	/// <summary>
	/// Returns the weak-point index of g, or -1 when g is none of the three bones.
	/// </summary>
	private int getweakpoint (GameObject g)
	{
			for (int n = 0; n < NbWeakPoint; n++)
			if (g == WeakPoint [n])
					return n;
			return -1;
	}
#endregion
	
#region APPLY DAMAGE
	/// <summary>
	/// force packs flags into its high bits: 512 is slow motion, 256 is eject, and 128 is flame
	/// (which also sets eject). The bits below 128 are the damage. For example, 148 decodes as 128
	/// + 20, giving flame and eject with 20 damage. Hits are ignored once Life is 0, and also when
	/// the hit object isn't a weak point.
	/// </summary>
	private void ApplyDamage (ColInfo data)
    {
        int d = data.force;
        if (Life > 0)
        {
            int n = getweakpoint(data.hit);
            if (n >= 0)
            {
                // Only hits on a weak point reach the accuracy check.
                GameController.Check_Shoot_Accuracy();
                CurrenDamageMissile[n] = data.missile;
                if (d >= 512)
                {
                    d -= 512;
                    // A slow-motion hit only counts after the cooldown from the previous one has
                    // run out.
                    if (CurrentDamageSlowMotionDelay[n] <= 0f)
                        CurrentDamageSlowMotion[n] = true;
                }
                if (d >= 256)
                {
                    d -= 256;
                    CurrentDamageEject[n] = true;
                }
                if (d >= 128)
                {
                    CurrentDamageFlamme[n] = true;
                    d -= 128;
                    CurrentDamageEject[n] = true;
                }
                d &= 127;
                // The first hit of the frame sets the position, and each later hit is averaged
                // with the running value, so newer hits weigh more. Hits at x = 0, 10 and 20 give
                // ((0 + 10) / 2 + 20) / 2 = 12.5.
                if (CurrentDamage[n] == 0)
                {
                    CurrentDamagePos[n] = data.pos;
                }
                else
                {
                    CurrentDamagePos[n] += data.pos;
                    CurrentDamagePos[n] *= 0.5f;
                }
                CurrentDamage[n] += d;
            }
        }
    }
#endregion

#region BUILD TRAINEE MESH

    /// <summary>
    /// Builds a strip of 7 quads over 8 vertex pairs. Each quad is drawn as the triangles (na,
    /// na+1, na+2) and (na+2, na+1, na+3).
    /// </summary>
    private void BuildtraineeMesh()
    {
				int n = 16 / 2-1; // 7
		int[] tri = new int[n * 6];
        TraineeMesh = new Mesh();
        TraineeMesh.Clear();
        Color c1=new Color(0f,1f,1f,1f);
		Color c2=new Color(1f,1f,0f,1f);
		// Pair 0 starts cyan for the blue trail and yellow for the red one. Each later pair loses
		// 0.1 green and 0.05 of blue (or red), so with the additive material the tail fades. For
		// example, pair 7 of the blue trail is (0, 0.3, 0.65).
		for (int nn=0;nn<16;nn+=2)
		{
			TraineeBlue[nn+1]= TraineeBlue[nn] = c1;
			TraineeRed[nn+1]= TraineeRed[nn] = c2;
			c1.b-=0.05f;
			c1.g-=0.1f;
			c2.r-=0.05f;
			c2.g-=0.1f;
			if (c1.r<0f)
				c1.r=0f;
			if (c1.g<0f)
				c1.g=0f;
			if (c1.b<0f)
				c1.b=0f;
			if (c2.r<0f)
				c2.r=0f;
			if (c2.g<0f)
				c2.g=0f;
			if (c2.b<0f)
				c2.b=0f;
			
			// Every vertex starts at the origin, so the mesh has no area until AddPointTrainee
			// fills it.
			TraineeVertex[nn]=TraineeVertex[nn+1]=Vector3.zero;
		}
		
		int i = 0;
				int na = 0;
				for (int nn = 0; nn < n; nn++) {
						tri [i + 2] = na + 2;
						tri [i + 1] = na + 1;
						tri [i + 0] = na;
						tri [i + 5] = na + 3;
						tri [i + 4] = na + 1;
						tri [i + 3] = na + 2;
						i += 6;
						na += 2;
				}
        // The mesh is marked dynamic because AddPointTrainee rewrites its vertices every frame of
        // the sweep.
        TraineeMesh.MarkDynamic();
        TraineeMesh.vertices = TraineeVertex;
        TraineeMesh.colors = TraineeRed;
        TraineeMesh.triangles = tri;
        TraineeMesh.RecalculateBounds();
    }
	
	
#endregion



#region AWAKE
	// Use this for initialization
	void Awake ()
	{
        cs = new ChangeShaderCollider(gameObject, "boss5", this.GetInstanceID(), ChangeShaderCollider.ShaderType.LITEDDIFFUSE, false);
        anime = (Animation)GetComponentInChildren(typeof(Animation));

				if (GameController.TegraMode) {
						cs.PreCalculBossImpactMaterial (
				ChangeShaderCollider.ShaderType.BOSSBSRIMPACT,
				ChangeShaderCollider.ShaderType.BOSSBSIMPACT,
				ChangeShaderCollider.ShaderType.BOSSLDIMPACT);
				} else {
						cs.PreCalculBossImpactMaterial (
				ChangeShaderCollider.ShaderType.BOSSLDIMPACT,
				ChangeShaderCollider.ShaderType.BOSSLDIMPACT,
				ChangeShaderCollider.ShaderType.BOSSLDIMPACT);

				}
        AnimationState anim;
        // Clips set to Once stop by themselves, and anime.isPlaying then turns false, which
        // encaisse uses to return to static. Attack, parry and death clips use ClampForever and
        // hold their last pose, so those states time themselves with VarF[0].
        anim = anime[ANIME_arrive];
        anim.wrapMode = WrapMode.Once;
        anim.speed = 0.3f;

        anim = anime[ANIME_static];
        anim.wrapMode = WrapMode.Loop;
        anim.speed = 1.0f;

				anim = anime [ANIME_walk];
				anim.wrapMode = WrapMode.Loop;
				anim.speed = 1.0f;

				anim = anime [ANIME_mort];
				anim.wrapMode = WrapMode.ClampForever;
				anim.speed = 0.2f;

				anim = anime [ANIME_encaisse_gauche];
				anim.wrapMode = WrapMode.Once;
				anim.speed = 1.0f;

				anim=anime[ANIME_encaisse_droit];
				anim.wrapMode=WrapMode.Once;
				anim.speed=1.0f;

				anim=anime[ANIME_encaisse_centre];
				anim.wrapMode=WrapMode.Once;
				anim.speed=1.0f;
				
				anim=anime[ANIME_shoot1];
				anim.wrapMode=WrapMode.ClampForever;
				anim.speed=1.5f;

				anim=anime[ANIME_shoot2];
				anim.wrapMode=WrapMode.ClampForever;
				anim.speed=1.0f;

				anim=anime[ANIME_shoot3];
				anim.wrapMode=WrapMode.ClampForever;
				anim.speed=1.0f;

				anim=anime[ANIME_parade];
				anim.wrapMode=WrapMode.ClampForever;
				anim.speed=1.0f;
				
				anim=anime[ANIME_emotion1];
				anim.wrapMode=WrapMode.Once;
				anim.speed=1.0f;
				
				anim=anime[ANIME_emotion2];
				anim.wrapMode=WrapMode.Once;
				anim.speed=1.0f;
				
				
        // The three bones a hit must land on. draw_flamme, ExplosePoint and the impact shader all
        // cast each bone's collider to SphereCollider, so a bone without one throws
        // InvalidCastException.
        WeakPoint[0]=GetChild("Bip01 Head");
        WeakPoint[1]=GetChild("Bip01 Spine1");
        WeakPoint[2]=GetChild("Bip01 L Hand");
				
        Bassin=GetChild("Bip01 Pelvis");
        Sword=GetChild("knight_sword");
        Shoulder=GetChild("Bip01 L UpperArm");
        // Two points along the sword. Attacks alternate the hitbox between them, and the trail
        // stretches across them.
        SwordDummy1=GetChild("SwordDummy1");
        SwordDummy2=GetChild("SwordDummy2");
        MainDroite=GetChild("Bip01 R Hand");

        // Camera offset and look-at target for each weak point, passed with that bone's transform
        // to SetCameraJumper. The index matches WeakPoint.
        WeakPointOffset[0]=new Vector3(0f, 0f, -300f);
        WeakPointOffset[1]=new Vector3(0f, -50f, -400f);
        WeakPointOffset[2]=new Vector3(0f, -50f, -400f);

        WeakPointLookAt[0]=new Vector3(0f, 0f, -100f);
        WeakPointLookAt[1]=new Vector3(0f, -50f, -100f);
        WeakPointLookAt[2]=new Vector3(0f, -50f, -100f);

        // The trail is drawn with an additive blending material from GameController, using render
        // queue 2102.
        MatTrainee=new Material(GameController.GCO.BlendingNoTextureAdditive_shader);
        MatTrainee.color=Color.white;
        MatTrainee.renderQueue=2102;
        BuildtraineeMesh();


   }



#endregion IL

#region INIT

    /// <summary>
    /// Copies the hero's path data, moves it to pos, puts the hero into boss mode, and resets all
    /// per-fight state. It relies on anime and the bones found in Awake.
    /// </summary>
    public void Init(Vector3 pos)
    {


        GameController.TheHeroScript.CopyPathData(ref pathData);
        GameController.pathManager.UpdatePathData(ref pathData, pos);
        // Takes the path plane's rotation of the -Z axis and flattens it to y = 0, so the boss
        // starts with a pure yaw facing.
        Vector3 dir = pathData.pathPlane.localToWorldRotation * new Vector3(0, 0, -100);
        dir.y = 0f;
        CurrentOrientation = Quaternion.LookRotation(dir);
        transform.rotation = CurrentOrientation;
        GameController.TheHeroScript.SetBossMode(pos, 400f, -300f, CurrentOrientation, 0.8f, 600f, 350f,false,false);

        choisi_etat_arrive();

        Enerve = 0f;
        Invincible = 0f;

        for (int n = 0; n < NbWeakPoint; n++)
        {
            CurrentDamage[n] = 0;
            CurrentDamageEject[n] = false;
            CurrentDamageFlamme[n] = false;
            CurrentDamageSlowMotion[n] = false;
            CurrenDamageMissile[n] = false;
            LockID[n] = -1; ;
            LockIndex[n] = -1;
            ImpactShaderColor[n].a = 0f;
            ImpactInFlamme[n] = 0f;
            CurrentDamageSlowMotionDelay[n] = 0f;
        }


        Speed = Vector3.zero;

        ExtraRotation = Vector3.zero;
        VirtualCollisionTimeoutCpt = 0;
        VC=null;
        VCs=null;

        TotalDamage = 0;

        TheLifeCopy=TheLife;
        // Multiplying before dividing keeps integer precision. With TheLife 999 at level 0, 999 *
        // 70 / 100 = 699, while dividing first would give 9 * 70 = 630. Any other level leaves
        // TheLifeCopy unscaled.
        switch (GameController.DataOption.DifficultyLevel)
        {
            case 0: TheLifeCopy *= 70; TheLifeCopy /= 100; break;
            case 1: TheLifeCopy *= 80; TheLifeCopy /= 100; break;
            case 2: TheLifeCopy *= 90; TheLifeCopy /= 100; break;
            case 3: TheLifeCopy *= 100; TheLifeCopy /= 100; break;
        }
        Life = TheLifeCopy;
        // Publishes the maximum and current energy to GameController. Update publishes Life again
        // at the end of every frame.
        GameController.BossEnergieMax=TheLifeCopy;
        GameController.BossEnergieCurrent = Life;


        GameController.Heros_stat_nmi_total++;

        // The boss starts 900 units above its ground spot, and the arrival state brings it down.
        OriginalPos = pos;
        pos.y = pos.y + 900;
        StartPos = pos;

        transform.position = pos;

        NeedShadow=0f;

    }
#endregion IL

#region SOUND
	/// <summary>
	/// Plays at the head collider with a 50% chance, unless force is set. The pitch is random
	/// between 1 and 1.5.
	/// </summary>
	private void sound_voice(bool force)

        {
                if (Random.value > 0.5f || force)
                {
                        GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_monsterdead,1f,1f+Random.value*0.5f);
                }
        }

	/// <summary>
	/// Like sound_voice, with a different clip and a pitch between 1.3 and 1.8.
	/// </summary>
	private void sound_voice2(bool force)

        {
                if (Random.value > 0.5f || force)
                {
                        GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_monsterdead2,1f,1.3f+Random.value*0.5f);
                }
        }

	/// <summary>
	/// Like sound_voice2, with a pitch between 0.5 and 1.0.
	/// </summary>
	private void sound_voice3(bool force)

        {
                if (Random.value > 0.5f || force)
                {
                        GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_monsterdead2,1f,0.5f+Random.value*0.5f);
                }
        }
        
    /// <summary>
    /// Always plays one of two clips, chosen 50/50, with a pitch between 0.4 and 0.5.
    /// </summary>
    private void sound_hu()
    {
      if (Random.value >= 0.5f)
      GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_hu1, 1f, 0.4f+Random.value*0.1f);
      else
      GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_hu2, 1f, 0.4f + Random.value * 0.1f);
    }


	private void sound_voice_rire(float freq)
        {
                  GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_monsterdead2,1f,freq);
        }
#endregion
	
#region CHOIX
	/// <summary>
	/// Queues emotion1 to follow the jump clip. Sample applies the jump pose at once, so the first
	/// rendered frame already shows it.
	/// </summary>
	private void choisi_etat_arrive ()
	{
			Etat = StateBoss5.ETAT_arrive;
			Cpt = 0;
            VarF[0] = 0;
            anime.Play(ANIME_arrive);
            anime.PlayQueued(ANIME_emotion1);
            anime.Sample();
			Touchable = false;
	}
	
	/// <summary>
	/// Cpt counts up through the weak points while the camera visits each one in turn.
	/// </summary>
	private void choisi_etat_presentation_weak_point()
	{
			Etat = StateBoss5.ETAT_presentation_weak_point;
			Cpt = 0;
            VarF[0] = 0;
            anime.CrossFade(ANIME_static2, 0.5f);
	}

	/// <summary>
	/// Clears the walking state, so the static state starts from the idle clip.
	/// </summary>
	private void choisi_etat_static ()
	{
			Etat = StateBoss5.ETAT_static;
			Cpt = 0;
            VarF[0] = 0;
            anime.CrossFade(ANIME_static, 0.5f);
            iswalking = false;
            keepwalkingcpt = 0f;
	}

	/// <summary>
	/// Freezes the hero's timer, shooting and overlay, stops the music, counts the kill and calls
	/// StopIce on the hero.
	/// </summary>
	private void choisi_etat_mort ()
	{
            Etat = StateBoss5.ETAT_mort;
            Cpt = 0;
            VarF[0] = 0f;
            anime.CrossFade(ANIME_mort, 0.5f);
            GameController.Heros_Time_Is_On = false;
            GameController.Heros_CanShoot = false;
            GameController.Heros_Draw_Overlay = false;
            Invincible = 0;
            Enerve = 0;
            GameController.PlayMusic(GameController.MUSIC.MUSIC_none, false);
            GameController.Heros_stat_nmi_destroyed++;
            GameController.TheHeroScript.StopIce();
	}
	
	
	/// <summary>
	/// n is 0, 1 or 2, selecting shoot1, shoot2 or shoot3. The leftover collision object is
	/// released first, so the new attack's first SetVirtualCollision takes a fresh one and runs
	/// Init with that attack's parameters.
	/// </summary>
	private void choisi_etat_attack (int n)
	{
            HasImpacted = false;
			ReleaseVirtualCollision (true);
			switch (n) 
        {
        case 0: anime.CrossFade (ANIME_shoot1, 0.25f); Etat = StateBoss5.ETAT_shoot1;TypeShoot3=false; break;
			case 1: anime.CrossFade (ANIME_shoot2, 0.25f); Etat = StateBoss5.ETAT_shoot2;TypeShoot3=false; break;
			// IndexTrainee is set to 0 so the trail starts collapsed. The red trail is forced
			// whenever HeroFrozen is above zero, and otherwise each colour has a 50% chance.
			case 2: anime.CrossFade (ANIME_shoot3, 0.25f); Etat = StateBoss5.ETAT_shoot3;IndexTrainee=0;
				if (Random.value>0.5f || GameController.TheHeroScript.HeroFrozen>0f)
				{
					TypeShoot3=false;
					TraineeMesh.colors=TraineeRed;
				}
				else
				{
					TypeShoot3=true;
					TraineeMesh.colors=TraineeBlue;
				}
			break;
			}

			Cpt=0;
			VarF[0]=0f;
			VarF[1]=0f;
	}

	/// <summary>
	/// type 0 plays the centre hit clip, 1 the right and 2 the left. Callers pass Random.Range(0,
	/// 3), which gives 0 to 2. Both voices are forced, and a light is placed 10 units above the
	/// ground under the pelvis.
	/// </summary>
	private void choisi_etat_encaisse (int type)
        {
                Etat = StateBoss5.ETAT_encaisse;
                if (type == 0) anime.CrossFade (ANIME_encaisse_centre, 0.1f);
                if (type == 1) anime.CrossFade (ANIME_encaisse_droit, 0.1f);
                if (type == 2) anime.CrossFade (ANIME_encaisse_gauche, 0.1f);

                Cpt = 0;
                VarF[0] = 0f;
                sound_voice(true);
                sound_voice2(true);
                Vector3 light=Bassin.transform.position;
                light.y = GameController.TheTerrainScript.GetBaseY(ref light);
                light.y+=10;
			    GameController.myStructManager.insert_light(light,1f,0.3f,0.06f,6f,800f,1f);
        }
        
	private void choisi_etat_parade ()
        {
			// The 0.5 seconds of invincibility is renewed every frame while ETAT_parade runs.
			Invincible=0.5f;
                Etat = StateBoss5.ETAT_parade;
                Cpt = 0;
                VarF[0] = 0f;
                anime.CrossFade (ANIME_parade, 0.1f);
        }

	/// <summary>
	/// Each call scatters 16 sprites inside the bone's sphere, with size scaled by level and
	/// radius. With radius 100 and level 1, s = (0.05 + 0.05 * rand) * 100 * 0.1, which is 0.5 to
	/// 1.0, and each sprite is twice as tall as wide. coul steps through 0, 1 and 2 every 32
	/// display frames, selecting sprite index 8, 9 or 10.
	/// </summary>
	private void draw_flamme (int index, float level)
        {
                if (level < 0f)
                        level = 0f;
                if (level > 1f)
                        level = 1f;
                GameController.SpriteEffect.SetRenderingParametersIndex (1);

                int coul = (GameController.VblCounter_Display >> 5) % 3;
                Color c = new Color (level, level, level, 1f);
                Vector3 p = WeakPoint [index].collider.bounds.center;
                float radius = ((SphereCollider)WeakPoint [index].collider).radius;
                int r;
                for (r = 0; r < 16; r++) {
						float s = (0.05f + 0.05f * Random.value) * level * radius*0.1f;
                        GameController.SpriteEffect.Insert3DSprite (p+ WeakPoint [index].transform.TransformDirection (Random.insideUnitSphere * radius), new Vector3 (s * 1f, s * 2f, 1f), c, 8 + coul);
                }

        }
        
        /// <summary>
        /// The first call in an attack takes an object from the pool and runs Init with the given
        /// values. If the pool is empty it returns, and the attack has no hitbox this frame. Later
        /// calls only move it with Run. Setting the timeout to 2 keeps the object through the
        /// release at the start of the next Update, so it is freed only after a whole frame with no
        /// refresh.
        /// </summary>
        private void SetVirtualCollision(Vector3 pos, int force,float radius,float delay,int sound,int typeimpact,float scale)
        {
                if (VC == null) 
                {
                        VC=GameController.GetVirtualCollisionFromPool();
                        if (VC == null) return;
                        VCs = VC.GetComponent<VirtualCollisionScript>();
                        VC.SetActiveRecursively(true);
                        VCs.Init(4096u, pos, radius, force,delay,sound,typeimpact,scale); 
                }
                VCs.Run(pos,radius,true);
                VCs.SetIce(TypeShoot3);

                HasImpacted=VCs.AllTimeCollided();
                VirtualCollisionTimeoutCpt=2;

        }
        
        /// <summary>
        /// With now set, the object is freed at once. Otherwise each call counts down, and the
        /// object is freed when the count reaches 0. When the count is already 0 and now is false,
        /// nothing happens.
        /// </summary>
        private void ReleaseVirtualCollision(bool now)
        {
                if (VirtualCollisionTimeoutCpt > 0 || now)
                {
                        VirtualCollisionTimeoutCpt--;
                        if (now)
                                VirtualCollisionTimeoutCpt=0;
                        if (VC!=null && VirtualCollisionTimeoutCpt == 0)
                        {
                                VCs.Stop();
                                VCs = null;
                                VC.SetActiveRecursively(false);
                                VC = null;
                        }
                }       
        }

        private void ExplosePoint(int i)
        {
            // Puts the explosion on the side of the sphere facing the camera. For example, with
            // radius 50 and the camera straight along +z from the centre, the explosion lands at
            // centre + (0, 0, 50).
            Vector3 pos = GameController.TheCamera.transform.position-WeakPoint[i].collider.bounds.center;
            pos = pos.normalized * ((SphereCollider)WeakPoint[i].collider).radius;
            pos += WeakPoint[i].collider.bounds.center;
			GameController.InsertNewExplo (pos, 3, 3f);
			GameController.PlayExtra3D (pos, GameController.GCO.SOUND_explo, 1f, 0.5f + Random.value * 0.5f);
			GameController.TheCameraScript.SetCameraChoc3D(pos,3f+Random.value*1,1f);
			// Random.Range(0, 5) on integers returns 0 to 4. Once PowerUp_Delay reaches 900, the
			// dropped bonus is always POWER.
			if (GameController.PowerUp_Delay < 900)
            	GameController.InsertBonus(pos, (BonusScript.BonusType)Random.Range(0,5),false);
			else
				GameController.InsertBonus(pos, BonusScript.BonusType.POWER,false);
        }
        
        /// <summary>
        /// Picks one active Transform, possibly the root, with equal odds, and explodes at its
        /// position.
        /// </summary>
        private void ExploseRandomPoint()
        {
                System.Object[] components = GetComponentsInChildren(typeof(Transform), false);
                int size = components.Length;
                int rnd = Random.Range(0, size);
                size = 0;
                Transform t;
                foreach (System.Object component in components)
                {
                        t = (Transform)component;
                        if (size == rnd)
                        {
                                Vector3 pos = t.position;
                                GameController.InsertNewExplo(pos, 3, 2f);
                                GameController.PlayExtra3D(pos, GameController.GCO.SOUND_explo, 1f, 0.5f + Random.value * 0.5f);
                                GameController.TheCameraScript.SetCameraChoc3D(pos, 3f + Random.value * 1, 1f);
                                break;
                        }
                        size++;
                }
        }

        private void ShowImpactPoint(int n)
        {
            // Tags the camera jump with user data 100 + n. Update watches for that tag to stagger
            // the boss and explode the point.
            GameController.TheCameraScript.SetCameraJumper(WeakPointOffset[n],WeakPointLookAt[n], -1, WeakPoint[n].transform, 100+n, 36.0f);

        }
#endregion
		

        /// <summary>
        /// Moves each older pair one slot toward the tail and shrinks it to 70% around its
        /// midpoint, so the trail narrows toward its end. The loop runs from the tail down, so each
        /// pair is read before it is overwritten.
        /// </summary>
        private void AddPointTrainee(Vector3 pm,Quaternion rm)
        {
            int n=14;
            while(n>=2)
            {
                Vector3 mid=(TraineeVertex[n-1]+TraineeVertex[n-2])*0.5f;
                Vector3 a = TraineeVertex[n - 2] - mid;
                Vector3 b = TraineeVertex[n - 1] - mid;
                TraineeVertex[n]=a*0.7f+mid;
                TraineeVertex[n+1]=b*0.7f+mid;
                n-=2;
            }
            // The newest pair spans twice the distance between the two sword points, centred on
            // their midpoint.
            Vector3 pa = SwordDummy1.transform.position;
            Vector3 pb = SwordDummy2.transform.position;
            Vector3 mm=(pa+pb)*0.5f;
            pa -= mm;
            pb -= mm;
            TraineeVertex[0] = mm+pa*2f;
            TraineeVertex[1] = mm+pb*2f;

			// Until the strip has filled, the slots past the newest real pair copy it, so unused
			// quads have no area instead of stretching to the origin. On the first call, pairs 1
			// to 7 all equal pair 0. From the eighth call on, all pairs are real.
			if (IndexTrainee<=6)
			{
				int p;
				pa=TraineeVertex[IndexTrainee*2];
				pb=TraineeVertex[IndexTrainee*2+1];
				for (p=IndexTrainee+1;p<8;p++)
				{
					TraineeVertex[p*2]=pa;
					TraineeVertex[p*2+1]=pb;
				}

			}

            IndexTrainee++;
            
            TraineeMesh.vertices = TraineeVertex;
            TraineeMesh.RecalculateBounds();
        }

        // Update is called once per frame
	
		
	void Update ()
	{
#region PAUSE
        // On the first paused frame the clip speeds are saved, and every paused frame then returns
        // early. Hits from ApplyDamage stay queued until the first unpaused frame.
        if (PauseScript.PauseStatus > 0)
        {
            if (!AnimePaused)
            {
                AnimeSpeed = new float[PauseScript.PauseAnimationGetNb(anime)];
                PauseScript.PauseAnimation(anime, ref AnimeSpeed);
                AnimePaused = true;
            }
            return;
        }
        else    if (AnimePaused)
        {
            PauseScript.UnPauseAnimation(anime, ref AnimeSpeed);
            AnimePaused = false;
        }

        // Per-frame defaults that the states below can override: the look-at turn rate, the aim
        // offset around the hero, and whether missile locks are kept.
        bool needLookAt=true;

        Vector3 extraVBodyRotation=Vector3.zero;
        Vector3 pos = transform.position;
        float tframe = GameController.DeltaTimeFloat;
        bool lockesHaveStatute=false;
        float lookatspeed = 0.12f;
#endregion
        Flat_R = -1;

        BossGoPos = OriginalPos;
        
        
#region STATUS LOCAL

       
		
        Enerve -= tframe*1.5f;
        if (Enerve < 0f)
            Enerve = 0f;

        Invincible -= tframe;
        if (Invincible < 0f)
            Invincible = 0f;
        // Each frame removes the fraction tframe of the remaining jolt.
        ExtraRotation = Vector3.Lerp(ExtraRotation, Vector3.zero, tframe);

        float Heroangle=180-Quaternion.Angle(CurrentOrientation ,GameController.TheHeroScript.CurrentOrientation);

#endregion

#region REFRESH VC
        // Runs before the states. An attack that calls SetVirtualCollision later this frame renews
        // the timeout.
        ReleaseVirtualCollision(false);
#endregion

#region DAMAGE

        int totaldamages = 0;

        bool tochoque = false;
        for (int nn = 0; nn < NbWeakPoint; nn++)
        {
            CurrentDamageSlowMotionDelay[nn] -= tframe;
            // Values below 0.1 snap to 0, ending the cooldown.
            if (CurrentDamageSlowMotionDelay[nn] <= 0.1f)
                CurrentDamageSlowMotionDelay[nn] = 0f;

            // On the first frame the jump started by ShowImpactPoint is seen in progress, the tag
            // is cleared so this block runs only once per jump, the boss staggers and the point
            // explodes.
            if (GameController.TheCameraScript.JumpInProgress && GameController.TheCameraScript.GetCameraJumperUserData() == 100 + nn)
            {
                GameController.TheCameraScript.SetCameraJumperUserData(-1);
                choisi_etat_encaisse(Random.Range(0, 3));
                ExplosePoint(nn);
            }

            if (ImpactInFlamme[nn] > 0)
            {
                 draw_flamme(nn,ImpactInFlamme[nn]);
                // Falling by 0.5 per second, a flame at level 1 burns out in two seconds.
                ImpactInFlamme[nn] -= tframe * 0.5f;
                if (ImpactInFlamme[nn] < 0)
                    ImpactInFlamme[nn] = 0f;
            }

            if (CurrentDamage[nn] <= 0)
                continue;

            // Any hit flashes the point orange. A flame hit starts at alpha 3 instead of 2, and
            // with alpha falling by 8 per second the flash lasts 0.375 seconds instead of 0.25.
            ImpactShaderColor[nn]=new Color(1f,0.5f,0f,2f);

            if (CurrentDamageFlamme[nn])
            {
                    ImpactInFlamme[nn] = 1f;
                    ImpactShaderColor[nn]=new Color(1f,0.5f,0f,3f);
            }



			// A slow-motion hit sends the camera to the point, clears invincibility and makes the
			// boss touchable. It also starts the two-second cooldown.
			if (CurrentDamageSlowMotion[nn])
			{
                ShowImpactPoint(nn);
					Touchable=true;
					Invincible=0;
					CurrentDamageSlowMotionDelay[nn]=2;
						
			}


			
			if (CurrenDamageMissile[nn])
				Touchable=true;

            GameController.TheCameraScript.SetCameraChoc3D(transform.position, 1f + Random.value * 1, 1f);
            tochoque = true;
            // Hits only cost life when the boss is touchable and not invincible. Otherwise the
            // boss gets a smaller jolt, and during a parry the frame total is set to 2.
            if (Touchable && Invincible <= 0f)
            {
                totaldamages += CurrentDamage[nn];
                GameController.record_hit_bonus();
                GameController.Add_Score(50);
                ExtraRotation.x += 16;
                ExtraRotation.y += Random.Range(-4, 4);
                if (Etat != StateBoss5.ETAT_encaisse)
                        choisi_etat_encaisse(Random.Range(0, 3));
            }
            else
            {

                ExtraRotation.x += 8;
                if (Etat == StateBoss5.ETAT_parade)
                    totaldamages = 2;
            }
            if (ExtraRotation.x > 20f) ExtraRotation.x = 20f;
            if (ExtraRotation.y > 20f) ExtraRotation.y = 20f;
            if (ExtraRotation.y < -20f) ExtraRotation.y = -20f;
        }
        // Enerve rises once per frame that had a hit, however many weak points were struck, and
        // tops out at 10.
        if (tochoque && Enerve < 10)
            Enerve++;
        if (totaldamages > 0)
        {
            GameController.BossEnergieDisplayImpact = 5;

            Life -= totaldamages;
            if (Life <= 0)
            {
                // While the hero's energy is 0, the boss is held at 1 life.
                Life = 0;
                if (GameController.Heros_Energy == 0)
                 Life=1;
            }
            TotalDamage += totaldamages;
            // Integer division sets the threshold. With TheLifeCopy 700 it is 140, so the damage
            // bursts once the running total passes 140, and only while the boss is still alive.
            if (TotalDamage > TheLifeCopy/5 && Life>0)
            {
                TotalDamage = 0;
                for (int nn = 0; nn < NbWeakPoint; nn++)
                {
                    if (CurrentDamageSlowMotionDelay[nn] <= 0)
                        ExplosePoint(nn);
                }
            }
        }
        // Death waits until no camera jump is running and the hero is alive and flying. Until then
        // Life stays at 0, and ApplyDamage ignores new hits.
        if (Life == 0 && Etat != StateBoss5.ETAT_mort && !GameController.TheCameraScript.JumpInProgress && GameController.Heros_Energy > 0 && GameController.TheHeroScript.Etat==HeroScript.StateRobot.ETAT_ROBOT_FLYING)
        {
            choisi_etat_mort();
        }


#endregion
		
#region CALC IA
			

        switch (Etat)
        {
            case StateBoss5.ETAT_arrive:
        
                Touchable = false;
                needLookAt = false;
                // The shadow grows 60 units per second and reaches its cap of 240 at 4 seconds.
                // The light reaches 0.6 at 6 seconds.
                NeedShadow = VarF[0] * 60f;
                if (NeedShadow > 240f)
                    NeedShadow = 240f;

                NeedShadowLight = VarF[0] * 0.1f;
                if (NeedShadowLight > 0.6f)
                    NeedShadowLight = 0.6f;
                GameController.Heros_Draw_Overlay = false;
                GameController.Heros_Time_Is_On = false;
                GameController.Heros_CanShoot = false;
                GameController.TheHeroScript.AutoPilotZ = 400;
                // Lerp clamps t, so the boss lands on OriginalPos at 5 seconds and stays there.
                pos = Vector3.Lerp(StartPos, OriginalPos, VarF[0] / 5f);
                BossGoPos = pos;

                VarF[0] += tframe;
                // Masking with 7 fires on one display frame in eight.
                if (VarF[0] <= 5 && (GameController.VblCounter_Display & 7) == 0)
                {
                    GameController.TheCameraScript.SetCameraChoc3D(pos, 3f + Random.value * 2, 1f);
                    if (Random.value > 0.3f)
                    {
                        GameController.PlayExtra3D(pos, GameController.GCO.SOUND_explo, 1f, 0.3f + Random.value * 0.2f);
                        sound_voice(false);
                    }
                }
                if (VarF[0] < 7f && (GameController.VblCounter_Display & 7) == 0)
                {
                    Vector3 light=Bassin.transform.position+Random.onUnitSphere*300;
                    light.y = GameController.TheTerrainScript.GetBaseY(ref light);
                    GameController.myStructManager.insert_light(light,1f,0.3f,0.06f,4f,500f,1f);
                    GameController.myStructManager.insert_smoke(light, 1f + Random.value * 2, Vector3.zero, Random.value * 50f,1);
                }

                // Cpt lets the impacts at 4.5, 5.7 and 6.7 seconds each fire only once.
                if (VarF[0] > 4.5f && Cpt == 0)
                {
                    GameController.PlayExtra3D(pos, GameController.GCO.SOUND_choc, 2f, 0.5f);
                    Cpt++;
                    GameController.TheCameraScript.SetCameraChoc3D(pos, 8f, 4f);

                }
                if (VarF[0] >= 5.7f && Cpt == 1)
                {
                    sound_voice(true);
                    Cpt++;
                    GameController.TheCameraScript.SetCameraChoc3D(pos, 8f, 4f);
                }
                if (VarF[0] > 6.7f && Cpt == 2)
                {
                    sound_voice(true);
                    Cpt++;
                    GameController.TheCameraScript.SetCameraChoc3D(pos, 8f, 4f);
                }
                if (VarF[0] > 8)
                {
                    NeedShadow = 240f;
                    NeedShadowLight = 0.6f;
                    pos = OriginalPos;
                    BossGoPos = pos;
                    choisi_etat_presentation_weak_point();
                }
                break;

            case StateBoss5.ETAT_presentation_weak_point:
                Touchable = false;
                needLookAt = false;
                // Each weak point is shown in turn. After 0.5 seconds with no jump running, the
                // camera jumps to point Cpt and Cpt goes up by one.
                if (!GameController.TheCameraScript.JumpInProgress)
                {

                    // Once all three points have been shown, the last flash is cleared, control
                    // goes back to the hero and the fight starts.
                    if (Cpt == 3)
                    {
                        ImpactShaderColor[Cpt-1] = new Color(0f, 0f, 0f, 0f);
                        GameController.Heros_Draw_Overlay = true;
                        GameController.Heros_Time_Is_On = true;
                        GameController.Heros_CanShoot = true;
                        GameController.TheHeroScript.AutoPilotZ = 0;
                        GameController.TheHeroScript.IntroText_cpt = 5000;
                        GameController.TheHeroScript.IntroText_phase = 5;
                        GameController.TheHeroScript.IntroText_voice = -1;
                        GameController.BossSpr = 147;
                        choisi_etat_static();
                        break;
                    }
                    
                    if (Cpt > 0)
                    ImpactShaderColor[Cpt-1] = new Color(1f, 0f, 0f, 0f);

                    VarF[0] += tframe;
                    if (VarF[0] > 0.5f)
                    {
                        GameController.TheCameraScript.SetCameraJumper(WeakPointOffset[Cpt], WeakPointLookAt[Cpt], -1, WeakPoint[Cpt].transform, 0, 36.0f);
                        Cpt++;
                        VarF[0] = 0f;
                    }
                }
                else
                {
                    // While a jump runs, the point just visited blinks: 16 display frames at alpha
                    // 1, then 16 at 0.1.
                    if ((GameController.VblCounter_Display & 31) > 15)
                        ImpactShaderColor[Cpt - 1] = new Color(1f, 0f, 0f, 1f);
                    else
                        ImpactShaderColor[Cpt - 1] = new Color(1f, 0f, 0f, 0.1f);
                }

                break;

            case StateBoss5.ETAT_static:
                VarF[0] += tframe;
		

                lockesHaveStatute = true;
                Touchable = true;
                // On one frame in 32, if the hero has Action_Offensive above zero, the boss
                // parries with a 20% chance.
                if ((GameController.VblCounter_Display & 31) == 0 && GameController.TheHeroScript.Action_Offensive>0  && Random.value > 0.8f)
                    choisi_etat_parade();
                else
                {
                    if ((GameController.VblCounter_Display & 31) == 0 && Random.value > 0.3f)
                    {
                        GameController.PlayExtra3D(pos, GameController.GCO.SOUND_explo, 1f, 0.3f + Random.value * 0.2f);
                        GameController.TheCameraScript.SetCameraChoc3D(pos, 1f + Random.value * 1, 1f);
                        sound_voice(false);
                    }
                    // mangle is 0 when the boss and hero orientations are exactly opposite. Above
                    // 20 degrees the boss walks, and walking stops only after a full second back
                    // within 20 degrees.
                    float mangle=180-Quaternion.Angle(CurrentOrientation ,GameController.TheHeroScript.CurrentOrientation);
                    if (mangle > 20f)
                    {
                        keepwalkingcpt = 1.0f;
                        if (!iswalking)
                        {
                            iswalking = true;
                            anime.CrossFade(ANIME_walk, 0.5f);
                        }
                    }
                    else
                    {
                        keepwalkingcpt-=tframe;
                        if (keepwalkingcpt <=0f)
                            keepwalkingcpt=0f;
                        if (iswalking && keepwalkingcpt<=0f)
                        {
                            iswalking = false;
                            keepwalkingcpt = 0f;
                            anime.CrossFade(ANIME_static, 0.5f);
                        }
                    }
                    if (iswalking)
                        lookatspeed = 1.0f;

                    // The boss attacks only after 0.5 seconds in static, when it is facing within
                    // 14 degrees of the hero and the hero can be hit. Even then the chance is 50%
                    // per frame.
                    if (VarF[0] >= 0.5f && mangle <= 14f && GameController.TheHeroScript.Touchable && GameController.Heros_Energy > 0 && Random.value > 0.5f)
                    {
                        choisi_etat_attack(Random.Range(0, 3));
                    }
                }
                break;

            case StateBoss5.ETAT_encaisse:

                lockesHaveStatute = true;
                Touchable = true;
                // When Enerve is above 8, the boss either parries or starts a counter-attack with
                // two seconds of invincibility.
                if (Enerve > 8)
                {
                    if (Random.value > 0.5f)
                        choisi_etat_parade();
                    else
                    {
                        choisi_etat_attack(Random.Range(0, 2));
                        Invincible = 2f;
                    }
                }
                VarF[0] += tframe;
                if ((GameController.VblCounter_Display & 7) == 0)
                {
                    pos += Random.onUnitSphere * 200.0f;
                    pos.y = GameController.TheTerrainScript.GetBaseY(ref pos);
                    GameController.myStructManager.insert_smoke(pos, 1f + Random.value * 2, Vector3.zero, Random.value * 50f,1);
                }
                // The hit clips use WrapMode.Once, so isPlaying turns false when a clip ends.
                if (!anime.isPlaying)
                {
                    choisi_etat_static(); ;
                }
                break;

            case StateBoss5.ETAT_parade:
                lockesHaveStatute = true;
                Touchable = false;
				Invincible = 0.5f;
                VarF[0] += tframe;
                // choisi_etat_static resets VarF[0], so the counter-attack check just below can't
                // also fire in the same frame.
                if (VarF[0] > 2f && Enerve < 8)
                    choisi_etat_static();
                if (VarF[0] > 2f && Enerve >= 6 && ((GameController.VblCounter_Display & 7) == 0) && Random.value > 0.8f)
                {
                    choisi_etat_attack(Random.Range(0, 2));
        				Invincible = 2f;
                }
                break;

            case StateBoss5.ETAT_mort:
                lockesHaveStatute = false;
                Touchable = true;
                VarF[0] += tframe;
                VarF[1] += tframe;
                // The body darkens by 0.1 per second and holds at 40% grey from 6 seconds on.
                float flat=1f-VarF[0] * 0.1f;
                if (flat < 0.4f)
                    flat = 0.4f;
                cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLOR,new Color(flat,flat,flat,1f),true);
                // BossGoPos was reset to OriginalPos this frame, so the target sits 2 * VarF[0]
                // above the ground spot. At 10 seconds that is 20 units up.
                BossGoPos.y += VarF[0] * 2f;
                if (VarF[0] <= 16f && (GameController.VblCounter_Display & 7) == 0)
                {
                    GameController.TheCameraScript.SetCameraChoc3D(pos, 3f + Random.value * 2, 1f);
                    if (Random.value > 0.3f)
                    {
                        GameController.PlayExtra3D(pos, GameController.GCO.SOUND_explo, 1f, 0.3f + Random.value * 0.2f);
                        sound_voice(false);
                        if (VarF[0] < 7f)
                            sound_voice2(false);
                    }
                    if (Random.value > 0.7f)
                        ExploseRandomPoint();
                }


                // Cpt makes each of the smoke bursts at 7.5 and 12.5 seconds fire only once.
                if (VarF[0] > 7.5f && Cpt == 0)
				{
					int nn;
					for (nn=0;nn<5;nn++)
					{
							Vector3 p=pos+Random.onUnitSphere*200.0f;
							p.y = GameController.TheTerrainScript.GetBaseY(ref p);
							GameController.myStructManager.insert_smoke(p,1f+Random.value*2,Vector3.zero,Random.value*50f,1);
					}
                    GameController.PlayExtra3D(pos, GameController.GCO.SOUND_choc, 1f, 0.5f);
                    GameController.TheCameraScript.SetCameraChoc3D(pos, 8f, 2f);
                    Cpt = 1;
                }
                
                if (VarF[0] > 7f && VarF[0] <= 16f && (GameController.VblCounter_Display & 7) == 0)
                {
                    Vector3 p= pos + Random.onUnitSphere * 200.0f;
                    p.y = GameController.TheTerrainScript.GetBaseY(ref p);
                    GameController.myStructManager.insert_smoke(p, 1f + Random.value * 2, Vector3.zero, Random.value * 50f,1);
                }

                if (VarF[0] > 12.5f && Cpt == 1)
                {
					int nn;
					for (nn=0;nn<5;nn++)
					{
							Vector3 p=pos+Random.onUnitSphere*200.0f;
							p.y = GameController.TheTerrainScript.GetBaseY(ref p);
							GameController.myStructManager.insert_smoke(p,1f+Random.value*2,Vector3.zero,Random.value*50f,1);
					}
                    GameController.PlayExtra3D(pos, GameController.GCO.SOUND_choc, 2f, 0.5f);
                    GameController.TheCameraScript.SetCameraChoc3D(pos, 8f, 2f);
                    Cpt = 2;
                }
                if (VarF[0] > 18)
                {
                    GameController.BossSpr = -100;
                }

                break;

            case StateBoss5.ETAT_shoot1:
                lockesHaveStatute = true;
                VarF[0] += tframe;
                // During attacks, Enerve is capped at 5.
                if (Enerve > 5)
                    Enerve = 5;
                // All the attacks end within 3 seconds, so they always turn toward the hero at
                // rate 5.
                if (VarF[0] < 3)
                    lookatspeed = 5f;

                if (VarF[0] < 2.0f)
                    Touchable = false;
                else
                    Touchable = true;

                // This offset is used below as a point in the hero's local space, so the boss aims
                // beside the hero instead of at it.
                extraVBodyRotation = new Vector3(10f, 100f, 0);
                if (VarF[0] >= 0.7f && VarF[0] <= 2.2f)
                {
                    Vector3 newpos;
                    // The hitbox alternates between the two sword points on each display frame, so
                    // one pooled object covers the length of the blade over two frames.
                    if ((GameController.VblCounter_Display & 1) == 0)
                        newpos = SwordDummy1.transform.position;
                    else
                        newpos = SwordDummy2.transform.position;
                    SetVirtualCollision(newpos, 148, 70, 1f,-1,-1,1f);
                }

                if (VarF[0] > 2.5f || HasImpacted)
                {
					Invincible=0;
                    choisi_etat_static();
                }



                break;

            case StateBoss5.ETAT_shoot2:
                lockesHaveStatute = true;
                VarF[0] += tframe;
                if (Enerve > 5)
                    Enerve = 5;
                if (VarF[0] < 3)
                    lookatspeed = 5f;

                if (VarF[0] < 2.0f)
                    Touchable = false;
                else
                    Touchable = true;
                extraVBodyRotation = new Vector3(0, 50, 0);
                // At 0.3 seconds the lunge target is fixed 60% of the way from OriginalPos toward
                // the hero, at ground height. The boss then slides there with its facing frozen.
                if (VarF[0] > 0.3f && Cpt == 0)
                {
                    Cpt = 1;
                    BossGoAttackPos=GameController.TheHeros.transform.position * 0.6f+OriginalPos*0.4f;
					BossGoAttackPos.y=OriginalPos.y;
                }
                if (Cpt > 0)
                {
					BossGoPos=BossGoAttackPos;
					needLookAt=false;
                }
                if (VarF[0] >= 0.58f && Cpt == 1)
                {
                    Cpt = 2;
                    GameController.PlayExtra3D(pos, GameController.GCO.SOUND_choc, 1f, 0.5f);
                    GameController.TheCameraScript.SetCameraChoc3D(pos, 8, 2);
                }
                if (VarF[0] >= 1.1f && Cpt == 2)
                {
                    Cpt = 3;
                    GameController.PlayExtra3D(pos, GameController.GCO.SOUND_choc, 1f, 0.5f);
                    GameController.TheCameraScript.SetCameraChoc3D(pos, 8, 2);
                }

                if (VarF[0] >= 0.38f && VarF[0] < 1.3f)
                {
                    Vector3 posc = Shoulder.transform.position;
                    // The hitbox sits 80% of the way from the hero to the shoulder.
                    posc = posc * 0.8f + GameController.TheHeros.transform.position * 0.2f;
                    SetVirtualCollision(posc, 20, 80, 1f,-1,-1,1f);

                }
                if (VarF[0] > 1.5f || HasImpacted)
                {
				Invincible=0;
                choisi_etat_static();
                }



                break;

            case StateBoss5.ETAT_shoot3:
                VarF[0] += tframe;
                lockesHaveStatute = true;
                if (Enerve > 5)
                    Enerve = 5;
                if (VarF[0] < 3)
                    lookatspeed = 5f;

                if (VarF[0] < 2.0f)
                    Touchable = false;
                else
                    Touchable = true;
                extraVBodyRotation = new Vector3(0, -10, 0);

                // Between 0.7 and 1.5 seconds the target is recomputed every frame, 30% of the way
                // toward the hero, so the boss follows the hero during the sweep.
                if (VarF[0] >= 0.7f && VarF[0] < 1.5f)
                {
                    BossGoAttackPos= GameController.TheHeros.transform.position * 0.3f + OriginalPos * 0.7f;
                    BossGoAttackPos.y=OriginalPos.y;
                    BossGoPos = BossGoAttackPos;

                    Vector3 newpos2;
                    if ((GameController.VblCounter_Display & 1) == 0)
                        newpos2 = SwordDummy1.transform.position;
                    else
                        newpos2 = SwordDummy2.transform.position;
					SetVirtualCollision(newpos2, 128+20, 50, 1f,-1,-1,1f);

                }

                // The trail keeps growing after the hitbox ends, until the state changes.
                if (VarF[0] >= 0.7f)
                    AddPointTrainee(MainDroite.transform.position, MainDroite.transform.rotation);
                
                // Graphics.DrawMesh only draws for the current frame, so it is called on every
                // frame of the state.
                if (IndexTrainee>0)
                Graphics.DrawMesh(TraineeMesh, Matrix4x4.identity, MatTrainee, CAMERA_3D_LAYER_MASK);

                if (VarF[0] > 3f || HasImpacted)
                {
					Invincible=0;
                    choisi_etat_static();
                }


                break;


        }
		
      
		
#endregion ia

#region RELOC
        if (needLookAt)
        {
            Vector3 wp1 = WeakPoint[0].transform.position;
            Quaternion rotationTo = Quaternion.LookRotation(GameController.TheHeros.transform.TransformPoint(extraVBodyRotation) - wp1);
            // The lerp factor depends on the state: 0.12 when idle, 1 when walking and 5 during
            // attacks. Quaternion.Lerp clamps the factor at 1.
            CurrentOrientation = Quaternion.Lerp(CurrentOrientation, rotationTo, tframe * lookatspeed);
        }
        pos = Vector3.Lerp(pos, BossGoPos, tframe * 2f);



        // The jolt is applied after the facing, so it turns the body around its own axes.
        transform.rotation = CurrentOrientation * Quaternion.Euler(ExtraRotation);
        transform.position = pos;
#endregion reloc


#region FLAT NORMAL SHADER
        // During invincibility the boss shows the dark-red flat colour on every other display
        // frame.
        if (Invincible > 0f && (GameController.VblCounter_Display & 1) > 0)
        {
            Flat_R = 0.1f;
            Flat_G = 0f;
            Flat_B = 0f;
        }
        if (Flat_R >= 0f && !GameController.TheCameraScript.JumpInProgress)
        {
            cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR, new Color(Flat_R, Flat_G, Flat_B, 1f),true);
        }
        else
        if (Etat != StateBoss5.ETAT_mort)
        {
                // SetShaderBossImpact takes one impact at a time. When several points are
                // flashing, one is shown per frame in turn, chosen by VblCounter_Display % n.
                int n=0;
                for (int i = 0; i < NbWeakPoint; i++)
                        if (ImpactShaderColor[i].a > 0f)
                                n++;
              if (n==0)
                cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white,false);
                else
                {
                    int nn=0;
                    int current=0;
                    if (n > 1)
                        current = GameController.VblCounter_Display % n;
                    for (int i = 0; i < NbWeakPoint; i++)
                                if (ImpactShaderColor[i].a > 0f)
                                    {
                                        if (nn==current)
                                        {
                                            ImpactShaderImpact[i]=WeakPoint[i].collider.bounds.center;
                                            ImpactShaderAttenuation[i]=((SphereCollider)WeakPoint[i].collider).radius*400;
                                            if (GameController.TegraMode)
                                              cs.SetShaderBossImpact(ImpactShaderColor[i],ImpactShaderImpact[i],ImpactShaderAttenuation[i]);
                                            else
                                              cs.SetShaderBossImpact(ImpactShaderColor[i],ImpactShaderImpact[i],ImpactShaderAttenuation[i]);
                                        }
                                        nn++;
                                        // Every flashing point fades by 8 per second of alpha, but
                                        // only while this branch runs.
                                        ImpactShaderColor[i].a -= tframe*8;
                                        if (ImpactShaderColor[i].a < 0f)
                                            ImpactShaderColor[i].a=0f;
                                    }
                    
                }
                                        
        }
#endregion
		
#region LOCK MISSILE

	for (int i = 0; i < NbWeakPoint; i++) 
	{
				// Locks exist only in the states that set lockesHaveStatute. They are dropped in
				// arrive, presentation_weak_point and mort.
				if (lockesHaveStatute) 
		{
						if (LockIndex [i] < 0) 
			{
								LockIndex [i] = GameController.MissileLockSystem.GetLock (WeakPoint [i], 2f, 1f, 0f, 100f, true);
								LockID [i] = GameController.MissileLockSystem.GetLockID (LockIndex [i]);
						}
				} else if (LockIndex [i] >= 0) {
						GameController.MissileLockSystem.DeleteLock (LockIndex [i], LockID [i]);
						LockIndex [i] = -1;
				}
				if (LockIndex [i] >= 0)
						LockIndex [i] = GameController.MissileLockSystem.UpdateLock (LockIndex [i], LockID [i], true);
		}
        #endregion

#region SHADOW
        if (NeedShadow > 0f)
        {
            GameController.SpriteEffect.SetRenderingParametersIndex(2);
            GameController.SpriteEffect.Insert3DSpriteShadow(Bassin.transform.position, NeedShadow, 24, NeedShadowLight,20f);
        }
#endregion

        GameController.BossEnergieCurrent = Life;
		
#region CLEAR DAMAGES		
		        
		// CurrentDamagePos isn't cleared, because a CurrentDamage of 0 makes the next first hit
		// overwrite it.
		for (int TMP_count=0;TMP_count <NbWeakPoint;TMP_count++)
    {
    
        CurrentDamage[TMP_count]=0;
        CurrentDamageEject[TMP_count]=false;
        CurrentDamageFlamme[TMP_count]=false;
        CurrentDamageSlowMotion[TMP_count]=false;
        CurrenDamageMissile[TMP_count]=false;
    }
#endregion
	
	}
}
