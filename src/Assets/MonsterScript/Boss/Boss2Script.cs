/*
 * Drives a boss with three weak points through a timed state machine that runs once per frame from
 * Update. Hits arrive through ApplyDamage, which decodes flag bits from the force value and banks
 * damage per weak point. Update then spends that banked damage, lowers Life only while the boss is
 * Touchable and not Invincible, and clears the banks at the end of the frame. Init must run after
 * Awake to place the boss, scale its life by difficulty and start the arrival. Each state steers
 * animation, camera shakes, sounds, pooled virtual collisions for attacks and missile locks, while
 * Cpt and VarF time the steps inside a state.
 */
using UnityEngine;


public class Boss2Script : MonoBehaviour
{
    /// <summary>
    /// Bits 0, 1 and 4 combined (value 19); passed as the layer argument of every Graphics.DrawMesh
    /// call that draws the thrown head and its trail in shoot2.
    /// </summary>
    const int CAMERA_3D_LAYER_MASK = (1 << 0) | (1 << 1) | (1 << 4);
    /// <summary>
    /// Base life; Init scales it by difficulty into TheLifeCopy, and Life holds the running value.
    /// </summary>
    public int TheLife = 1000;
    public enum StateBoss2
	{
		ETAT_arrive,
		ETAT_static,

		ETAT_mort,
		ETAT_encaisse,

        ETAT_rire,

        ETAT_shoot1,

        ETAT_shoot2,

        ETAT_shoot3,

        ETAT_parade,

        ETAT_presentation_weak_point
	}
    /// <summary>
    /// Only the choisi_etat_* methods assign this, and each of them resets Cpt and VarF[0] so the
    /// new state starts its timers from zero.
    /// </summary>
    private StateBoss2 Etat;
    ChangeShaderCollider cs;

    const int NbWeakPoint = 3;

    /// <summary>
    /// Index order matters everywhere: 0 is the child named Head (sounds, thrown head, beam origin)
    /// and 1 and 2 are the elbows. All per-weak-point arrays below share this index.
    /// </summary>
    GameObject[] WeakPoint = new GameObject[NbWeakPoint];
    /// <summary>
    /// Missile lock per weak point; -1 in LockIndex means no lock is held.
    /// </summary>
    int[] LockIndex = new int[NbWeakPoint];
    int[] LockID = new int[NbWeakPoint];
    /// <summary>
    /// Camera jumper offset and look-at point, passed with the weak point's transform when the
    /// camera flies there during the presentation and on slow-motion hits.
    /// </summary>
    Vector3[] WeakPointOffset = new Vector3[NbWeakPoint];
    Vector3[] WeakPointLookAt = new Vector3[NbWeakPoint];



    /// <summary>
    /// Impact flash per weak point. An alpha above zero marks it active, and Update fades it by 8
    /// per second, so an alpha of 2 lasts 0.25 s.
    /// </summary>
    Color[] ImpactShaderColor = new Color[NbWeakPoint];
    Vector3[] ImpactShaderImpact = new Vector3[NbWeakPoint];
    float[] ImpactShaderAttenuation = new float[NbWeakPoint];

    /// <summary>
    /// Flame level per weak point, set to 1 on a flame hit and lowered by 0.5 per second, so flames
    /// are drawn for about 2 s.
    /// </summary>
    float[] ImpactInFlamme = new float[NbWeakPoint];

    Vector3 Speed;
    Quaternion CurrentOrientation;



    Animation anime = null;
    string ANIME_arrive = "appear";
    string ANIME_static = "idle";
    string ANIME_mort = "death";
    string ANIME_encaisse_gauche = "hit";
    string ANIME_encaisse_droit = "hit2";
    string ANIME_encaisse_centre = "hit3";

    string ANIME_rire = "laugh";

    string ANIME_shoot1 = "shoot";
    string ANIME_shoot2 = "shoot2";
    string ANIME_shoot3 = "shoot3";

    string ANIME_parade = "block";

    /// <summary>
    /// Animation speeds saved while the game is paused; PauseScript sizes and fills it on the first
    /// paused frame.
    /// </summary>
    float[] AnimeSpeed = null;
    bool AnimePaused = false;

    /// <summary>
    /// Step counter within the current state. Its meaning differs per state: intro beats, next weak
    /// point to present, attack phase, or number of laughs.
    /// </summary>
    int Cpt;
    /// <summary>
    /// Accumulated hits reduce Life only when this is true and Invincible is zero. Every state sets
    /// it again in the switch, after the frame's hits are judged, so a slow-motion or missile hit
    /// opens the boss only for that frame's damage.
    /// </summary>
    bool Touchable;
    /// <summary>
    /// Per-state scratch values: VarF[0] is seconds spent in the state, and VarF[1] is a second
    /// timer (laugh interval, death) or the beam length in shoot3.
    /// </summary>
    float[] VarF = new float[8];

    /// <summary>
    /// Per-frame hit banks filled by ApplyDamage and cleared at the end of Update, so all hits
    /// between two updates are handled together.
    /// </summary>
    int[] CurrentDamage = new int[NbWeakPoint];
    bool[] CurrentDamageEject = new bool[NbWeakPoint];

    bool[] CurrentDamageFlamme = new bool[NbWeakPoint];
    Vector3[] CurrentDamagePos = new Vector3[NbWeakPoint];

    bool[] CurrentDamageSlowMotion = new bool[NbWeakPoint];
    float[] CurrentDamageSlowMotionDelay = new float[NbWeakPoint];

    bool[] CurrenDamageMissile = new bool[NbWeakPoint];


    /// <summary>
    /// Flat_R below zero means no flat color this frame; Update sets it to -1 first and raises it
    /// only for the invincibility blink.
    /// </summary>
    float Flat_R;
    float Flat_G;
    float Flat_B;


    /// <summary>
    /// Grows by 1 in each frame that any weak point is hit, only while below 10, and decays by 1.5
    /// per second. High values push encaisse and parade into counterattacks.
    /// </summary>
    float Enerve;

    // si > 0  -> n'encaisse pas de degats
    float Invincible;

    Vector3 ExtraRotation;
    /// <summary>
    /// Life after difficulty scaling; a fifth of it is the TotalDamage threshold that sets off
    /// weak-point explosions.
    /// </summary>
    int TheLifeCopy;
    int Life;
    int TotalDamage;

    /// <summary>
    /// Pooled virtual collision kept across frames while an attack sweeps;
    /// VirtualCollisionTimeoutCpt counts down to its release.
    /// </summary>
    GameObject VC = null;
    VirtualCollisionScript VCs = null;
    int VirtualCollisionTimeoutCpt = 0;


    /// <summary>
    /// Position, velocity and render matrix of the head thrown in the shoot2 attack.
    /// </summary>
    Vector3 PosTete;
    Vector3 SpeedTete;
    Matrix4x4 MatrixTete;
    Mesh MeshTete;
    Material MatTete;
    Material MatTeteFlat;

    Material MatTrainee;
    /// <summary>
    /// Next slot of the 8-entry trail ring buffer, wrapped with &amp; 7.
    /// </summary>
    short IndexTrainee;
    /// <summary>
    /// Set from the virtual collision during an attack. Afterwards, true gives a 50% chance of
    /// laughing instead of going back to idle.
    /// </summary>
    bool HasImpacted;

    Vector3[] Trainee = new Vector3[8];
    Color[] TraineeColor = new Color[8];

