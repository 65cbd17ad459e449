/*
 * Runs one boss enemy with three weak points through a state machine that advances once per frame
 * in Update. ApplyDamage only accumulates per-weak-point damage, flags and an averaged hit
 * position for the current frame. Update turns those into life loss, hit reactions, shader flashes
 * and camera jumps, then clears them at the end of the frame. Init depends on the child references
 * that Awake looks up; each choisi_etat_* method switches state and resets the shared timer
 * VarF[0] and step counter Cpt. Update also acquires and releases flames, a pooled virtual
 * collision, the laser, a looping pooled audio channel and missile locks as the state requires.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class Boss4Script : MonoBehaviour 
{
	const int CAMERA_3D_LAYER_MASK = (1<<0)|(1<<1)|(1<<4);

    const int NbWeakPoint = 3;

    /// <summary>
    /// All per-point arrays share the same index 0..NbWeakPoint-1, so index i in any of them refers
    /// to WeakPoint[i].
    /// </summary>
    GameObject[] WeakPoint = new GameObject[NbWeakPoint];
    /// <summary>
    /// A value of -1 in LockIndex means no missile lock is held for that weak point.
    /// </summary>
    int[] LockIndex = new int[NbWeakPoint];
    int[] LockID = new int[NbWeakPoint];

    Vector3[] WeakPointOffset = new Vector3[NbWeakPoint];
    Vector3[] WeakPointLookAt = new Vector3[NbWeakPoint];

    /// <summary>
    /// An alpha above zero marks a weak point as highlighted; Update fades the alpha by 8 per
    /// second and only draws the impact shader for points whose alpha is still positive.
    /// </summary>
    Color[] ImpactShaderColor = new Color[NbWeakPoint];
    Vector3[] ImpactShaderImpact = new Vector3[NbWeakPoint];
    float[] ImpactShaderAttenuation = new float[NbWeakPoint];
    /// <summary>
    /// Burning level per weak point in the range 0..1; Update draws it with draw_flamme and lowers
    /// it by 0.5 per second, so a full level lasts two seconds.
    /// </summary>
    float[] ImpactInFlamme = new float[NbWeakPoint];

    /// <summary>
    /// These sixteen-slot arrays form a ring buffer of moving flame sprites, written by
    /// insert_flame and advanced by RunFlame.
    /// </summary>
    float[] FlameScale = new float[16];
    Vector3[] FlamePos = new Vector3[16];
    bool[] FlameActive = new bool[16];
    Color[] FlameColor = new Color[16];
    Vector3[] FlameStep = new Vector3[16];
    GameObject[] FlameVC = new GameObject[16];
    VirtualCollisionScript[] FlameVCs = new VirtualCollisionScript[16];
    /// <summary>
    /// Set when a flame is inserted and recomputed by RunFlame, so RunFlame stops being called once
    /// every slot has gone inactive.
    /// </summary>
    bool HasFlame;
    int IndexFlame;


    string ANIME_fly = "fly";
    string ANIME_mort = "death";
    string ANIME_encaisse1 = "hit1";
    string ANIME_encaisse2 = "hit2";
    string ANIME_shoot1 = "shoot1";
    string ANIME_shoot2 = "shoot2";
    string ANIME_shoot3 = "shoot3";
    string ANIME_parade = "takeoff";


    MovementPathData pathData = new MovementPathData();
    public int TheLife = 1000;
    StateBoss4 Etat;
    ChangeShaderCollider cs;
    Vector3 Speed;
    int[] CurrentDamage = new int[NbWeakPoint];
    bool[] CurrentDamageEject = new bool[NbWeakPoint];
    bool[] CurrentDamageFlamme = new bool[NbWeakPoint];
    Vector3[] CurrentDamagePos = new Vector3[NbWeakPoint];
    bool[] CurrentDamageSlowMotion = new bool[NbWeakPoint];
    float[] CurrentDamageSlowMotionDelay = new float[NbWeakPoint];
    bool[] CurrenDamageMissile = new bool[NbWeakPoint];
    Quaternion CurrentOrientation;
    Animation anime;
    float[] AnimeSpeed = null;
    bool AnimePaused = false;
    /// <summary>
    /// Cpt counts steps inside the current state and VarF[0] holds seconds spent in it; both are
    /// reset by the state entry methods, and VarF[1] is a second timer used by shoot2 and by the
    /// death state.
    /// </summary>
    int Cpt;
    float[] VarF = new float[8];
    /// <summary>
    /// Hits only reduce Life while this is true and Invincible is zero.
    /// </summary>
    bool Touchable;

    /// <summary>
    /// Update sets Flat_R to -1 each frame; a value of zero or more selects the flat-colour shader
    /// for that frame.
    /// </summary>
    float Flat_R = 0;
    float Flat_G = 0;
    float Flat_B = 0;
    /// <summary>
    /// Raised by one on each frame with a new hit, up to 10, and lowered by 1.5 per second; its
    /// thresholds drive the counter-attack and parade choices.
    /// </summary>
    float Enerve = 0;
    /// <summary>
    /// Seconds left during which hits do not cost life; Update counts it down to zero.
    /// </summary>
    float Invincible = 0;
    /// <summary>
    /// Euler offset applied on top of CurrentOrientation for hit recoil and tilts; Update eases it
    /// back to zero each frame.
    /// </summary>
    Vector3 ExtraRotation = Vector3.zero;

    /// <summary>
    /// Maximum life after the difficulty scaling in Init; Life is the current value and TotalDamage
    /// the damage taken since the last burst of weak-point explosions.
    /// </summary>
    int TheLifeCopy;
    int Life;
    int TotalDamage;

    GameObject VC = null;
    VirtualCollisionScript VCs = null;
    /// <summary>
    /// Frames left before the pooled virtual collision is returned if SetVirtualCollision stops
    /// refreshing it.
    /// </summary>
    int VirtualCollisionTimeoutCpt = 0;
    string LastAnimationName;

    /// <summary>
    /// Reports whether the tail collision in the shoot2 state has touched something, which ends
    /// that attack early.
    /// </summary>
    bool HasImpacted = false;

    /// <summary>
    /// Ground height under the spawn point; the boss never hovers lower than BaseY + 30.
    /// </summary>
    float BaseY;

    LaserScript TheLaserScript;
    bool LaserStatus;

    /// <summary>
    /// Drives both the pitch and the volume of the looping turbine sound; Init sets it to -1 so the
    /// sound starts silent.
    /// </summary>
    float turbinesound = 0;
    /// <summary>
    /// Index of the locked pooled audio source, or -1 while none is held.
    /// </summary>
    int ChannelLocked = -1;

	GameObject TheLaser;
	GameObject TheHead;
	GameObject TheTail;

    /// <summary>
    /// Smoothed laser aim that lags behind the direction to the hero.
    /// </summary>
    Quaternion LaserPreviousRotation;
    /// <summary>
    /// Horizontal home position that Update pulls the boss back towards; only its x and z matter,
    /// because its y is overwritten each frame.
    /// </summary>
    Vector3 RomPosition;
    /// <summary>
    /// Fixed lunge target picked once at the start of the shoot2 attack.
    /// </summary>
    Vector3 AttackPosition;

    public enum StateBoss4
    {
        ETAT_arrive = 0,
        ETAT_static = 1,
        ETAT_mort = 2,
        ETAT_encaisse = 3,
        ETAT_shoot1 = 4,
        ETAT_shoot2 = 5,
        ETAT_shoot3 = 6,
        ETAT_parade = 7,
        ETAT_presentation_weak_point = 8,
    
    }

    /// <summary>
    /// Searches every descendant, inactive ones included, and returns the first whose name matches
    /// in hierarchy order, or null when none does.
    /// </summary>
    GameObject GetChild(string name)
    {
        Component[] bodys = GetComponentsInChildren(typeof(Transform), true);

        foreach (Transform body in bodys)
        {
            if (body.gameObject.name == name) return body.gameObject;

		}
		return null;
    }

    /// <summary>
    /// Maps a hit object to its weak-point index, or -1 when the object is not a weak point.
    /// </summary>
    int getweakpoint(GameObject g)
    {
        int i;

        for (i = 0; i < NbWeakPoint; i++)
        {
            if (g == WeakPoint[i]) return i;
        }

        return -1;
    }

    /// <summary>
    /// Only records damage for this frame; Update applies it and then zeroes these arrays, so
    /// several hits in one frame add up.
    /// </summary>
    void ApplyDamage(ColInfo data)
    {
        int n = data.force;
        // Once Life has reached zero, further hits are ignored.
        if (Life == 0) return;

        int i = getweakpoint(data.hit);

        if (i >= 0)
        {
            GameController.Check_Shoot_Accuracy();

            CurrenDamageMissile[i] = data.missile;
            // The force packs flags above a 7-bit damage value: 0x200 requests slow motion, 0x100
            // sets eject, and 0x80 sets both flame and eject. For example 0x385 gives slow motion,
            // eject, flame and 5 damage.
            if (n >= 0x200)
            {
                n -= 0x200;
                // Slow motion is only requested when this point's two-second cooldown has run out.
                if (CurrentDamageSlowMotionDelay[i] <= 0)
                    CurrentDamageSlowMotion[i] = true;

            }

            if (n >= 0x100)
            {
                n -= 0x100;
                CurrentDamageEject[i] = true;

            }

            if (n >= 0x80)
            {
                CurrentDamageFlamme[i] = true;
                n -= 0x80;
                CurrentDamageEject[i] = true;
            }

            n &= 0x7F;
            // The first hit of the frame sets the position; each later one is averaged with the
            // running value, so hits at 0, 10 and 20 give 12.5.
            if (CurrentDamage[i] == 0)
            {
                CurrentDamagePos[i]=data.pos;
            }
            else
            {
                CurrentDamagePos[i] += data.pos;
                CurrentDamagePos[i] *= 0.5f;
            }
            CurrentDamage[i] += n;
        }
    }

    /// <summary>
    /// Builds the shader switcher, configures the animation clips and finds the weak points, laser,
    /// head and tail by child name.
    /// </summary>
    void Awake()
	{
        cs = new ChangeShaderCollider(gameObject, "boss4", GetInstanceID(), ChangeShaderCollider.ShaderType.LITEDDIFFUSE, false);

        anime = GetComponentInChildren<Animation>();

        // The impact materials are precomputed here so the impact shader can be selected later in
        // Update.
        if (GameController.TegraMode)
            cs.PreCalculBossImpactMaterial(ChangeShaderCollider.ShaderType.BOSSBSRIMPACT, ChangeShaderCollider.ShaderType.BOSSBSIMPACT,ChangeShaderCollider.ShaderType.BOSSLDIMPACT);
        else
            cs.PreCalculBossImpactMaterial(ChangeShaderCollider.ShaderType.BOSSLDIMPACT, ChangeShaderCollider.ShaderType.BOSSLDIMPACT, ChangeShaderCollider.ShaderType.BOSSLDIMPACT);

        // fly loops, the two hit clips play once, and the death, attack and parade clips
        // ping-pong; death plays at 0.4 speed and fly at 1.5.
        AnimationState state;
        state = anime[ANIME_fly];
        state.wrapMode = WrapMode.Loop;
        state.speed = 1.5f;
        state = anime[ANIME_mort];
        state.wrapMode = WrapMode.PingPong;
        state.speed = 0.4f;
        state = anime[ANIME_encaisse1];
        state.wrapMode = WrapMode.Once;
        state.speed = 1.0f;
        state = anime[ANIME_encaisse2];
        state.wrapMode = WrapMode.Once;
        state.speed = 1.0f;
        state = anime[ANIME_shoot1];
        state.wrapMode = WrapMode.PingPong;
        state.speed = 1.0f;
        state = anime[ANIME_shoot2];
        state.wrapMode = WrapMode.PingPong;
        state.speed = 1.0f;
        state = anime[ANIME_shoot3];
        state.wrapMode = WrapMode.PingPong;
        state.speed = 1.0f;
        state = anime[ANIME_parade];
        state.wrapMode = WrapMode.PingPong;
        state.speed = 1.0f;
        

        // The names are looked up in the hierarchy; GetChild returns null when a name is missing.
        WeakPoint[0] = GetChild("Bip01 HeadNub");
        WeakPoint[1] = GetChild("Bip01 R Hand");
  		WeakPoint[2] = GetChild("Bip01 L Hand");
		
		// Camera offsets used when the camera jumps to each weak point; only the first point is
		// shifted sideways.
		WeakPointOffset[0] = new Vector3(100, -50, -200);
		WeakPointOffset[1] = new Vector3(0, -50, -200);
		WeakPointOffset[2] = new Vector3(0, -50, -200);

        WeakPointLookAt[0] = new Vector3(0, 0, 0);
        WeakPointLookAt[1] = new Vector3(0, 0, 0);
        WeakPointLookAt[2] = new Vector3(0, 0, 0);

        // TheHead is the same child as WeakPoint[0], so laser, flames and the attack aim all start
        // from that point.
        TheLaser = GetChild("LaserEnemy");
        TheHead = GetChild("Bip01 HeadNub");
        TheTail = GetChild("Bip01 Tail5");
        TheLaserScript = TheLaser.gameObject.GetComponentInChildren<LaserScript>();
	}

    /// <summary>
    /// Places the boss on the terrain, puts the hero into boss mode, scales life by difficulty and
    /// resets every per-fight array before entering the arrival state.
    /// </summary>
    public void Init(Vector3 pos)
    {
        BaseY = GameController.TheTerrainScript.GetBaseY(ref pos);

        pos.y = BaseY;
        LastAnimationName = "";

        transform.position = pos;
        GameController.TheHeroScript.CopyPathData(ref pathData);
        GameController.pathManager.UpdatePathData(ref pathData, pos);
        // The boss faces along the path plane's local -Z direction, flattened to the horizontal.
        Vector3 Dir = pathData.pathPlane.localToWorldRotation * (new Vector3(0, 0, -100));
        Dir.y = 0;
        CurrentOrientation = Quaternion.LookRotation(Dir);
        transform.rotation = CurrentOrientation;
        GameController.TheHeroScript.SetBossMode(pos, 300, -300, CurrentOrientation, 0.8f, 700, 150, false,false);


        // The boss starts 1200 units above the ground; the arrival state's vertical pull brings it
        // down towards the hero.
        pos.y += 1200;
        transform.position = pos;
        RomPosition = pos;


        choisi_etat_arrive();
        Enerve = 0;
        Invincible = 0;
        for (int i = 0; i < NbWeakPoint; i++)
        {
            CurrentDamage[i] = 0;
            CurrentDamageEject[i] = false;
            CurrentDamageFlamme[i] = false;
            CurrentDamageSlowMotion[i] = false;
            CurrenDamageMissile[i] = false;
            // Locks start released; Update requests them only in states that set AttractedTarget.
            LockID[i] = -1;
            LockIndex[i] = -1;
            ImpactShaderColor[i].a = 0;
            ImpactInFlamme[i] = 0;
            CurrentDamageSlowMotionDelay[i] = 0;
        }

        Speed = Vector3.zero;
        ExtraRotation = Vector3.zero;


        VirtualCollisionTimeoutCpt = 0;
        VC = null;
        VCs = null;

        TotalDamage = 0;

        TheLifeCopy = TheLife;
        // Integer maths scales before dividing: with TheLife 1000, levels 0 to 3 give 700, 800,
        // 900 and 1000; any other level keeps TheLife unchanged.
        switch (GameController.DataOption.DifficultyLevel)
        {
            case 0:
                TheLifeCopy *= 70;
                TheLifeCopy /= 100;
                break;
            case 1:
                TheLifeCopy *= 80;
                TheLifeCopy /= 100;
                break;
            case 2:
                TheLifeCopy *= 90;
                TheLifeCopy /= 100;
                break;
            case 3:
                TheLifeCopy *= 100;
                TheLifeCopy /= 100;
                break;
        }


        Life = TheLifeCopy;

        // Publishes maximum and current energy; Update keeps BossEnergieCurrent in step with Life
        // every frame.
        GameController.BossEnergieMax = TheLifeCopy;
        GameController.BossEnergieCurrent = Life;

        TheLaserScript.Stop();
        LaserStatus = false;

        turbinesound = -1;
        ChannelLocked = -1;

        // Clears all sixteen flame slots and restarts the ring at slot 0.
        HasFlame = false;
        for (int i = 0; i < 16; i++)
        {
            FlameActive[i] = false;
            FlameVC[i] = null;
            FlameVCs[i] = null;
        }
        IndexFlame = 0;

        GameController.Heros_stat_nmi_total++;
    }

    /// <summary>
    /// Writes a flame into the next ring slot, overwriting the oldest one once sixteen are in use.
    /// </summary>
    void insert_flame(Vector3 pos, Vector3 step, Color c, float scale)
    {
        // A slot that still holds a collision keeps it; otherwise one is taken from the pool, and
        // if the pool is empty the flame is still drawn but collides with nothing.
        if (FlameVC[IndexFlame] == null)
        {
            FlameVC[IndexFlame] = GameController.GetVirtualCollisionFromPool();
            if (FlameVC[IndexFlame] != null)
            {
                FlameVCs[IndexFlame] = FlameVC[IndexFlame].GetComponent<VirtualCollisionScript>();
                FlameVC[IndexFlame].SetActiveRecursively(true);
                FlameVCs[IndexFlame].Init(0x1000, pos, 40, 0x85, 1f,-1,-1,1.0f);
            }
        }
        FlamePos[IndexFlame] = pos;
        FlameStep[IndexFlame] = step;
        FlameColor[IndexFlame] = c;
        FlameScale[IndexFlame] = scale;
        FlameActive[IndexFlame] = true;
        HasFlame = true;
        IndexFlame++;
        // Masking with 15 wraps the index from 15 back to 0.
        IndexFlame &= 15;

    }

    /// <summary>
    /// Moves each active flame by its step times the frame time, fades it, releases its collision
    /// and then retires it as it darkens, and draws the rest as 3D sprites.
    /// </summary>
    void RunFlame(float tf)
    {
        HasFlame = false;
        GameController.SpriteEffect.SetRenderingParametersIndex(1);
        for (int i = 0; i < 16; i++)
        {
            if (FlameActive[i] == true)
            {
                HasFlame = true;
                FlamePos[i] += FlameStep[i] * tf;
                // Each frame moves the colour a fraction tf of the way to black; at tf 0.02 a
                // white flame drops below 0.2 after about 80 frames and a 0.5 grey one after about
                // 45.
                FlameColor[i] = Color.Lerp(FlameColor[i], Color.black, tf);
                // Below 0.2 on every channel the flame stops colliding and its collision goes back
                // to the pool, while the sprite keeps fading.
                if (FlameColor[i].r < 0.2f && FlameColor[i].g < 0.2f && FlameColor[i].b < 0.2f )
                {
                    if (FlameVCs[i] != null)
                    {
                        FlameVCs[i].Stop();
                        FlameVCs[i]=null;
                        FlameVC[i].SetActiveRecursively(false);
                        FlameVC[i] = null;
                    }
                }
                // Below 0.1 on every channel the slot is freed and the sprite is no longer drawn.
                if (FlameColor[i].r < 0.1f && FlameColor[i].g < 0.1f && FlameColor[i].b < 0.1f)
                {
                    FlameActive[i] = false;
                    continue;
                }
                GameController.SpriteEffect.Insert3DSprite(FlamePos[i], new Vector3(FlameScale[i], FlameScale[i], 1), FlameColor[i], 46);

                if (FlameVCs[i] != null)
                    FlameVCs[i].Run(FlamePos[i], 40, true);
            }
        }
    }

    /// <summary>
    /// Plays at the first weak point with a one-in-two chance unless forced; the last argument
    /// ranges from 1 to 1.5 here, 1.3 to 1.8 in sound_voice2 and 0.5 to 1 in sound_voice3.
    /// </summary>
    void sound_voice(bool force)
    {
        if (Random.value > 0.5f || force)
            GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_monsterdead, 1, (1 + Random.value * 0.5f));
    }
    void sound_voice2(bool force)
    {
        if (Random.value > 0.5f || force)
            GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_monsterdead2, 1, (1.3f + Random.value * 0.5f));
    }
    void sound_voice3(bool force)
    {
        if (Random.value > 0.5f || force)
            GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_monsterdead2, 1, (0.5f + Random.value * 0.5f));
    }
    void sound_hu()
    {
        if (Random.value >= 0.5f) GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_hu1, 1, (0.4f + Random.value * 0.1f));
        else GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_hu2, 1, (0.4f + Random.value * 0.1f));

    }
    void sound_voice_rire(float freq)
    {
        GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_monsterdead2, 1, freq);
    }

    /// <summary>
    /// Skips the call when the clip is already the last one requested, so a running fade is not
    /// restarted.
    /// </summary>
    void AnimeCrossFadeDifferent(string name, float v)
    {
        if (name == LastAnimationName) return;
        anime.CrossFade(name, v);
        LastAnimationName = name;
    }
    void AnimeCrossFade(string name, float v)
    {
        anime.CrossFade(name, v);
        LastAnimationName = name;

    }

    void AnimeCrossFadeQueued(string name, float v)
    {
        anime.CrossFadeQueued(name, v);
        LastAnimationName = name;

    }
    /// <summary>
    /// Sample applies the fly pose at once; the boss cannot be hurt during the arrival.
    /// </summary>
    void choisi_etat_arrive()
	{
		Etat = StateBoss4.ETAT_arrive;
		Cpt = 0;
        VarF[0] = 0;
        AnimeCrossFade(ANIME_fly, 0.5f);
        anime.Sample();
        Touchable = false;
	}

    /// <summary>
    /// Cpt here counts the weak points already shown by the camera.
    /// </summary>
    void choisi_etat_presentation_weak_point()
    {
        Etat = StateBoss4.ETAT_presentation_weak_point;
        Cpt = 0;
        VarF[0] = 0;
        AnimeCrossFade(ANIME_fly, 0.5f);
    }

    void choisi_etat_static()
	{
		Etat = StateBoss4.ETAT_static;
		Cpt = 0;
        VarF[0] = 0;
        AnimeCrossFade(ANIME_fly, 0.5f);
	}

    /// <summary>
    /// Ends the fight: hero controls, timer and overlay are turned off, music stops and the
    /// destroyed-enemy statistic is incremented.
    /// </summary>
    void choisi_etat_mort()
    {
        Etat = StateBoss4.ETAT_mort;
        Cpt = 0;
        VarF[0] = 0;
        AnimeCrossFade(ANIME_mort,0.5f);
        GameController.Heros_Time_Is_On = false;
        GameController.Heros_CanShoot = false;
        GameController.Heros_Draw_Overlay = false;
        Invincible = 0;
        Enerve = 0;
        GameController.PlayMusic(GameController.MUSIC.MUSIC_none,false);
        GameController.Heros_stat_nmi_destroyed++;
    }


    /// <summary>
    /// Values 0, 1 and 2 select the three attack states; each resets both timers and clears the
    /// tail-impact flag.
    /// </summary>
    void choisi_etat_attack(int n)
	{
        HasImpacted=false;
        switch (n)
        {
            case 0:
                AnimeCrossFade(ANIME_shoot1, 0.25f);
                Etat = StateBoss4.ETAT_shoot1;
                break;
            case 1:
                AnimeCrossFade(ANIME_shoot2, 0.25f);
                Etat = StateBoss4.ETAT_shoot2;
                break;
            case 2:
                // The laser is aimed from the head at the hero before the state starts, so the
                // smoothing in shoot3 begins from a valid rotation.
                LaserPreviousRotation = Quaternion.LookRotation(GameController.TheHeros.transform.position - TheHead.transform.position);
                TheLaser.transform.rotation = LaserPreviousRotation;
                TheLaser.transform.position = TheHead.transform.position;
                AnimeCrossFade(ANIME_shoot3, 0.25f);
                Etat = StateBoss4.ETAT_shoot3;
                break;
		}
		Cpt = 0;
        VarF[0] = 0;
        VarF[1] = 0;
	}
	
	/// <summary>
	/// Type 0 or 1 chooses the hit clip; any other type keeps the current animation but still
	/// enters the state and plays both voices.
	/// </summary>
	void choisi_etat_encaisse(int type)
	{
		Etat = StateBoss4.ETAT_encaisse;
        if (type==0)
        {
            AnimeCrossFade(ANIME_encaisse1, 0.1f);
        }
        if (type == 1)
        {
            AnimeCrossFade(ANIME_encaisse2, 0.1f);
        }

		Cpt = 0;
        VarF[0] = 0;
        sound_voice(true);
        sound_voice2(true);
    }

    /// <summary>
    /// Entering parade grants half a second of invincibility, and the parade state renews it every
    /// frame.
    /// </summary>
    void choisi_etat_parade()
    {
        Invincible = 0.5f;
        Etat = StateBoss4.ETAT_parade;
        Cpt = 0;
        VarF[0] = 0;
        AnimeCrossFade(ANIME_parade, 0.1f);
    }

    /// <summary>
    /// Draws sixteen flickering sprites scattered inside the weak point's sphere collider; the cast
    /// requires that collider to be a SphereCollider.
    /// </summary>
    void draw_flamme(int index, float level)
    {
        if (level < 0) level = 0;
        if (level > 1) level = 1;

        GameController.SpriteEffect.SetRenderingParametersIndex(1);
        // Steps through 0, 1 and 2 once every 32 display frames, giving sprite indices 8 to 10.
        int cpt = (GameController.VblCounter_Display>>5)%3;
        Color c = new Color(level, level, level, 1);
        Vector3 pos = WeakPoint[index].collider.bounds.center;
        float r = ((SphereCollider)WeakPoint[index].collider).radius;
        int i;
        for (i = 0; i < 16; i++)
        {
            // With level 1 and radius 100 the scale falls between 0.5 and 1.0, and the sprite is
            // twice as tall as wide.
            float scale = (0.05f + 0.05f * Random.value) * level*r*0.1f;
            GameController.SpriteEffect.Insert3DSprite(
                pos + WeakPoint[index].transform.TransformDirection(Random.insideUnitSphere * r),
                new Vector3(scale * 1.0f, scale * 2, 1),
                c,
                8 + cpt);
        }
    }

    /// <summary>
    /// Takes a collision from the pool on first use and initialises it only then; later calls just
    /// move it and refresh its timeout.
    /// </summary>
    void SetVirtualCollision(Vector3 pos, int force, float radius, float delay,int sound,int typeimpact,float scale)
    {
        if (VC == null)
        {
            VC = GameController.GetVirtualCollisionFromPool();
            if (VC == null) return;
            VCs = VC.GetComponent<VirtualCollisionScript>();
            VC.SetActiveRecursively(true);
            VCs.Init(0x1000, pos, radius, force, delay,sound,typeimpact,scale);
        }
        VCs.Run(pos, radius, true);
        // Tracks whether the pooled collision has touched anything since it was initialised.
        HasImpacted=VCs.AllTimeCollided();

        // Together with the decrement at the start of each Update, this keeps the collision alive
        // for one frame without a refresh and returns it on the second.
        VirtualCollisionTimeoutCpt = 2;

    }

    /// <summary>
    /// Counts the timeout down and returns the collision to the pool when it reaches zero; passing
    /// true returns it immediately.
    /// </summary>
    void ReleaseVirtualCollision(bool now)
    {
        if (VirtualCollisionTimeoutCpt > 0 || now)
        {
            VirtualCollisionTimeoutCpt--;
            if (now) VirtualCollisionTimeoutCpt = 0;
            if (VC != null && VirtualCollisionTimeoutCpt == 0)
            {
                VCs.Stop();
                VCs = null;
                VC.SetActiveRecursively(false);
                VC = null;
            }
        }
    }


    /// <summary>
    /// Explodes at a weak point with sound, camera shake and a bonus drop.
    /// </summary>
    void ExplosePoint(int i)
    {

        // Places the explosion on the collider's surface on the side facing the camera: the centre
        // plus the radius along the direction to the camera.
        Vector3 pos = GameController.TheCamera.transform.position - WeakPoint[i].collider.bounds.center;
        pos = pos.normalized * ((SphereCollider)WeakPoint[i].collider).radius;
        pos += WeakPoint[i].collider.bounds.center;
        GameController.InsertNewExplo(pos, 3, 3);
        GameController.PlayExtra3D(pos, GameController.GCO.SOUND_explo, 1, 0.5f + Random.value * 0.5f);
        GameController.TheCameraScript.SetCameraChoc3D(pos, 3f + Random.value * 1f, 1);

        // Below 900 the bonus type is drawn from the first five enum values (Random.Range excludes
        // 5); otherwise a POWER bonus is dropped.
        if (GameController.PowerUp_Delay < 900)
        {
            GameController.InsertBonus(pos, (BonusScript.BonusType)Random.Range(0, 5),false);
        }
        else
        {
            GameController.InsertBonus(pos, BonusScript.BonusType.POWER, false);
        }
    }

    /// <summary>
    /// Picks one active transform in the hierarchy, the root included, and explodes there with a
    /// gold bonus.
    /// </summary>
    void ExploseRandomPoint()
    {
        Component[] trs = GetComponentsInChildren(typeof(Transform), false);
        int nb = trs.Length;
        int choose = Random.Range(0, nb);
        nb = 0;
        foreach(Transform body in trs)
        {
            if (nb == choose)
            {
                Vector3 pos = body.position;
                GameController.InsertNewExplo(pos, 3, 2);
                GameController.PlayExtra3D(pos, GameController.GCO.SOUND_explo, 1, 0.5f + Random.value * 0.5f);
                GameController.TheCameraScript.SetCameraChoc3D(pos, 3f + Random.value * 1f, 1);
                GameController.InsertBonus(pos, BonusScript.BonusType.GOLD, false);

                return;
            }
            nb++;
        }
    }

    /// <summary>
    /// The user data 100 + n tags this camera jump so Update can recognise its end and explode that
    /// point.
    /// </summary>
    void ShowImpactPoint(int n)
    {
        GameController.TheCameraScript.SetCameraJumper(WeakPointOffset[n], WeakPointLookAt[n], -1, WeakPoint[n].transform, 100 + n, 36);

    }

    /// <summary>
    /// Pauses or resumes the animation, applies this frame's damage, runs the current state, then
    /// moves and rotates the boss and updates shaders, laser, flames, sound and locks before
    /// clearing the damage arrays.
    /// </summary>
    void Update()
	{
        // On the first paused frame the clip speeds are saved and frozen; every paused frame
        // returns before any game logic runs.
        if (PauseScript.PauseStatus>0)
        {
            if (!AnimePaused)
            {
                AnimeSpeed = new float[PauseScript.PauseAnimationGetNb(anime)];

                PauseScript.PauseAnimation(anime, ref AnimeSpeed);
                AnimePaused = true;
            }
            return;
        }
        if (AnimePaused)
        {
            PauseScript.UnPauseAnimation(anime, ref AnimeSpeed);
            AnimePaused = false;
        }
 
        bool ChangeOrientation = true;
        bool ChangePos = true;
        bool AttractToHero = false;
        Vector3 CurrentPos = transform.position;
		float tf = GameController.DeltaTimeFloat;
        bool AttractedTarget = false;
        float attract_target_factor = 0.5f;
        float attract_position_factor = 1.0f;
        bool laser_on = false;


        // Reset each frame so the flat colour only appears when the invincibility blink sets it
        // below.
        Flat_R = -1;
        Enerve-=tf*1.5f;
        if (Enerve < 0) Enerve = 0;
        Invincible-=tf;
        if (Invincible < 0) Invincible = 0;

        // Eases the recoil back towards zero by the fraction tf each frame.
        ExtraRotation = Vector3.Lerp(ExtraRotation, Vector3.zero , tf);

        float angle = 180 - Quaternion.Angle(CurrentOrientation, GameController.TheHeroScript.CurrentOrientation);

        ReleaseVirtualCollision(false);
        int hit = 0;
        bool newhit = false;
        for (int i = 0; i < NbWeakPoint; i++)
        {
            // On decompte le temps entre deux slow motion pour ce point.
            CurrentDamageSlowMotionDelay[i] -= tf;
            if (CurrentDamageSlowMotionDelay[i] <= 0.1f) CurrentDamageSlowMotionDelay[i] = 0;
            // On detecte la fin de transition vers le point impact. -> on explose le point
            if (GameController.TheCameraScript.JumpInProgress)
            {
                if (GameController.TheCameraScript.GetCameraJumperUserData() == 100 + i)
                {
                    // Clearing the tag first makes this trigger only once per jump.
                    GameController.TheCameraScript.SetCameraJumperUserData(-1);
                    choisi_etat_encaisse(Random.Range(0,3));
                    ExplosePoint(i);
                }
            }

            // The burn fades from 1 to 0 over two seconds.
            if (ImpactInFlamme[i] > 0)
            {
                draw_flamme(i, ImpactInFlamme[i]);
                ImpactInFlamme[i] -= tf * 0.5f;
                if (ImpactInFlamme[i] < 0) ImpactInFlamme[i] = 0;
            }

            if (CurrentDamage[i] > 0)
            {
                // The alpha above 1 keeps the highlight visible for a while, because it fades by 8
                // per second: about a quarter second here and three eighths for a flame hit.
                ImpactShaderColor[i] = new Color(0.7f, 1, 0, 2);
                if (CurrentDamageFlamme[i])
                {
                    ImpactInFlamme[i] = 1.0f;
                    ImpactShaderColor[i] = new Color(0.7f, 1, 0, 3);
                }
                // A slow-motion hit jumps the camera to the point, makes the boss vulnerable and
                // starts the two-second cooldown that ApplyDamage checks.
                if (CurrentDamageSlowMotion[i])
                {
                    ShowImpactPoint(i);
                    Touchable = true;
                    Invincible = 0;
                    CurrentDamageSlowMotionDelay[i] = 2;
                }

                if (CurrenDamageMissile[i]) Touchable = true;
                GameController.TheCameraScript.SetCameraChoc3D(transform.position, 1f + Random.value * 1f, 1);
                newhit = true;
                // Only vulnerable, non-invincible hits cost life, add score and interrupt the boss
                // with a hit reaction; other hits just push the recoil.
                if (Touchable && Invincible<=0)
                {
                    hit += CurrentDamage[i];
                    GameController.record_hit_bonus();
                    GameController.Add_Score(50);
                    ExtraRotation.x += 16;
                    ExtraRotation.y += Random.Range(-4, 4);
                    if (Etat != StateBoss4.ETAT_encaisse)
                    {
                        choisi_etat_encaisse(Random.Range(0,2));
                    }

                }
                else
                {
                    ExtraRotation.x += 8;
                    // During parade a blocked hit still sets this frame's damage to 2.
                    if (Etat == StateBoss4.ETAT_parade) hit = 2;
                }
                // Keeps the recoil within 20 degrees of pitch and ±20 degrees of yaw.
                if (ExtraRotation.x > 20) ExtraRotation.x = 20;
                if (ExtraRotation.y > 20) ExtraRotation.y = 20;
                if (ExtraRotation.y < -20) ExtraRotation.y = -20;
            }
        }

        // One increment per frame with any hit, however many weak points were struck.
        if (newhit && Enerve < 10)
            Enerve++;

        if (hit > 0)
        {
            GameController.BossEnergieDisplayImpact = 5;
            Life -= hit;
            // Life stops at zero, but stays at 1 while the hero has no energy, so the boss cannot
            // die in that case.
            if (Life <= 0)
            {
                Life = 0;
                if (GameController.Heros_Energy == 0)
                    Life = 1;
            }
            TotalDamage += hit;
            // Each time accumulated damage exceeds a fifth of maximum life, every weak point not
            // in slow-motion cooldown explodes; with 800 maximum life the threshold is 160.
            if (TotalDamage > TheLifeCopy / 5 && Life>0)
            {
                TotalDamage = 0;
                for (int i = 0; i < NbWeakPoint; i++)
                {
                    if (CurrentDamageSlowMotionDelay[i] <= 0f )
                        ExplosePoint(i);
                }
            }
        }

        // Death waits until the camera jump has finished and the hero is alive and flying.
        if (Life == 0 && Etat != StateBoss4.ETAT_mort && !GameController.TheCameraScript.JumpInProgress && GameController.Heros_Energy > 0 && GameController.TheHeroScript.Etat == HeroScript.StateRobot.ETAT_ROBOT_FLYING)
        {
            choisi_etat_mort();
        }

        switch (Etat)
		{
            // For the first eight seconds the boss descends with screen shake, explosions and
            // smoke while the hero cannot act, then it presents its weak points.
            case StateBoss4.ETAT_arrive:
                Touchable = false;
                ChangeOrientation = true;
                AttractToHero = true;
                attract_position_factor = 1;
                attract_target_factor = 5;
                GameController.Heros_Draw_Overlay = false;
                GameController.Heros_Time_Is_On = false;
                GameController.Heros_CanShoot = false;
                GameController.TheHeroScript.AutoPilotZ = 400f;
                VarF[0] += tf;
                // Every eighth display frame during the first five seconds.
                if (VarF[0] <= 5 && (GameController.VblCounter_Display & 7) == 0)
                {
                    GameController.TheCameraScript.SetCameraChoc3D(CurrentPos, 3 + Random.value * 2, 1);
                    if (Random.value > 0.3f)
                    {
                        GameController.PlayExtra3D(CurrentPos, GameController.GCO.SOUND_explo, 1, 0.3f + Random.value * 0.2f);
                        sound_voice(false);
                    }
                }
                if (VarF[0] < 7 && (GameController.VblCounter_Display & 7) == 0)
                {
                    Vector3 pos = CurrentPos + Random.onUnitSphere * 200;
                    pos.y = GameController.TheTerrainScript.GetBaseY(ref pos);
                    float scale = 1f + (Random.value * 1.5f);
                    GameController.myStructManager.insert_smoke_color(pos, scale, scale, Vector3.zero, Random.value * 50, 1, new Color(1, 0.5f, 0), new Color(0.5f, 0, 0));

                }
                if (VarF[0] > 5 && Cpt==0)
                {
                    Cpt++;
                }
                if (VarF[0] > 8)
                {
                    choisi_etat_presentation_weak_point();
                }
                break;

            // The camera visits each weak point in turn; once all three are shown the hero regains
            // control and the boss becomes static.
            case StateBoss4.ETAT_presentation_weak_point:
                Touchable = false;
                ChangeOrientation = true;
                attract_target_factor = 5;
                AttractToHero = true;
                if (!GameController.TheCameraScript.JumpInProgress)
                {
                    // Reached only after the third camera jump has finished.
                    if (Cpt == 3)
                    {
                        ImpactShaderColor[Cpt-1] = new Color(0,0,0,0);
                        GameController.Heros_Draw_Overlay = true;
                        GameController.Heros_Time_Is_On = true;
                        GameController.Heros_CanShoot = true;
                        GameController.TheHeroScript.AutoPilotZ = 0;
                        GameController.TheHeroScript.IntroText_cpt = 5000;
                        GameController.TheHeroScript.IntroText_phase = 5;
                        GameController.TheHeroScript.IntroText_voice = -1;
                        GameController.BossSpr = 146;
                        choisi_etat_static();
                    }
                    else
                    {
                        // Clears the alpha of the point just shown so its highlight stops.
                        if (Cpt > 0) ImpactShaderColor[Cpt - 1] = new Color(1, 0, 0, 0);

                        VarF[0] += tf;
                        if (VarF[0] > 0.5f)
                        {
                            // User data 0 keeps the weak-point explosion in the loop above from
                            // firing for these jumps.
                            GameController.TheCameraScript.SetCameraJumper(WeakPointOffset[Cpt], WeakPointLookAt[Cpt], -1, WeakPoint[Cpt].transform, 0, 36);
                            Cpt++;
                            VarF[0] = 0;
                        }
                    }
                }
                else
                {
                    // While the camera travels, the current point blinks: full alpha for 16 of
                    // every 32 display frames.
                    if ((GameController.VblCounter_Display & 31) > 15)
                        ImpactShaderColor[Cpt - 1] = new Color(1, 0, 0, 1);
                    else ImpactShaderColor[Cpt - 1] = new Color(1, 0, 0, 0.1f);
                }


                break;
            
            // The idle state: the boss is vulnerable and locked on, and it may parade or start an
            // attack.
            case StateBoss4.ETAT_static:
                {
                    VarF[0] += tf;
                    AttractToHero = true;
                    AttractedTarget = true;
                    Touchable = true;

                    // Every 32 display frames, when the hero is acting offensively, there is a
                    // one-in-five chance of a parade.
                    if ((GameController.VblCounter_Display & 31) == 0 && GameController.TheHeroScript.Action_Offensive >0 && Random.value > 0.8f)
                    {
                        choisi_etat_parade();
                    }
                    else
                    {
                        if ((GameController.VblCounter_Display & 31) == 0 && Random.value > 0.3f)
                        {
                            GameController.PlayExtra3D(CurrentPos, GameController.GCO.SOUND_explo, 1, 0.3f + Random.value * 0.2f);
                            GameController.TheCameraScript.SetCameraChoc3D(CurrentPos, 1f + Random.value * 1f, 1);
                            sound_voice(false);
                        }

                        // 180 minus the angle between the two orientations is small when they face
                        // each other; an attack needs it within 14 degrees and at least half a
                        // second in this state.
                        float angle2 = 180 - Quaternion.Angle(CurrentOrientation, GameController.TheHeroScript.CurrentOrientation);
                        if (VarF[0] >= 0.5f && angle2 <= 14.0f && GameController.TheHeroScript.Touchable && GameController.Heros_Energy > 0 && Random.value > 0.5f) choisi_etat_attack(Random.Range(0, 3));
                    }
                    break;
                }

            // The hit reaction lasts 0.8 seconds unless a high Enerve makes the boss parade or
            // counter-attack.
            case StateBoss4.ETAT_encaisse:
                AttractedTarget = true;
                Touchable = true;
                
                if (Enerve > 8)
                {
                    if (Random.value > 0.5f)
                    {
                        choisi_etat_parade();
                    }
                    else
                    {
                        choisi_etat_attack(Random.Range(0, 2));
                        // A counter-attack from a hit gets two seconds of invincibility.
                        Invincible = 2;
                    }
                }

                VarF[0] += tf;
                if ((GameController.VblCounter_Display & 7) == 0)
                {
                    Vector3 pos = CurrentPos+ Random.onUnitSphere*200;
                    pos.y = GameController.TheTerrainScript.GetBaseY(ref pos);
                    float scale = 1f+(Random.value * 1.5f);
                    GameController.myStructManager.insert_smoke_color(pos, scale, scale, Vector3.zero, Random.value * 50, 1, new Color(1, 0.5f, 0), new Color(0.5f, 0, 0));

                }
                if (VarF[0] > 0.8f) choisi_etat_static();
                break;
            // Invincibility is renewed every frame, so it outlasts the parade by half a second,
            // while the boss tilts towards 30 degrees of pitch.
            case StateBoss4.ETAT_parade:
                AttractToHero = true;
                AttractedTarget = true;
                Touchable = false;
                Invincible = 0.5f;
                ChangeOrientation = true;
                VarF[0] += tf;
                ExtraRotation=Vector3.Lerp(ExtraRotation, new Vector3(30,0,0), tf*2);
                // After two seconds the boss returns to idle if Enerve is below 8; at 6 or more it
                // may also launch a counter-attack.
                if (VarF[0] > 2f && Enerve < 8) choisi_etat_static();
                if (VarF[0] > 2f && Enerve >= 6 && (GameController.VblCounter_Display & 7) == 0 && Random.value>0.8f)
                {
                    choisi_etat_attack(Random.Range(0, 2));
                    Invincible = 2;
                }
                break;

            // Darkens the model, shakes and explodes for 16 seconds with three larger blasts, then
            // sets BossSpr to -100 after 18 seconds.
            case StateBoss4.ETAT_mort:
                AttractedTarget = false;
                Touchable = true;
                VarF[0] += tf;
                VarF[1] += tf;
                // Grey falls by 0.1 per second and stops at 0.4, which it reaches after six
                // seconds.
                float g = 1.0f - VarF[0] * 0.1f;
                if (g < 0.4f) g = 0.4f;
                cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLOR, new Color(g, g, g, 1), true);

                if (VarF[0] <= 16 && (GameController.VblCounter_Display & 7) == 0)
                {
                    GameController.TheCameraScript.SetCameraChoc3D(CurrentPos, 3 + Random.value * 2, 1);
                    if (Random.value > 0.3f)
                    {
                        GameController.PlayExtra3D(CurrentPos, GameController.GCO.SOUND_explo, 1, 0.3f + Random.value * 0.2f);
                        sound_voice(false);
                        if (VarF[0] < 7)
                        {
                            sound_voice2(false);
                        }
                    }
                    if (Random.value > 0.7f)
                    {
                        ExploseRandomPoint();
                    }
                }
                // Cpt steps from 0 to 3 so that each of the blasts at 4, 7.5 and 13 seconds fires
                // only once.
                if (VarF[0] > 4 && Cpt == 0)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Vector3 pos = CurrentPos + Random.onUnitSphere * 200;
                        pos.y = GameController.TheTerrainScript.GetBaseY(ref pos);
                        float scale = 1f + (Random.value * 1.5f);
                        GameController.myStructManager.insert_smoke_color(pos, scale, scale, Vector3.zero, Random.value * 50, 1, new Color(1, 0.5f, 0), new Color(0.5f, 0, 0));

                    }
                    GameController.PlayExtra3D(CurrentPos, GameController.GCO.SOUND_choc, 1, 0.5f);
                    GameController.TheCameraScript.SetCameraChoc3D(CurrentPos, 8f, 2);
                    Cpt = 1;
                }

                if (VarF[0] > 7.5f && Cpt==1)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Vector3 pos = CurrentPos + Random.onUnitSphere * 200;
                        pos.y = GameController.TheTerrainScript.GetBaseY(ref pos);
                        float scale = 1f + (Random.value * 1.5f);
                        GameController.myStructManager.insert_smoke_color(pos, scale, scale, Vector3.zero, Random.value * 50, 1, new Color(1, 0.5f, 0), new Color(0.5f, 0, 0));

                    }
                    GameController.PlayExtra3D(CurrentPos, GameController.GCO.SOUND_choc, 1, 0.5f);
                    GameController.TheCameraScript.SetCameraChoc3D(CurrentPos, 8f, 2);
                    Cpt = 2;
                }

                if (VarF[0] > 13 && Cpt == 2)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Vector3 pos = CurrentPos + Random.onUnitSphere * 200;
                        pos.y = GameController.TheTerrainScript.GetBaseY(ref pos);
                        float scale = 1f + (Random.value * 1.5f);
                        GameController.myStructManager.insert_smoke_color(pos, scale, scale, Vector3.zero, Random.value * 50, 1, new Color(1, 0.5f, 0), new Color(0.5f, 0, 0));

                    }
                    GameController.PlayExtra3D(CurrentPos, GameController.GCO.SOUND_choc, 1, 0.5f);
                    GameController.TheCameraScript.SetCameraChoc3D(CurrentPos, 8f, 2);
                    Cpt = 3;
                }

                if (VarF[0] > 7 && VarF[0] <= 16 && (GameController.VblCounter_Display & 7) == 0)
                {
                    Vector3 pos = CurrentPos + Random.onUnitSphere * 200;
                    pos.y = GameController.TheTerrainScript.GetBaseY(ref pos);
                    float scale = 1f + (Random.value * 1.5f);
                    GameController.myStructManager.insert_smoke_color(pos, scale, scale, Vector3.zero, Random.value * 50, 1, new Color(1, 0.5f, 0), new Color(0.5f, 0, 0));

                }
                if (VarF[0] > 18)
                {
                    GameController.BossSpr = -100;
                }

                break;
            // Breathes flames at the hero between one and three seconds; the boss is not
            // vulnerable for the first two.
            case StateBoss4.ETAT_shoot1:
                {
                    ChangeOrientation = true;
                    AttractedTarget = true;
                    VarF[0] += tf;
                    AttractToHero = true;
                    if (Enerve > 5) Enerve = 5;
                    if (VarF[0] < 3) attract_target_factor = 5;
                    if (VarF[0] < 2) Touchable = false;
                    else Touchable = true;

                    if (VarF[0] > 1 && VarF[0] < 3)
                    {
                        int cptf=GameController.VblCounter_Display;
                        // Scale shrinks from 16 to 0 across the window; at 1.5 seconds it is 12,
                        // giving a flame speed of 600 and sprite sizes of 1.5 or 3.
                        float scale = 3 - VarF[0];
                        scale *= 8;
                        GameController.Heros_stat_dodge_bullet_in_progress = 1;
                        // On odd frames bit 2 of the counter chooses a small grey flame or a large
                        // white one, and bit 4 adds a missile sound to the grey one.
                        if ((cptf & 1) != 0)
                        {
                            Quaternion rot = Quaternion.LookRotation(GameController.TheHeros.transform.position - TheHead.transform.position);
                            Vector3 step = rot * (new Vector3(0, 0, scale * 50));

                            cptf >>= 2;
                            if ((cptf&1)!=0)
                            {
                                cptf >>= 2;
                              if ((cptf & 1) != 0)
                                {
                                    GameController.PlayExtra3D(TheHead.transform.position, GameController.GCO.SOUND_missile, 1, 1.5f + Random.value * 0.5f);
                                }
                                insert_flame(TheHead.transform.position, step, new Color(0.5f, 0.5f, 0.5f,1), scale / 8);
                            }
                            else
                            {
                                insert_flame(TheHead.transform.position, step, new Color(1, 1, 1,1), scale / 4);
                            }
                        }
                    }
                    if (VarF[0] > 3)
                    {
                        Invincible = 0;
                        choisi_etat_static();
                    }

                    break;
                }

            // Lunges at a point between the boss and the hero with a tail collision, ending at 2.5
            // seconds or when the tail hits.
            case StateBoss4.ETAT_shoot2:
                {
                    ChangeOrientation = true;
                    AttractedTarget = true;
                    AttractToHero = true;
                    VarF[0] += tf;
                    GameController.Heros_stat_dodge_bullet_in_progress = 1;
                    if (VarF[0] > 1 && Cpt == 0)
                    {
                        Cpt = 1;
                        // The target lies 60 percent of the way towards the hero and 60 units
                        // below the hero's height.
                        AttackPosition = CurrentPos * 0.4f + GameController.TheHeros.transform.position * 0.6f;
                        AttackPosition.y = GameController.TheHeros.transform.position.y - 60;
                        VarF[1] = 0;

                    }
                    if (Cpt == 1)
                    {
                        ChangePos = false;

                        VarF[1] += tf;
                        // VarF[1] grows by tf each frame, so the blend reaches the target about a
                        // second after the lunge starts; ChangePos stays false so the home pull
                        // does not fight it.
                        CurrentPos = Vector3.Lerp(CurrentPos, AttackPosition, VarF[1]);
                        SetVirtualCollision(TheTail.transform.position, 0x9e, 30, 1,-1,-1,1.0f);
                    }

                    if (Enerve > 5) Enerve = 5;
                    if (VarF[0] < 3) attract_target_factor = 5;
                    if (VarF[0] < 2) Touchable = false;
                    else Touchable = true;
                    ExtraRotation.y = Mathf.Lerp(ExtraRotation.y, 0, tf);
                    ExtraRotation.z = Mathf.Lerp(ExtraRotation.z, 0, tf);
                    // Pitches the body down towards -100 degrees over three seconds.
                    ExtraRotation.x = Mathf.Lerp(ExtraRotation.x, -100, VarF[0] / 3);
                    if (VarF[0] > 2.5f || HasImpacted)
                    {
                        // Returns the collision at once so the next lunge starts with a fresh one.
                        ReleaseVirtualCollision(true);
                        Invincible = 0;
                        choisi_etat_static();
                    }

                    break;
                }
            // Sweeps the laser after the hero with a lag, firing it from 0.35 to 2.7 seconds and
            // ramping the turbine sound.
            case StateBoss4.ETAT_shoot3:
                {
                    ChangeOrientation = true;
                    AttractedTarget = true;
                    AttractToHero = true;
                    VarF[0] += tf;
                    if (Enerve > 5) Enerve = 5;
                    if (VarF[0] < 3) attract_target_factor = 5;
                    if (VarF[0] < 2) Touchable = false;
                    else Touchable = true;

                    Quaternion Correct = Quaternion.LookRotation(GameController.TheHeros.transform.position - TheHead.transform.position);
                    // Moving a fraction tf*2 per frame makes the beam trail the hero instead of
                    // snapping onto him.
                    LaserPreviousRotation = Quaternion.Lerp(LaserPreviousRotation, Correct, tf * 2);
                    TheLaser.transform.rotation = LaserPreviousRotation;
                    TheLaser.transform.position = TheHead.transform.position;

                    if (VarF[0] >= 0.35f && VarF[0] < 2.7f )
                    {
                        // Rises by 0.8 per second and is capped at 1.5.
                        turbinesound = VarF[0] * 0.8f;
                        if (turbinesound > 1.5f) turbinesound = 1.5f;
                        laser_on = true;

                    }

                    if (VarF[0] > 3)
                    {
                        Invincible = 0;
                        choisi_etat_static();
                    }

                    break;
                }

        }
        // Pulls x and z back towards home; copying y first leaves height to the block below.
        if (ChangePos)
        {
            RomPosition.y = CurrentPos.y;
            CurrentPos = Vector3.Lerp(CurrentPos, RomPosition, tf);
        }
        // Height follows 10 units below the hero but never goes under BaseY + 30; without
        // attraction it sinks to that floor.
        if (AttractToHero)
        {
            float cameray;
            cameray = GameController.TheHeros.transform.position.y - 10f;
            if (cameray < BaseY + 30) cameray = BaseY + 30;
            CurrentPos.y = Mathf.Lerp(CurrentPos.y, cameray, tf * attract_position_factor);
        }
        else
        {
            float baseylocal = BaseY + 30;
            CurrentPos.y = Mathf.Lerp(CurrentPos.y, baseylocal, tf * attract_position_factor);
        }
        transform.position = CurrentPos;

        // Turns so that the first weak point looks at the hero, at a rate set by
        // attract_target_factor.
        if (ChangeOrientation)
        {
            Vector3 tempvector = WeakPoint[0].transform.position;
            Quaternion tempq = Quaternion.LookRotation(GameController.TheHeros.transform.position - tempvector);
            CurrentOrientation = Quaternion.Lerp(CurrentOrientation, tempq, tf * attract_target_factor);
        }

        // The recoil is applied in the boss's local axes after the base orientation.
        transform.rotation = CurrentOrientation*Quaternion.Euler(ExtraRotation);
        // While invincible the model flashes dark red on odd display frames.
        if (Invincible > 0 && (GameController.VblCounter_Display & 1) > 0)
        {
            Flat_R = 0.1f;
            Flat_G = 0;
            Flat_B = 0;
        }

        if (Flat_R >=0 && !GameController.TheCameraScript.JumpInProgress)
        {
            cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR, new Color(Flat_R,Flat_G,Flat_B, 1), true);
        }
        else
        {
            // The death state sets its own shader, so it is not overridden here.
            if (Etat != StateBoss4.ETAT_mort)
            {
                int cptimpact = 0;
                for (int i = 0; i < NbWeakPoint; i++)
                {
                    if (ImpactShaderColor[i].a > 0) cptimpact++;
                }
                if (cptimpact == 0)
                {
                    cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, false);
                }
                else
                {
                    int counter=0;
                    int choose=0;
                    // With several highlighted points, one is shown per frame in turn: the display
                    // counter modulo the count picks which.
                    if (cptimpact > 1)
                        choose = GameController.VblCounter_Display % cptimpact;

                    for (int i = 0; i < NbWeakPoint; i++)
                    {
                        if (ImpactShaderColor[i].a > 0)
                        {
                            if (counter == choose)
                            {
                                ImpactShaderImpact[i] = WeakPoint[i].collider.bounds.center;
                                SphereCollider c=(SphereCollider)WeakPoint[i].collider;
                                // The impact effect spreads over twice the collider radius.
                                ImpactShaderAttenuation[i] =c.radius*2;

                                if (GameController.TegraMode)
                                    cs.SetShaderBossImpact(ImpactShaderColor[i], ImpactShaderImpact[i], ImpactShaderAttenuation[i]);
                                else
                                    cs.SetShaderBossImpact(ImpactShaderColor[i], ImpactShaderImpact[i], ImpactShaderAttenuation[i]);

                            }
                            counter++;
                            // Every highlighted point fades, not only the one drawn this frame.
                            ImpactShaderColor[i].a -= tf * 8;
                            if (ImpactShaderColor[i].a < 0) ImpactShaderColor[i].a = 0;
                        }
                    }
                }
            }

        }

        // Fire and Stop are only called when the laser state changes.
        if (laser_on)
        {
            GameController.Heros_stat_dodge_bullet_in_progress = 1;
            if (!LaserStatus)
            {
                LaserStatus = true;
                TheLaserScript.Fire(1800f, 600f, 400, false);
            }
        }
        else
        {
            if (LaserStatus)
            {
                TheLaserScript.Stop();
                LaserStatus = false;
            }
        }

        if (HasFlame) RunFlame(tf);


        // A pooled channel is held while the sound is above 0.1; the clip, loop and first volume
        // are set only on the frame it is acquired.
        if (turbinesound > 0.1f)
        {
            int previous = ChannelLocked;
            float volume = turbinesound;
            if (volume > 1.0f) volume = 1.0f;
            if (ChannelLocked < 0) ChannelLocked = GameController.GetAudioChannelLocked();
            if (previous < 0 && ChannelLocked >= 0)
            {
                GameController.PoolAudioSource[ChannelLocked].audio.clip = GameController.GCO.SOUND_turbine;
                GameController.PoolAudioSource[ChannelLocked].audio.pitch = 1.5f;
                GameController.PoolAudioSource[ChannelLocked].audio.volume = volume * GameController.DataOption.SfxVolume;
                GameController.PoolAudioSource[ChannelLocked].audio.loop = true;
                GameController.PoolAudioSource[ChannelLocked].transform.position = TheLaser.transform.position;
                GameController.PoolAudioSource[ChannelLocked].audio.Play();
            }
            if (ChannelLocked >= 0)
            {
                GameController.PoolAudioSource[ChannelLocked].audio.volume = volume * GameController.DataOption.SfxVolume;
                // turbinesound is used as the pitch directly, while the volume is clamped to 1.
                GameController.PoolAudioSource[ChannelLocked].audio.pitch =turbinesound;
                GameController.PoolAudioSource[ChannelLocked].transform.position = TheLaser.transform.position;
            }
        }
        else
        {
            // Stops the loop and returns the channel to the pool.
            if (ChannelLocked >= 0)
            {
                GameController.PoolAudioSource[ChannelLocked].audio.Stop();
                GameController.PoolAudioSource[ChannelLocked].audio.loop = false;
                GameController.PoolAudioSourceLocked[ChannelLocked] = false;
                ChannelLocked = -1;
            }
        }
        // Fades by about 2 per second of time constant; from 1.5 it drops below 0.1 after roughly
        // 1.35 seconds, which then releases the channel.
        turbinesound = Mathf.Lerp(turbinesound, 0, tf * 2);

        // Requests a lock per weak point while the state allows targeting and deletes it
        // otherwise; UpdateLock may return a new index, so the stored value is replaced.
        for (int i = 0; i < NbWeakPoint; i++)
        {
            if (AttractedTarget)
            {
                if (LockIndex[i] < 0)
                {
                    LockIndex[i] = GameController.MissileLockSystem.GetLock(WeakPoint[i], 2, 1, 0, 100, true);
                    LockID[i] = GameController.MissileLockSystem.GetLockID(LockIndex[i]);
                }
            }
            else
            {
                if (LockIndex[i] >= 0)
                {
                    GameController.MissileLockSystem.DeleteLock(LockIndex[i], LockID[i]);
                    LockIndex[i] = -1;
                }

            }
            if (LockIndex[i] >= 0)
            {
                LockIndex[i] = GameController.MissileLockSystem.UpdateLock(LockIndex[i], LockID[i], true);
            }
        }
        GameController.BossEnergieCurrent = Life;

        // Clears this frame's damage so the next frame only sees hits that ApplyDamage records
        // after this point.
        for (int i = 0; i < 3; i++)
        {
            CurrentDamage[i] = 0;
            CurrentDamageEject[i] = false;
            CurrentDamageFlamme[i] = false;
            CurrentDamageSlowMotion[i] = false;
            CurrenDamageMissile[i] = false;
        }
    }
}