    /// <summary>
    /// Banks a hit for the next Update and ignores it once Life is 0 or when the hit object is not
    /// a weak point. The high bits of the force carry flags: 512 asks for slow motion (only if that
    /// point's slow-motion delay is over), 256 means ejection, and 128 means flame plus ejection.
    /// The low 7 bits are the damage. Example: force 148 = 128 + 20 sets flame and ejection and
    /// adds 20.
    /// </summary>
    void ApplyDamage(ColInfo data)
    {
        int Damage = data.force;
        if (Life > 0)
        {
            int weak = getweakpoint(data.hit);
            if (weak >= 0)
            {
                GameController.Check_Shoot_Accuracy();
                CurrenDamageMissile[weak] = data.missile;

                if (Damage >= 512)
                {
                    Damage -= 512;
                    if (CurrentDamageSlowMotionDelay[weak] <= 0.0f)
                        CurrentDamageSlowMotion[weak] = true;
                }

                if (Damage >= 256)
                {
                    Damage -= 256;
                    CurrentDamageEject[weak] = true;
                }

                if (Damage >= 128)
                {
                    CurrentDamageFlamme[weak] = true;
                    Damage -= 128;
                    CurrentDamageEject[weak] = true;
                }

                // Keeps only the base damage. A force of 640 (512 + 128) adds zero damage but
                // still sets its flags.
                Damage &= 127;

                // The first hit of the frame sets the position, and each later hit averages with
                // the running value, so later hits weigh more. Hits at x = 0, 0 and 8 end at x =
                // 4.
                if (CurrentDamage[weak] == 0)
                {
                    CurrentDamagePos[weak] = data.pos;
                }
                else
                {
                    CurrentDamagePos[weak] += data.pos;
                    CurrentDamagePos[weak] *= 0.5f;
                }

                CurrentDamage[weak] += Damage;
            }
        }
    }

    /// <summary>
    /// Linear scan of every transform in the hierarchy, the object itself and inactive children
    /// included. Returns the first whose name matches exactly, or null.
    /// </summary>
    GameObject GetChild(string name)
    {
        Component[] ary2;
        ary2 = GetComponentsInChildren(typeof(Transform), true);

        foreach (Component ajoint in ary2)
        {
            Transform dd2 = (Transform)ajoint;
            if (dd2.gameObject.name == name)
            {
                return dd2.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Maps a hit object to its weak-point index 0..2 by reference, or returns -1, which makes
    /// ApplyDamage drop the hit.
    /// </summary>
    int getweakpoint(GameObject g)
    {
        int i;

        for (i = 0; i < NbWeakPoint; i++)
            if (g == WeakPoint[i])
                return i;

        return -1;
    }






    /// <summary>
    /// Sets up everything that does not depend on the spawn position: the shader switcher,
    /// precomputed impact materials, animation wrap modes and speeds, the weak-point lookup and the
    /// thrown-head materials. Once animations stop on their own, which the encaisse state detects
    /// through anime.isPlaying. ClampForever animations hold their last frame until the next
    /// CrossFade.
    /// </summary>
    void Awake()
    {
        mp = new MaterialPropertyBlock();

        cs = new ChangeShaderCollider(this.gameObject, "boss2", this.GetInstanceID(), ChangeShaderCollider.ShaderType.LITEDDIFFUSE, false);



        anime = (Animation)GetComponentInChildren(typeof(Animation));

        // tegra

        if (GameController.TegraMode)
            cs.PreCalculBossImpactMaterial(ChangeShaderCollider.ShaderType.BOSSBSRIMPACT, ChangeShaderCollider.ShaderType.BOSSBSIMPACT, ChangeShaderCollider.ShaderType.BOSSLDIMPACT);
        else
            cs.PreCalculBossImpactMaterial(ChangeShaderCollider.ShaderType.BOSSLDIMPACT, ChangeShaderCollider.ShaderType.BOSSLDIMPACT, ChangeShaderCollider.ShaderType.BOSSLDIMPACT);



        AnimationState anim = anime[ANIME_arrive];
        anim.wrapMode = WrapMode.Once;
        anim.speed = 0.6f;

        anim = anime[ANIME_static];
        anim.wrapMode = WrapMode.Loop;
        anim.speed = 1.0f;

        anim = anime[ANIME_mort];
        anim.wrapMode = WrapMode.ClampForever;
        anim.speed = 0.4f;

        anim = anime[ANIME_encaisse_gauche];
        anim.wrapMode = WrapMode.Once;
        anim.speed = 1.0f;

        anim = anime[ANIME_encaisse_droit];
        anim.wrapMode = WrapMode.Once;
        anim.speed = 1.0f;

        anim = anime[ANIME_encaisse_centre];
        anim.wrapMode = WrapMode.Once;
        anim.speed = 1.0f;

        anim = anime[ANIME_rire];
        anim.wrapMode = WrapMode.ClampForever;
        anim.speed = 1.0f;

        anim = anime[ANIME_shoot1];
        anim.wrapMode = WrapMode.ClampForever;
        anim.speed = 1.0f;


        anim = anime[ANIME_shoot2];
        anim.wrapMode = WrapMode.ClampForever;
        anim.speed = 1.0f;

        anim = anime[ANIME_shoot3];
        anim.wrapMode = WrapMode.ClampForever;
        anim.speed = 1.0f;

        anim = anime[ANIME_parade];
        anim.wrapMode = WrapMode.ClampForever;
        anim.speed = 1.0f;

        // Weak points are found by child name; a missing name leaves its entry null.
        WeakPoint[0] = GetChild("Head");
        WeakPoint[1] = GetChild("LElbow");
        WeakPoint[2] = GetChild("RElbow");

        // The head view sits closer (-300 on z) than the elbow views (-400).
        WeakPointOffset[0] = new Vector3(0.0f, 0.0f, -300.0f);
        WeakPointOffset[1] = new Vector3(0.0f, -50.0f, -400.0f);
        WeakPointOffset[2] = new Vector3(0.0f, -50.0f, -400.0f);

        WeakPointLookAt[0] = new Vector3(0.0f, 0.0f, -100.0f);
        WeakPointLookAt[1] = new Vector3(0.0f, -50.0f, -100.0f);
        WeakPointLookAt[2] = new Vector3(0.0f, -50.0f, -100.0f);

        
        // Works on a copy of the head's material so shader and color changes stay off the mesh's
        // own. MatTete and MatTeteFlat alternate every display frame while the head flies, which
        // makes it flicker.
        MatTete = new Material(WeakPoint[0].renderer.material);
        MatTete.shader = GameController.GCO.DiffuseColor_shader;
        MatTete.color = new Color(0.0f,1.0f,0.0f,1.0f);
        MeshTete = WeakPoint[0].GetComponent<MeshFilter>().sharedMesh;


        MatTeteFlat = new Material(WeakPoint[0].renderer.material);
        MatTeteFlat.shader = GameController.GCO.DiffuseColorAdd_shader;
        MatTeteFlat.color = new Color(0.0f,1.0f,0.0f,1.0f);


        // Additive material for the 8 trail copies; each draw takes its color from the
        // MaterialPropertyBlock mp.
        MatTrainee = new Material(GameController.GCO.FlatColorAdd_shader);

    }

   

    /// <summary>
    /// Must follow Awake. Places the boss, takes its yaw from the path plane, puts the hero in boss
    /// mode, starts the arrival and resets the per-fight counters and the scaled life.
    /// </summary>
    public void Init(Vector3 pos)
    {
        transform.position = pos;

        // Path data is copied from the hero and then updated for the boss position, so the facing
        // below uses the path plane at the boss.
        GameController.TheHeroScript.CopyPathData(ref pathData);
        GameController.pathManager.UpdatePathData(ref pathData, pos);

        // The path plane's local -Z is turned into world space with y zeroed, so the boss only
        // yaws; LookRotation then faces that way.
        Vector3 auto = pathData.pathPlane.localToWorldRotation * new Vector3(0.0f, 0.0f, -100.0f);
        auto.y = 0.0f;
        CurrentOrientation = Quaternion.LookRotation(auto);

        transform.rotation = CurrentOrientation;
        GameController.TheHeroScript.SetBossMode(pos, 300.0f, -200.0f, CurrentOrientation,
                                                    0.8f, 600.0f, 150.0f, false, false);


        choisi_etat_arrive();

        Enerve = 0.0f;
        Invincible = 0.0f;

        int i;

        for (i = 0; i < NbWeakPoint; i++)
        {
            CurrentDamage[i] = 0;
            CurrentDamageEject[i] = false;
            CurrentDamageFlamme[i] = false;
            CurrentDamageSlowMotion[i] = false;
            CurrenDamageMissile[i] = false;
            LockID[i] = -1;
            LockIndex[i] = -1;
            ImpactShaderColor[i].a = 0.0f;
            ImpactInFlamme[i] = 0.0f;
            CurrentDamageSlowMotionDelay[i] = 0.0f;
        }

        Speed = Vector3.zero;
        ExtraRotation = Vector3.zero;

        
        VirtualCollisionTimeoutCpt = 0;
        VC = null;
        VCs = null;


        TotalDamage = 0;

        TheLifeCopy = TheLife;

        // Difficulty scales life to 70, 80, 90 or 100 percent. Multiplying before dividing keeps
        // integer precision: 1000 at level 1 gives 80000 / 100 = 800. Any other level keeps
        // TheLife unchanged.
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

        // The maximum and current boss energy held by GameController both start from the scaled
        // life.
        Life = TheLifeCopy;
        GameController.BossEnergieMax = TheLifeCopy;
        GameController.BossEnergieCurrent = Life;



        GameController.Heros_stat_nmi_total++;
    }




    /// <summary>
    /// Each voice sound plays at the head with a 50% chance unless force is true, at a random pitch
    /// in a fixed range (1.0 to 1.5 here).
    /// </summary>
    void sound_voice(bool force)
    {
        if (Random.value > 0.5f || force)
            GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_monsterdead, 1.0f, 1.0f + Random.value * 0.5f);
    }
    void sound_voice2(bool force)
    {
        if (Random.value > 0.5f || force)
            GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_monsterdead2, 1.0f, 1.3f + Random.value * 0.5f);
    }
    void sound_voice3(bool force)
    {
        if (Random.value > 0.5f || force)
            GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_monsterdead2, 1.0f, 0.5f + Random.value * 0.5f);
    }
    /// <summary>
    /// Plays one of two grunts at a low pitch between 0.4 and 0.5.
    /// </summary>
    void sound_hu()
    {
        if (Random.value >= 0.5f)
            GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_hu1, 1.0f, 0.4f + Random.value * 0.1f);
        else
            GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_hu2, 1.0f, 0.4f + Random.value * 0.1f);
    }
    void sound_voice_rire(float freq)
    {
        GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_monsterdead2, 1.0f, freq);
    }
    /// <summary>
    /// Sample applies the first frame of the appear animation at once, before the first Update.
    /// </summary>
    void choisi_etat_arrive()
    {
        Etat = StateBoss2.ETAT_arrive;
        Cpt = 0;
        VarF[0] = 0;
        anime.Play(ANIME_arrive);
        anime.Sample();
        Touchable = false;
    }
    /// <summary>
    /// From here on Cpt is the index of the next weak point to present; Update advances it.
    /// </summary>
    void choisi_etat_presentation_weak_point()
    {
        Etat = StateBoss2.ETAT_presentation_weak_point;
        Cpt = 0;
        VarF[0] = 0;
        anime.CrossFade(ANIME_static, 0.5f);
    }
    void choisi_etat_static()
    {
        Etat = StateBoss2.ETAT_static;
        Cpt = 0;
        VarF[0] = 0;
        anime.CrossFade(ANIME_static, 0.5f);
    }
    /// <summary>
    /// Death turns off the hero's timer, shooting and overlay, stops the music and counts the kill.
    /// The death state leaves update_fire_dir false, so Update deletes the weak-point locks.
    /// </summary>
    void choisi_etat_mort()
    {
        Etat = StateBoss2.ETAT_mort;
        Cpt = 0;
        VarF[0] = 0;
        anime.CrossFade(ANIME_mort, 0.5f);
        GameController.Heros_Time_Is_On = false;
        GameController.Heros_CanShoot = false;
        GameController.Heros_Draw_Overlay = false;
        Invincible = 0.0f;
        Enerve = 0.0f;
        GameController.PlayMusic(GameController.MUSIC.MUSIC_none,false);

        GameController.Heros_stat_nmi_destroyed++;


    }
    /// <summary>
    /// n = 0, 1 and 2 select shoot1, shoot2 and shoot3; any other value only resets the timers and
    /// HasImpacted and keeps the current state. VarF[1] is reset because shoot3 uses it as the beam
    /// length.
    /// </summary>
    void choisi_etat_attack(int n)
    {
        HasImpacted = false;
        switch (n)
        {
            case 0:
                anime.CrossFade(ANIME_shoot1,0.25f);
                Etat = StateBoss2.ETAT_shoot1;
                break;

            case 1:
                anime.CrossFade(ANIME_shoot2,0.25f);
                Etat = StateBoss2.ETAT_shoot2;
                break;


            case 2:
                anime.CrossFade(ANIME_shoot3,0.25f);
                Etat = StateBoss2.ETAT_shoot3;
                break;
        }
        Cpt = 0;
        VarF[0] = 0;
        VarF[1] = 0;
    }
    /// <summary>
    /// type 0 plays the centre hit, 1 plays hit2 and 2 plays hit; other values keep the running
    /// animation. Both voices are forced, so every stagger is heard.
    /// </summary>
    void choisi_etat_encaisse(int type)
    {
        Etat = StateBoss2.ETAT_encaisse;
        if (type == 0) anime.CrossFade(ANIME_encaisse_centre,0.1f);
        if (type == 1) anime.CrossFade(ANIME_encaisse_droit,0.1f);
        if (type == 2) anime.CrossFade(ANIME_encaisse_gauche,0.1f);
        Cpt = 0;
        VarF[0] = 0;
        sound_voice(true);
        sound_voice2(true);
    }
    /// <summary>
    /// The parade state keeps Invincible at 0.5 every frame, so the boss stays immune for 0.5 s
    /// after it leaves that state.
    /// </summary>
    void choisi_etat_parade()
    {
        Invincible = 0.5f;
        Etat = StateBoss2.ETAT_parade;
        Cpt = 0;
        VarF[0] = 0;
        anime.CrossFade(ANIME_parade,0.1f);
    }
    /// <summary>
    /// VarF[1] times the gap between laughs, and Cpt counts laughs to lower the pitch.
    /// </summary>
    void choisi_etat_rire()
    {
        Etat = StateBoss2.ETAT_rire;
        Cpt = 0;
        VarF[0] = 0;
        VarF[1] = 0;
        anime.CrossFade(ANIME_rire,0.1f);
    }

    /// <summary>
    /// Filled from the hero in Init and used there to orient the boss on the path plane.
    /// </summary>
    MovementPathData pathData = new MovementPathData();

    /// <summary>
    /// Draws 16 flame sprites at random points inside the weak point's sphere collider, turned by
    /// its transform. level is clamped to 0..1 and scales both brightness and size. The sprite
    /// index is 8 plus 0, 1 or 2 and changes every 32 display frames. With radius 100 and level
    /// 0.5, the width f falls between 0.25 and 0.5, and the height is twice that.
    /// </summary>
    void draw_flamme(int index, float level)
    {
        if (level < 0.0f) level = 0.0f;
        if (level > 1.0f) level = 1.0f;
        GameController.SpriteEffect.SetRenderingParametersIndex(1);
        int size = (((GameController.VblCounter_Display >> 5) % 3));
        Color color = new Color(level, level, level, 1.0f);
        Vector3 center = WeakPoint[index].collider.bounds.center;
        float radius = (WeakPoint[index].collider as SphereCollider).radius;



        int i;
        float f;
        for (i = 0; i < 16; i++)
        {
            f = (0.05f + 0.05f * Random.value) * level * radius * 0.1f;
            GameController.SpriteEffect.Insert3DSprite(center + WeakPoint[index].transform.TransformDirection(Random.insideUnitSphere*radius), new Vector3(f*1.0f, f*2.0f, 1.0f), color, 8+size);
        }
    }

    /// <summary>
    /// Same burst as draw_flamme but around the flying head at PosTete, with a fixed color, full
    /// size and equal width and height.
    /// </summary>
    void draw_flamme_tete()
    {
        GameController.SpriteEffect.SetRenderingParametersIndex(1);
        int size = (((GameController.VblCounter_Display >> 5) % 3));
        Color color = new Color(0.8f, 1.0f, 0.5f, 1.0f);
        float radius = (WeakPoint[0].collider as SphereCollider).radius;
        int i;
        float f;

        for (i = 0; i < 16; i++)
        {
            f = (0.05f + 0.05f * Random.value) * radius * 0.1f;
            GameController.SpriteEffect.Insert3DSprite(PosTete + Random.insideUnitSphere*radius, new Vector3(f*1.0f, f*1.0f, 1.0f), color, 8+size);
        }
    }

    /// <summary>
    /// Keeps one pooled virtual collision alive for an attack. The first call takes it from the
    /// pool and initialises it, and later calls only move it with Run. If the pool is empty,
    /// nothing happens and HasImpacted keeps its value. Each call sets the timeout to 2.
    /// </summary>
    void SetVirtualCollision(Vector3 pos, int force, float radius, float delay, int sound, int typeimpact, float scale)
    {
        if (VC == null)
        {
            VC = GameController.GetVirtualCollisionFromPool();
            if (VC == null) return;
            VCs = VC.GetComponent<VirtualCollisionScript>();

            VC.SetActiveRecursively(true);
            VCs.Init(4096, pos, radius, force,delay, sound,typeimpact,scale);
        }

        VCs.Run(pos, radius, true);
        HasImpacted = VCs.AllTimeCollided();
        VirtualCollisionTimeoutCpt = 2;
    }

    /// <summary>
    /// Update calls this first with now false. Trace: a frame that set the collision leaves 2, and
    /// the next Update drops it to 1. If no SetVirtualCollision follows, the Update after that
    /// drops it to 0, stops the collision and deactivates it. Passing now as true releases it at
    /// once.
    /// </summary>
    void ReleaseVirtualCollision(bool now)
    {
        if (VirtualCollisionTimeoutCpt > 0 || now)
        {
            VirtualCollisionTimeoutCpt--;
            if (now)
                VirtualCollisionTimeoutCpt = 0;
            if ((VC != null) && (VirtualCollisionTimeoutCpt == 0))
            {
                VCs.Stop();
                VCs = null;
                VC.SetActiveRecursively(false);
                VC = null;
            }

        }
    }

    /// <summary>
    /// Places the explosion on the weak point's sphere surface, on the side facing the camera: the
    /// center plus the unit vector toward the camera times the radius. It also shakes the camera
    /// and drops a bonus: a random enum value 0 to 4 while PowerUp_Delay is below 900, otherwise
    /// POWER.
    /// </summary>
    void ExplosePoint(int i)
    {
        Vector3 pos = GameController.TheCamera.transform.position - WeakPoint[i].collider.bounds.center;
        pos = pos.normalized * (WeakPoint[i].collider as SphereCollider).radius;
        pos += WeakPoint[i].collider.bounds.center;






        GameController.InsertNewExplo(pos, 3, 3.0f);
        GameController.PlayExtra3D(pos, GameController.GCO.SOUND_explo, 1.0f, 0.5f + UnityEngine.Random.value * 0.5f);
        GameController.TheCameraScript.SetCameraChoc3D(pos, 3.0f + UnityEngine.Random.value * 1.0f, 1.0f);
        if (GameController.PowerUp_Delay < 900)
            GameController.InsertBonus(pos, (BonusScript.BonusType)UnityEngine.Random.Range(0, 5), false);
        else
            GameController.InsertBonus(pos, BonusScript.BonusType.POWER, false);
    }

    /// <summary>
    /// Picks one active transform in the hierarchy, the root included, with Random.Range(0, count),
    /// and explodes there with a GOLD bonus.
    /// </summary>
    void ExploseRandomPoint()
    {
        Component[] ary2;
        ary2 = GetComponentsInChildren(typeof(Transform), false);

        int count = ary2.Length;
        int rand = Random.Range(0, count);

        count = 0;
        foreach (Component ajoint in ary2)
        {
            Transform dd2 = (Transform)ajoint;
            if (count == rand)
            {
                Vector3 pos = dd2.position;
                GameController.InsertNewExplo(pos, 3, 2.0f);
                GameController.PlayExtra3D(pos, GameController.GCO.SOUND_explo, 1.0f, 0.5f + UnityEngine.Random.value * 0.5f);
                GameController.TheCameraScript.SetCameraChoc3D(pos, 3.0f + UnityEngine.Random.value * 1.0f, 1.0f);
                GameController.InsertBonus(pos, BonusScript.BonusType.GOLD, false);
                return;

            }
            count++;
        }
    }

    /// <summary>
    /// Flies the camera to weak point n with user data 100 + n. Update watches for that tag to
    /// stagger the boss and explode that point once.
    /// </summary>
    void ShowImpactPoint(int n)
    {
        GameController.TheCameraScript.SetCameraJumper(WeakPointOffset[n], WeakPointLookAt[n], -1, WeakPoint[n].transform, 100 + n, 36.0f);
    }


    /// <summary>
    /// Per-frame order: pause handling, timer decay, spending the hits banked by ApplyDamage, the
    /// life update and death check, the state machine, turning toward the hero, the shader choice,
    /// missile locks, and finally clearing the banks. A state change inside the switch only takes
    /// effect in the next frame's case.
    /// </summary>
    void Update()
    {
        // While paused, animation speeds are saved once and everything else is skipped, timers and
        // banked hits included; the hits wait for the first unpaused frame.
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
        else
        {
            if (AnimePaused)
            {
                PauseScript.UnPauseAnimation(anime, ref AnimeSpeed);
                AnimePaused = false;
            }
        }




        bool impactsearch = true;

        Vector3 Position = transform.position;
        float delta_time = GameController.DeltaTimeFloat;
		

        bool update_fire_dir = false;
        float rotmaxfactor = 0.12f;

        // No flat color unless the invincibility blink below sets one.
        Flat_R = -1.0f;

        Enerve -= delta_time * 1.5f;
        if (Enerve < 0.0f) Enerve = 0.0f;
        Invincible -= delta_time;
        if (Invincible < 0.0f) Invincible = 0.0f;
        // Recoil from hits eases back toward zero, losing about a delta_time fraction each frame.
        ExtraRotation = Vector3.Lerp(ExtraRotation, Vector3.zero, delta_time);


        // dr is 0 when the boss and hero orientations are exactly 180 degrees apart and grows as
        // they turn; the static state recomputes it before choosing to attack.
        float dr = 180.0f - Quaternion.Angle(CurrentOrientation, GameController.TheHeroScript.CurrentOrientation);



        // Must run before any SetVirtualCollision in this frame, so the timeout counts frames that
        // have no call.
        ReleaseVirtualCollision(false);

        int damage = 0;
        bool HasLoseLife = false;
        int idx;
        for (idx = 0; idx < NbWeakPoint; idx++)
        {
            // Values at or under 0.1 snap to 0, so a point accepts a new slow-motion hit about 1.9
            // s after the last one.
            CurrentDamageSlowMotionDelay[idx] -= delta_time;
            if (CurrentDamageSlowMotionDelay[idx] <= 0.1f)
                CurrentDamageSlowMotionDelay[idx] = 0.0f;

            // Ends a slow-motion camera jump. Clearing the tag makes this run once per jump.
            if (GameController.TheCameraScript.JumpInProgress && GameController.TheCameraScript.GetCameraJumperUserData() == 100 + idx)
            {
                GameController.TheCameraScript.SetCameraJumperUserData(-1);
                choisi_etat_encaisse(UnityEngine.Random.Range(0, 3));
                ExplosePoint(idx);
            }


            if (ImpactInFlamme[idx] > 0.0f)
            {
                draw_flamme(idx, ImpactInFlamme[idx]);
                ImpactInFlamme[idx] -= delta_time * 0.5f;
                if (ImpactInFlamme[idx] < 0.0f) ImpactInFlamme[idx] = 0.0f;
            }

            // Any banked damage lights the impact flash (alpha 2, or 3 with flame, which also
            // restarts the flames). It also shakes the camera and counts as a hit for Enerve, even
            // when no life is lost.
            if (CurrentDamage[idx] > 0)
            {
                ImpactShaderColor[idx] = new Color(1.0f, 0.5f, 0.0f, 2.0f);
                if (CurrentDamageFlamme[idx])
                {
                    ImpactInFlamme[idx] = 1.0f;
                    ImpactShaderColor[idx] = new Color(1.0f, 0.5f, 0.0f, 3.0f);
                }

                // A slow-motion hit makes the boss vulnerable and cancels invincibility for this
                // frame's damage. It also flies the camera to the point and blocks further slow
                // motion there for 2 s.
                if (CurrentDamageSlowMotion[idx])
                {
                    ShowImpactPoint(idx);
                    Touchable = true;
                    Invincible = 0.0f;

                    CurrentDamageSlowMotionDelay[idx] = 2.0f;
                }

                // A missile hit also makes the boss vulnerable, in any state.
                if (CurrenDamageMissile[idx])
                {
                    Touchable = true;
                }




                GameController.TheCameraScript.SetCameraChoc3D(transform.position, 1.0f + UnityEngine.Random.value * 1.0f, 1.0f);

                HasLoseLife = true;


                // Damage from each weak point hit this frame is summed, with a combo record, 50
                // points and recoil for each point. The stagger state is entered only if the boss
                // is not already in it.
                if ((Touchable == true) && (Invincible <= 0.0f))
                {
                    damage += CurrentDamage[idx];



                    // gestion du COMBO
                    GameController.record_hit_bonus();



                    GameController.Add_Score(50);

                    ExtraRotation.x += 16.0f;
                    ExtraRotation.y += Random.Range(-4, 4);

                    if (Etat != StateBoss2.ETAT_encaisse)
                        choisi_etat_encaisse(UnityEngine.Random.Range(0, 3));
                }
                else
                {
                    // parade : le boss vibre quand même ! et oui les lasers, il connait pas !!!

                    ExtraRotation.x += 8.0f;

                    // A blocked hit during parade sets the frame's damage to a fixed 2.
                    if (Etat == StateBoss2.ETAT_parade)
                    {
                        damage = 2;
                    }
                }

                // Recoil is capped at 20 on x and at ±20 on y.
                if (ExtraRotation.x > 20.0f) ExtraRotation.x = 20.0f;
                if (ExtraRotation.y > 20.0f) ExtraRotation.y = 20.0f;
                if (ExtraRotation.y < -20.0f) ExtraRotation.y = -20.0f;

            }


        }
        // Enerve rises by 1 per frame with hits, not per hit, and only while below 10, so it peaks
        // just under 11.
        if (HasLoseLife)
        {
            if (Enerve < 10.0f) Enerve += 1.0f;
        }

        // Life stops at 0, but it stays at 1 while the hero has no energy, so the boss cannot die
        // then.
        if (damage > 0)
        {
            GameController.BossEnergieDisplayImpact = 5;
            Life -= damage;
            if (Life <= 0)
            {
                Life = 0;
                if (GameController.Heros_Energy == 0)
                    Life = 1;
            }
            TotalDamage += damage;
            // Each time the damage since the last burst exceeds a fifth of the scaled life (200
            // for 1000), every weak point outside its slow-motion delay explodes and drops a
            // bonus, unless Life is 0.
            if (TotalDamage > (TheLifeCopy / 5) && (Life>0))
            {
                TotalDamage = 0;
                for (idx = 0; idx < NbWeakPoint; idx++)
                {
                    if (CurrentDamageSlowMotionDelay[idx] <= 0.0f)
                    {
                        ExplosePoint(idx);
                    }
                }
            }
        }

        // Death waits until no camera jump is running and the hero still has energy and is flying,
        // so a killing slow-motion hit finishes its camera move first.
        if ((Life == 0) && (Etat != StateBoss2.ETAT_mort) && !GameController.TheCameraScript.JumpInProgress && GameController.Heros_Energy > 0 && GameController.TheHeroScript.Etat == HeroScript.StateRobot.ETAT_ROBOT_FLYING)
            choisi_etat_mort();


        switch (Etat)
        {
            // Scripted 8 s intro with the hero's timer, shooting and overlay off. It rumbles and
            // shakes every 8 display frames until 5 s and raises smoke until 7 s. Two heavy
            // impacts land at 6 s and 7 s, stepped by Cpt so each plays once.
            case StateBoss2.ETAT_arrive:
                Touchable = false;
                impactsearch = false;
                GameController.Heros_Draw_Overlay = false;
                GameController.Heros_Time_Is_On = false;
                GameController.Heros_CanShoot = false;
                GameController.TheHeroScript.AutoPilotZ = 400.0f;
                VarF[0] += delta_time;

                if (VarF[0] <= 5.0f && (GameController.VblCounter_Display & 7) == 0)
                {
                    GameController.TheCameraScript.SetCameraChoc3D(Position, 3.0f + UnityEngine.Random.value * 2.0f, 1.0f);
                    if (UnityEngine.Random.value > 0.3f)
                    {
                        GameController.PlayExtra3D(Position, GameController.GCO.SOUND_explo, 1.0f, 0.3f + UnityEngine.Random.value * 0.2f);
                        sound_voice(false);
                    }
                }
                if (VarF[0] < 7.0f && (GameController.VblCounter_Display & 7) == 0)
                {
                    Vector3 point = Position + Random.onUnitSphere * 200.0f;
                    point.y = GameController.TheTerrainScript.GetBaseY(ref point);
                    GameController.myStructManager.insert_smoke(point, 1.0f + UnityEngine.Random.value * 2.0f, Vector3.zero, UnityEngine.Random.value * 50.0f, 1);
                }

                // At 5 s Cpt moves from 0 to 1 with no effect; this only arms the impact at 6 s.
                if (VarF[0] > 5.0f && Cpt == 0)
                {
                    Cpt++;
                }
                if (VarF[0] > 6.0f && Cpt == 1)
                {

                    sound_voice(true);
                    GameController.PlayExtra3D(Position, GameController.GCO.SOUND_choc, 1.0f, 0.7f);
                    Cpt++;
                    GameController.TheCameraScript.SetCameraChoc3D(Position, 8.0f, 4.0f);
                }
                if (VarF[0] > 7.0f && Cpt == 2)
                {
                    GameController.PlayExtra3D(Position, GameController.GCO.SOUND_choc, 1.0f, 0.7f);
                    Cpt++;
                    GameController.TheCameraScript.SetCameraChoc3D(Position, 8.0f, 4.0f);

                }
                if (VarF[0] > 8.0f)
                {
                    choisi_etat_presentation_weak_point();
                }
                break;

            // Presents the three weak points in turn. Between camera jumps, after 0.5 s the camera
            // flies to WeakPoint[Cpt] with tag 0, so nothing explodes, and Cpt advances. During
            // the jump, the point just targeted (Cpt - 1) blinks red every 16 display frames. When
            // Cpt is 3 and the last jump has ended, the hero's controls return and the fight
            // starts in static.
            case StateBoss2.ETAT_presentation_weak_point:
                Touchable = false;
                impactsearch = false;
                if (!GameController.TheCameraScript.JumpInProgress)
                {
                    if (Cpt == 3)
                    {
                        // Turns off the flash of the last point presented.
                        ImpactShaderColor[Cpt - 1] = new Color(0.0f, 0.0f, 0.0f, 0.0f);

                        GameController.Heros_Draw_Overlay = true;
                        GameController.Heros_Time_Is_On = true;
                        GameController.Heros_CanShoot = true;

                        GameController.TheHeroScript.AutoPilotZ = 0.0f;

                        GameController.TheHeroScript.IntroText_cpt = 5000;
                        GameController.TheHeroScript.IntroText_phase = 5;
                        GameController.TheHeroScript.IntroText_voice = -1;

                        GameController.BossSpr = 144;

                        choisi_etat_static();

                        
                        break;
                    }
                    if (Cpt > 0)
                    {
                        // Turns off the previous point's flash (alpha 0) before the next jump.
                        ImpactShaderColor[Cpt - 1] = new Color(1.0f, 0.0f, 0f, 0.0f);
                    }

                    VarF[0] += delta_time;
                    if (VarF[0] > 0.5f)
                    {
                       
                        GameController.TheCameraScript.SetCameraJumper(WeakPointOffset[Cpt], WeakPointLookAt[Cpt], -1, WeakPoint[Cpt].transform, 0, 36.0f);

                        Cpt++;
                        VarF[0] = 0.0f;
                    }
                }
                else
                {
                    if ((GameController.VblCounter_Display & 31) > 15)
                        ImpactShaderColor[Cpt - 1] = new Color(1.0f, 0.0f, 0f, 1.0f);
                    else
                        ImpactShaderColor[Cpt - 1] = new Color(1.0f, 0.0f, 0f, 0.1f);
                }
                break;
            // Idle fight state. Every 32 display frames there is a 20% chance to block if the hero
            // is attacking. Otherwise it rumbles at random and attacks with a 50% chance per frame
            // once 0.5 s has passed, dr is at most 14 and the hero is touchable with energy. It
            // laughs after 1 s if the hero has no energy left.
            case StateBoss2.ETAT_static:

                VarF[0] += delta_time;
                update_fire_dir = true;
                Touchable = true;
                if ((GameController.VblCounter_Display&31)==0 && GameController.TheHeroScript.Action_Offensive > 0 && UnityEngine.Random.value > 0.8f)
                {
                    choisi_etat_parade();
                }
                else
                {


                    if ((GameController.VblCounter_Display & 31) == 0 && UnityEngine.Random.value > 0.3f)
                    {
                        GameController.PlayExtra3D(Position, GameController.GCO.SOUND_explo, 1.0f, 0.3f + UnityEngine.Random.value * 0.2f);
                        GameController.TheCameraScript.SetCameraChoc3D(Position, 1.0f + UnityEngine.Random.value * 1.0f, 1.0f);
                        sound_voice(false);
                    }
                    dr = 180.0f - Quaternion.Angle(CurrentOrientation, GameController.TheHeroScript.CurrentOrientation);
                    if (VarF[0] >= 0.5f && dr <= 14.0f && GameController.TheHeroScript.Touchable && (GameController.Heros_Energy > 0) && UnityEngine.Random.value > 0.5f)
                    {
                        choisi_etat_attack(UnityEngine.Random.Range(0, 3));
                    }

                    if (VarF[0] > 1.0f && GameController.Heros_Energy == 0)
                    {
                        choisi_etat_rire();
                    }

                }
                break;
            // When Enerve is above 8, the stagger turns at once into a block or into shoot1 or
            // shoot2 (Range(0, 2)) with 2 s of invincibility. Otherwise it returns to static when
            // the Once hit animation ends.
            case StateBoss2.ETAT_encaisse:
                update_fire_dir = true;
                Touchable = true;

                if (Enerve > 8.0f)
                {
                    if (Random.value > 0.5f)
                    {
                        choisi_etat_parade();
                    }
                    else
                    {
                        choisi_etat_attack(Random.Range(0, 2));
                        Invincible = 2.0f;
                    }
                }

                VarF[0] += delta_time;
                if ((GameController.VblCounter_Display & 7) == 0)
                {
                    Vector3 point = Position + Random.onUnitSphere * 200.0f;
                    point.y = GameController.TheTerrainScript.GetBaseY(ref point);
                    GameController.myStructManager.insert_smoke(point, 1.0f + UnityEngine.Random.value * 2.0f, Vector3.zero, UnityEngine.Random.value * 50.0f, 1);
                }

                if (!anime.isPlaying)
                {
                    choisi_etat_static();
                }
                break;

            // Block: untouchable, with Invincible held at 0.5 each frame. After 2 s it returns to
            // static if Enerve is under 8, and with Enerve at 6 or more it may counterattack, with
            // a 20% chance every 8 display frames. When Enerve is between 6 and 8, both can happen
            // in the same frame, and the attack, chosen last, wins.
            case StateBoss2.ETAT_parade:

                update_fire_dir = true;
                Touchable = false;
                Invincible = 0.5f;
                VarF[0] += delta_time;

                if (VarF[0] > 2.0f && Enerve < 8.0f)
                {
                    choisi_etat_static();
                }

                if (VarF[0] > 2.0f && Enerve >= 6.0f && (GameController.VblCounter_Display & 7) == 0 && UnityEngine.Random.value > 0.8f)
                {
                    choisi_etat_attack(Random.Range(0, 2));
                    Invincible = 2.0f;
                }

                break;

            // Laughs every 0.5 s during the first 2.5 s at pitch 1.3, 1.23, 1.16 and so on, 0.07
            // lower each time, then goes idle at 3 s.
            case StateBoss2.ETAT_rire:

                update_fire_dir = true;
                Touchable = true;

                VarF[0] += delta_time;
                VarF[1] += delta_time;
                if (VarF[1] > 0.5f && VarF[0] < 2.5f)
                {
                    VarF[1] = 0.0f;
                    float freq = 1.3f - Cpt * 0.07f;
                    Cpt++;
                    sound_voice_rire(freq);
                }

                if (VarF[0] > 3.0f)
                {
                    choisi_etat_static();
                   
                }
                break;


            // The boss darkens by 0.1 per second down to 0.4, reached at 6 s. Until 16 s it
            // explodes and shakes, with random body explosions. One big burst comes at 7.5 s,
            // guarded by Cpt, and smoke rises from 7 s to 16 s. After 18 s BossSpr becomes -100.
            case StateBoss2.ETAT_mort:
                update_fire_dir = false;
                Touchable = true;
                VarF[0] += delta_time;
                VarF[1] += delta_time;
                float ema = 1.0f - VarF[0] * 0.10f;
                if (ema < 0.4f) ema = 0.4f;
                cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLOR, new Color(ema, ema, ema, 1.0f), true);

                // effet sonore + explosion en masse

                if (VarF[0] <= 16.0f && (GameController.VblCounter_Display & 7) == 0)
                {
                    GameController.TheCameraScript.SetCameraChoc3D(Position, 3.0f + UnityEngine.Random.value * 2.0f, 1.0f);
                    if (UnityEngine.Random.value > 0.3f)
                    {
                        GameController.PlayExtra3D(Position, GameController.GCO.SOUND_explo, 1.0f, 0.3f + UnityEngine.Random.value * 0.2f);
                        sound_voice(false);
                        if (VarF[0] < 7.0f)
                            sound_voice2(false);
                    }

                    if (UnityEngine.Random.value > 0.7f)
                    {
                        ExploseRandomPoint();
                    }


                }

                if (VarF[0] > 7.5f && Cpt == 0)
                {
                    int i;
                    for (i = 0; i < 5; i++)
                    {
                        Vector3 point = Position + Random.onUnitSphere * 200.0f;
                        point.y = GameController.TheTerrainScript.GetBaseY(ref point);
                        GameController.myStructManager.insert_smoke(point, 1.0f + UnityEngine.Random.value * 2.0f, Vector3.zero, UnityEngine.Random.value * 50.0f, 1);
                    }
                    GameController.PlayExtra3D(Position, GameController.GCO.SOUND_choc, 1.0f, 0.5f);
                    GameController.TheCameraScript.SetCameraChoc3D(Position, 8.0f, 2.0f);
                    Cpt = 1;
                }


                // fumee 
                if (VarF[0] > 7.0f && VarF[0] <= 16.0f && (GameController.VblCounter_Display & 7) == 0)
                {
                    Vector3 point = Position + Random.onUnitSphere * 200.0f;
                    point.y = GameController.TheTerrainScript.GetBaseY(ref point);
                    GameController.myStructManager.insert_smoke(point, 1.0f + UnityEngine.Random.value * 2.0f, Vector3.zero, UnityEngine.Random.value * 50.0f, 1);
                }

                if (VarF[0] > 18.0f)
                {
                    // plus rien
                    GameController.BossSpr = -100;
                }
                break;
            // First attack: fast turning (rotmaxfactor 5) for 3 s, untouchable for 2 s, and Enerve
            // capped at 5. A right-elbow sweep runs from 1 s to 1.7 s and a left-elbow strike from
            // 2 s to 2.7 s, each announced by sounds on its Cpt step. The attack ends at 3 s.
            case StateBoss2.ETAT_shoot1:
                update_fire_dir = true;
                VarF[0] += delta_time;
                if (Enerve > 5.0f) Enerve = 5.0f;
                if (VarF[0] < 3.0f) rotmaxfactor = 5.0f;

                if (VarF[0] < 2.0f)
                    Touchable = false;
                else
                    Touchable = true;


                if (VarF[0] >= 1.0f && Cpt == 0)
                {
                    Cpt = 1;
                    sound_hu();
                    sound_voice3(true);
                    GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_explo, 1.0f, 0.8f + UnityEngine.Random.value * 0.1f);
                    GameController.TheCameraScript.SetCameraChoc3D(Position, 3.0f + UnityEngine.Random.value * 1.0f, 1.0f);
                }

                // The sweep uses delta = (t - 1.1) * 3, floored at 0, to push the collision out
                // from the right elbow along the horizontal head-to-elbow offset. At t = 1.5,
                // delta is 1.2, so the point sits 1.2 offsets beyond the elbow; at 1.7 it reaches
                // 1.8.
                if (Cpt == 1 && VarF[0] <= 1.7f)
                {
                    Vector3 orig = WeakPoint[2].collider.bounds.center;
                    Vector3 dest = WeakPoint[0].collider.bounds.center;
                    Vector3 deltaimpact = orig - dest;
                    float delta = VarF[0]; // entre 1 et 2 seconde
                    delta -= 1.1f;
                    if (delta < 0.0f) delta = 0.0f;
                    delta *= 3.0f;
                    deltaimpact.y = 0.0f;
                    deltaimpact *= delta;
                    deltaimpact += WeakPoint[2].collider.bounds.center;


                    SetVirtualCollision(deltaimpact, (128 + 8 + 2), 50.0f, 1.0f, -1, -1, 1);
                    GameController.Heros_stat_dodge_bullet_in_progress = 1;
                }

                if (VarF[0] >= 2.0f && Cpt == 1)
                {
                    Cpt = 2;
                    sound_hu();
                    sound_voice3(true);
                    GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_explo, 1.0f, 0.8f + UnityEngine.Random.value * 0.1f);
                    GameController.TheCameraScript.SetCameraChoc3D(Position, 3.0f + UnityEngine.Random.value * 1.0f, 1.0f);
                }


                if (Cpt == 2 && VarF[0] <= 2.7f)
                {
                    // The second strike uses a fixed point in the left elbow's local space, so it
                    // moves with the arm.
                    SetVirtualCollision(WeakPoint[1].transform.TransformPoint(0.0f, -100.0f, 300.0f), (128 + 8 + 2+10), 50.0f, 1.0f, -1, -1, 1);
                    GameController.Heros_stat_dodge_bullet_in_progress = 1;
                }


                // Leaves the attack; if it landed, there is a 50% chance of laughing instead of
                // idling.
                if (VarF[0] > 3.0f)
                {
                    Invincible = 0.0f;
                    if (!HasImpacted || Random.value > 0.5f)
                        choisi_etat_static();
                    else
                        choisi_etat_rire();

                }
                break;

            // Second attack throws the head at the hero. The boss turns fast until 1.2 s, a windup
            // sound plays at 0.5 s, and the head launches at 1.2 s and flies until the state ends
            // at 2 s. The boss is untouchable until 2 s.
            case StateBoss2.ETAT_shoot2:
                update_fire_dir = true;
                VarF[0] += delta_time;



                if (VarF[0] <= 1.2f)
                    rotmaxfactor = 10.0f;


                if (VarF[0] >= 0.5f && Cpt == 0)
                {
                    sound_hu();
                    sound_voice3(true);
                    GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_explo, 1.0f, 0.8f + UnityEngine.Random.value * 0.1f);
                    GameController.TheCameraScript.SetCameraChoc3D(Position, 3.0f + UnityEngine.Random.value * 1.0f, 1.0f);
                    Cpt = 1;
                }

                // Launch captures the head's position and rotation once and aims it at the hero at
                // 800 units per second, so it travels about 640 units in the remaining 0.8 s. The
                // trail buffer is cleared.
                if (VarF[0] >= 1.2f && Cpt == 1)
                {
                    PosTete = WeakPoint[0].transform.position;
                    MatrixTete = Matrix4x4.TRS(Vector3.zero, WeakPoint[0].transform.rotation, Vector3.one);
                    SpeedTete = GameController.TheHeros.transform.position - WeakPoint[0].collider.bounds.center;
                    SpeedTete = SpeedTete.normalized * 800.0f;
                    Cpt = 2;
                    int i;
                    for (i = 0; i < 5; i++)
                    {
                        Vector3 point = Position + Random.onUnitSphere * 200.0f;
                        point.y = GameController.TheTerrainScript.GetBaseY(ref point);
                        GameController.myStructManager.insert_smoke(point, 1.0f + UnityEngine.Random.value * 2.0f, Vector3.zero, UnityEngine.Random.value * 50.0f, 1);
                    }
                    GameController.PlayExtra3D(Position, GameController.GCO.SOUND_choc, 1.0f, 0.5f);
                    GameController.TheCameraScript.SetCameraChoc3D(Position, 8.0f, 2.0f);

                    // effet explo initial
                    GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_explo, 1.0f, 0.8f + UnityEngine.Random.value * 0.1f);
                    for (i = 0; i < 8; i++)
                    {
                        TraineeColor[i] = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                        IndexTrainee = 0;
                    }
                }

                if (Cpt >= 2)
                {
                    GameController.Heros_stat_dodge_bullet_in_progress = 1;
                    // On even display frames the head position goes into the 8-slot ring buffer,
                    // so the trail covers the last 16 frames.
                    if ((GameController.VblCounter_Display & 1) == 0)
                    {
                        Trainee[IndexTrainee] = PosTete;
                        TraineeColor[IndexTrainee].r = 1.0f;
                        TraineeColor[IndexTrainee].g = 1.0f;
                        TraineeColor[IndexTrainee].b = 0.0f;
                        TraineeColor[IndexTrainee].a = 1.0f;
                        IndexTrainee++;
                        IndexTrainee &= 7;
                    }
                    // Only the translation column of the matrix changes; the rotation stays as
                    // captured at launch.
                    PosTete += SpeedTete * delta_time;
                    MatrixTete.m03 = PosTete.x;
                    MatrixTete.m13 = PosTete.y;
                    MatrixTete.m23 = PosTete.z;
                    if ((GameController.VblCounter_Display & 1) == 0)
                        Graphics.DrawMesh(MeshTete, MatrixTete, MatTete, CAMERA_3D_LAYER_MASK);
                    else
                        Graphics.DrawMesh(MeshTete, MatrixTete, MatTeteFlat, CAMERA_3D_LAYER_MASK);
                    draw_flamme_tete();
                    SetVirtualCollision(PosTete, (128 + 8 + 2 + 10), 25, 1.0f, -1, -1, 1.0f);


                    int i;
                    // Each trail copy fades, red by 4 per second and green by 6, so it turns from
                    // yellow to red. Slots whose red is 0 are skipped. mp is cleared before each
                    // draw so every copy gets its own color.
                    for (i = 0; i < 8; i++)
                    {
                        if (TraineeColor[i].r > 0.0f)
                        {
                            mp.Clear();
                            mp.AddColor("_Color", TraineeColor[i]);
                            MatrixTete.m03 = Trainee[i].x;
                            MatrixTete.m13 = Trainee[i].y;
                            MatrixTete.m23 = Trainee[i].z;
                            Graphics.DrawMesh(MeshTete, MatrixTete, MatTrainee, CAMERA_3D_LAYER_MASK, null, 0, mp);
                            TraineeColor[i].r -= delta_time * 4.0f;
                            TraineeColor[i].g -= delta_time * 6.0f;
                            if (TraineeColor[i].r < 0.0f)
                                TraineeColor[i].r = 0.0f;
                            if (TraineeColor[i].g < 0.0f)
                                TraineeColor[i].g = 0.0f;
                        }
                    }
                }

                if (VarF[0] < 2.0f)
                    Touchable = false;
                else
                    Touchable = true;


                if (VarF[0] > 2.0f)
                {
                    Invincible = 0.0f;
                    if (!HasImpacted || Random.value > 0.5f)
                        choisi_etat_static();
                    else
                        choisi_etat_rire();
                }

                break;

            // Third attack: a beam from the head, untouchable and turning fast for 3 s. From 1.2 s
            // the collision sits ahead of the head at distance VarF[1], which grows by 800 per
            // second to about 1440 by 3 s. Smoke and shakes come every third display frame until 2
            // s.
            case StateBoss2.ETAT_shoot3:
                update_fire_dir = true;
                VarF[0] += delta_time;
                if (VarF[0] < 3.0f) rotmaxfactor = 5.0f;


                if (VarF[0] < 3.0f)
                    Touchable = false;
                else
                    Touchable = true;


                if (VarF[0] > 1.2f)
                {
                    if (Cpt == 0)
                    {
                        Cpt = 1;
                        sound_hu();
                        sound_voice3(true);
                        GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center, GameController.GCO.SOUND_explo, 1.0f, 0.8f + UnityEngine.Random.value * 0.1f);
                    }
                    Vector3 orig = WeakPoint[0].collider.bounds.center + transform.TransformDirection(new Vector3(0.0f, 0.0f, 100.0f));

                    if (VarF[0] < 2.0f && ((GameController.VblCounter_Display % 3) == 0))
                    {
                        GameController.myStructManager.insert_smoke(orig, 0.5f + UnityEngine.Random.value * 0.25f, transform.TransformDirection(new Vector3(0.0f, 0.0f, 1000.0f)), 0, 1);

                        GameController.TheCameraScript.SetCameraChoc3D(Position, 3.0f + UnityEngine.Random.value * 1.0f, 1.0f);

                    }

                    GameController.Heros_stat_dodge_bullet_in_progress = 1;

                    SetVirtualCollision(WeakPoint[0].collider.bounds.center + (transform.TransformDirection(new Vector3(0.0f, 0.0f, VarF[1]))), (128 + 8 + 2+10), 20.0f, 1.0f, -1, -1, 1.0f);
                    VarF[1] += 800.0f * delta_time;
                }

                if (VarF[0] > 3.0f)
                {
                    if (!HasImpacted || Random.value > 0.5f)
                        choisi_etat_static();
                    else
                        choisi_etat_rire();
                    Invincible = 0.0f;
                }
                break;
        }


        Vector3 shootpos;
        Quaternion rotq;
        // impactsearch is false only in the intro and presentation. Otherwise the boss turns
        // toward the hero, measured from the head, at a rate scaled by rotmaxfactor: 0.12
        // normally, 5 or 10 in attacks.
        if (impactsearch)
        {
            shootpos = WeakPoint[0].transform.position;
            rotq  = Quaternion.LookRotation(GameController.TheHeros.transform.position - shootpos);
            CurrentOrientation = Quaternion.Lerp(CurrentOrientation, rotq, delta_time * rotmaxfactor);
        }


        // evite la rotation brutale

        transform.rotation = CurrentOrientation * Quaternion.Euler(ExtraRotation);



        // Invincibility blinks dark red on odd display frames.
        if (Invincible > 0.0f && ((GameController.VblCounter_Display & 1) > 0))
        {
            Flat_R = 0.1f;
            Flat_G = 0f;
            Flat_B = 0f;
        }


        // The flat color wins unless a camera jump is running. Otherwise, outside death, the
        // impact shader shows one active flash; with several, VblCounter_Display % c picks one
        // each frame, so they take turns. Every active flash fades by 8 alpha per second, and with
        // none active the original shader returns.
        if (Flat_R >= 0.0f && !GameController.TheCameraScript.JumpInProgress)
        {
            cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR, new Color(Flat_R, Flat_G, Flat_B, 1.0f), true);
        }
        else
            if (Etat != StateBoss2.ETAT_mort)
            {
                int c = 0;
                for (idx = 0; idx < NbWeakPoint; idx++)
                {
                    if (ImpactShaderColor[idx].a > 0.0f)
                        c++;
                }
                if (c == 0)
                {
                    cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, new Color(1.0f, 1.0f, 1.0f, 1.0f), false);
                }
                else
                {
                    int select = 0;
                    int j = 0;
                    if (c > 1)
                    {
                        select = GameController.VblCounter_Display % c;
                    }
                    for (idx = 0; idx < NbWeakPoint; idx++)
                    {
                        if (ImpactShaderColor[idx].a > 0.0f)
                        {
                            if (j == select)
                            {
                                ImpactShaderImpact[idx] = WeakPoint[idx].collider.bounds.center;
                                SphereCollider sp = (WeakPoint[idx].collider as SphereCollider);
                                ImpactShaderAttenuation[idx] = sp.radius*1.0f;
                                if (GameController.TegraMode)
                                    cs.SetShaderBossImpact(ImpactShaderColor[idx], ImpactShaderImpact[idx], ImpactShaderAttenuation[idx]);
                                else
                                    cs.SetShaderBossImpact(ImpactShaderColor[idx], ImpactShaderImpact[idx], ImpactShaderAttenuation[idx]);
                            }
                            j++;
                            ImpactShaderColor[idx].a -= delta_time * 8.0f;
                            if (ImpactShaderColor[idx].a < 0.0f)
                                ImpactShaderColor[idx].a = 0.0f;
                        }
                    }
                }
            }


        // States that set update_fire_dir keep a missile lock on each weak point, creating it when
        // missing; other states delete the locks. UpdateLock's return value is stored back as the
        // index every frame.
        for (idx = 0; idx < NbWeakPoint; idx++)
        {
            if (update_fire_dir)
            {
                if (LockIndex[idx] < 0)
                {
                    LockIndex[idx] = GameController.MissileLockSystem.GetLock(WeakPoint[idx], 2.0f, 1.0f, 0.0f, 100.0f, true);
                    LockID[idx] = GameController.MissileLockSystem.GetLockID(LockIndex[idx]);
                }
            }
            else
            {
                if (LockIndex[idx] >= 0)
                {
                    GameController.MissileLockSystem.DeleteLock(LockIndex[idx], LockID[idx]);
                    LockIndex[idx] = -1;
                }
            }
            if (LockIndex[idx] >= 0)
            {
                LockIndex[idx] = GameController.MissileLockSystem.UpdateLock(LockIndex[idx], LockID[idx], true);
            }
        }

        // Publishes Life, then clears the hit banks so hits arriving before the next Update start
        // a fresh batch.
        GameController.BossEnergieCurrent = Life;


        for (idx = 0; idx < NbWeakPoint; idx++)
        {
            CurrentDamage[idx] = 0;
            CurrentDamageEject[idx] = false;
            CurrentDamageFlamme[idx] = false;
            CurrentDamageSlowMotion[idx] = false;
            CurrenDamageMissile[idx] = false;
        }
    }

    /// <summary>
    /// Created in Awake and reused for every trail draw, cleared before each one.
    /// </summary>
    MaterialPropertyBlock mp;
}
