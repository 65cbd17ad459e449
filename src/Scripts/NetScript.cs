/*
 * Runs the online high-score screen. It either syncs the whole 100-entry high-score table with a
 * native network task, or submits one new score and shows the rank it got. One of the three init
 * entry points decides whether the screen runs at all (SkipMe) and which phase it starts in;
 * init_sub_net then builds the scene. update_net is called every frame and drives a
 * NetPhase/NetSubPhase state machine. It packs data with ScoreToCompact or CurrentScoreToCompact,
 * polls NativeCalls.HighscoreTaskFcn, and unpacks replies through CompactToScore_sub. free_net
 * undoes the scene changes. All state lives in static fields shared by these calls.
 */
using UnityEngine;

public static class NetScript
{
    /// <summary>
    /// Sky sphere instance created in init_sub_net. update_net rotates it and scrolls its _BlendTex
    /// offset; free_net destroys it.
    /// </summary>
    static GameObject SkySphere;
    /// <summary>
    /// Current _BlendTex offset. Only x is scrolled, and it is kept in the range (-1, 0] by the
    /// wrap loop in update_net.
    /// </summary>
    static Vector2 SkySphereUV;
    static Color SkySphereAjoutColor;
    static Color SkyColor;
    static Color SkyColorDest;
    static Texture2D tex0;
    static Texture2D tex1;
    static Texture2D tex2;
    static Texture2D tex3;
    static Texture2D tex4;
    /// <summary>
    /// Set to true in init_sub_net alongside the button state.
    /// </summary>
    static bool Rebond;
    static SpriteRenderer Sprite;
    static SpriteRenderer SpriteUI;
    /// <summary>
    /// Centre of the 96x96 touch zone and sprite used by ManageButton, in 2D screen coordinates
    /// (1280x720 layout).
    /// </summary>
    public static int ButtonX;
    public static int ButtonY;
    /// <summary>
    /// Fades toward 1 in ManageButton. The button only reacts to touches once it reaches 0.5.
    /// </summary>
    public static float ButtonAlpha;
    public static bool ButtonEnable;
    /// <summary>
    /// While true, ManageButton ignores touches until the finger has left the button zone once, so
    /// a touch held over from earlier cannot trigger it.
    /// </summary>
    public static bool ButtonRebond;
    static GameObject Antenna;
    static GameObject Head;
    /// <summary>
    /// Main light settings saved by init_sub_net before it overrides them. free_net writes them
    /// back.
    /// </summary>
    static Color CopyLightColor;
    static Quaternion CopyLightDir;
    static float CopyLightIntensity;
    /// <summary>
    /// NetPhase: 0 asks online or local, 1 syncs the table, 2 offers a retry after a failed sync, 3
    /// submits a score, 4 offers a retry after a failed submit, 255 idles while the screen fades
    /// out. NetSubPhase steps within phases 1 and 3.
    /// </summary>
    static int NetPhase, NetSubPhase;
    /// <summary>
    /// Index of the highlighted choice in ManageNetChoice and drawCHOICE: 0 is the left option at x
    /// 340, 1 is the right one at x 940.
    /// </summary>
    static int NetChoice;
    /// <summary>
    /// Touch debounce for the choice boxes. It is set after every accepted touch and cleared in
    /// update_net only once no touch is inside the whole 1280x800 area.
    /// </summary>
    static bool NetRebond;
    /// <summary>
    /// Time accumulated from DeltaTimeFloat. Phase 3 uses it to hold the result message until it
    /// passes 4.
    /// </summary>
    static float NetCpt;
    /// <summary>
    /// Stays true after one successful sync. init_net_net checks it so a later visit to the net
    /// screen skips the sync.
    /// </summary>
    public static bool WeHaveSynced;
    /// <summary>
    /// Rank shown during score submission: random while waiting, then 1-based once the server
    /// answers.
    /// </summary>
    static int PlayerPosition;
    /// <summary>
    /// When true, init_sub_net has not run. update_net only requests an exit, and free_net skips
    /// the teardown of objects it never created.
    /// </summary>
    static bool SkipMe;
    /// <summary>
    /// True only when entered through init_boot_net. In phase 2 it stops a give-up from switching
    /// the saved option to local play.
    /// </summary>
    static bool TheBootScreen;
    /// <summary>
    /// Rotation speed of the antenna head. It lerps toward 2 while a network task is pending and
    /// drops back to 0.1 when the task ends.
    /// </summary>
    static float SpeedAntenna;
    /// <summary>
    /// Offset added to every text sprite index. It is 16 when DataOption.Language is 1 and 0
    /// otherwise, so a second block of sprites is used for that language.
    /// </summary>
    static int AJ;

    //************
    //** STATIC **
    //************
    static NetScript()
    {
    }

    /// <summary>
    /// Draws a black quad of width tx and height ty whose alpha goes from c1 along its y edge to c2
    /// along its y+ty edge. For example, update_net's top bar (y -10, ty 90, c1 1, c2 0) is opaque
    /// at -10 and clear at 80. It uses layer 5, whose render queue (3995) is below the sprite
    /// layers, so the bars sit underneath the text.
    /// </summary>
    static void gouraud_bar(float x, float y, float tx, float ty, float c1, float c2)
    {
        Vector3[] vertices = new Vector3[4];
        Color[] colors = new Color[4];

        vertices[2].x = x;
        vertices[2].y = y;
        vertices[2].z = 0.0f;

        vertices[3].x = x + tx;
        vertices[3].y = y;
        vertices[3].z = 0.0f;

        vertices[0].x = x;
        vertices[0].y = y + ty;
        vertices[0].z = 0.0f;

        vertices[1].x = x + tx;
        vertices[1].y = y + ty;
        vertices[1].z = 0.0f;

        colors[2].r = 0.0f;
        colors[2].g = 0.0f;
        colors[2].b = 0.0f;
        colors[2].a = c1;
        colors[3] = colors[2];
        colors[0] = colors[2];

        colors[0].a = c2;
        colors[1] = colors[0];

        // Layer index into the Rdr array built in init_sub_net. Layer 5 is the untextured alpha
        // blending mode.
        Sprite.SetRenderingParametersIndex(5);
        Sprite.Insert2DBox(vertices, colors);
    }

    /// <summary>
    /// Common scene setup used by all three init entry points when the screen actually runs. It
    /// resets counters and materials, puts the camera at the origin, overrides the light and fog,
    /// loads textures, spawns the antenna and sky, and creates the 2D sprite renderer. Every object
    /// it creates is released in free_net, which is only valid after this has run.
    /// </summary>
    static void init_sub_net()
    {
        GooglePlayDownloader.StartListening();

        GameController.VblCounter_Display = 0;
        GameController.VblCounterFloat = 0.0f;

        // A negative SpeedFade is set here, while update_net sets 1.0 together with WantExit to
        // leave.
        GameController.SpeedFade = -0.8f;

        MaterialManager.ResetMaterialManager();

        GameController.TheCamera.transform.position = Vector3.zero;
        GameController.TheCamera.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        // Depth-only clearing keeps the sky sphere as the only backdrop. free_net sets SolidColor
        // back.
        GameController.TheCamera.camera.clearFlags = CameraClearFlags.Depth;

        // The current light values are copied before being overwritten so free_net can restore
        // them exactly.
        CopyLightColor = GameController.MainLight.light.color;
        CopyLightDir = GameController.MainLight.light.transform.rotation;
        CopyLightIntensity = GameController.MainLight.light.intensity;

        GameController.MainLight.light.color = new Color32(255, 255, 255, 255);
        GameController.MainLight.light.transform.rotation = Quaternion.Euler(17, 96, 10);
        GameController.MainLight.light.intensity = 1.0f;

        RenderSettings.ambientLight = Color.black;
        RenderSettings.fogColor = Color.black;
        RenderSettings.fogStartDistance = 0.0f;
        RenderSettings.fogEndDistance = 4000.0f;
        RenderSettings.fog = true;

        tex0 = (Texture2D)Resources.Load("OptionsTexture0", typeof(Texture2D));
        tex1 = (Texture2D)Resources.Load("OptionsTexture1", typeof(Texture2D));
        tex2 = (Texture2D)Resources.Load("OptionsTexture2", typeof(Texture2D));
        tex3 = (Texture2D)Resources.Load("OptionsTexture3", typeof(Texture2D));
        tex4 = (Texture2D)Resources.Load("OptionsTexture4", typeof(Texture2D));

        Antenna = (GameObject)GameObject.Instantiate(Resources.Load("NetAntennaPrefab"), new Vector3(375.0f, -380.0f, 1100.0f), Quaternion.Euler(0.0f, 0.0f, 0.0f));
        // Head is the child that update_net spins. It is found by name, so the prefab must contain
        // a child called Head.
        Head = GameController.GetChild(Antenna, "Head");

        SkySphere = (GameObject)GameObject.Instantiate(GameController.GCO.SkySphereLevel0Prefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
        // Starts the scroll from the material's own offset rather than zero, so the first frame
        // shows no jump.
        SkySphereUV = SkySphere.renderer.material.GetTextureOffset("_BlendTex");
        Color ajout = new Color(97.0f / 255.0f, 152.0f / 255.0f, 245.0f / 255.0f);
        SkySphere.renderer.material.color = ajout;
        SkySphereAjoutColor = ajout;

        // Ten layers, indices 0 to 9. Indices 0 to 3 and 8 to 9 are textured alpha, and 4 to 7 are
        // untextured. Render queues run from 3995 (layer 5) to 4004 (layer 9), so a lower queue
        // draws first. drawCHOICE relies on this: its boxes on layer 5 (3995) go under its sprite
        // on layer 3 (3999).
        SpriteRenderer.RenderingParameters[] Rdr;
        Rdr = new SpriteRenderer.RenderingParameters[10];
        Rdr[0].blending = SpriteRenderer.Blending.Alpha;
        Rdr[0].renderQueue = 3800 + 196;
        Rdr[0].autoResetList = true;
        Rdr[1].blending = SpriteRenderer.Blending.Alpha;
        Rdr[1].renderQueue = 3800 + 197;
        Rdr[1].autoResetList = true;
        Rdr[2].blending = SpriteRenderer.Blending.Alpha;
        Rdr[2].renderQueue = 3800 + 198;
        Rdr[2].autoResetList = true;
        Rdr[3].blending = SpriteRenderer.Blending.Alpha;
        Rdr[3].renderQueue = 3800 + 199;
        Rdr[3].autoResetList = true;
        Rdr[4].blending = SpriteRenderer.Blending.NoTextureAlpha;
        Rdr[4].renderQueue = 3800 + 200;
        Rdr[4].autoResetList = true;
        Rdr[5].blending = SpriteRenderer.Blending.NoTextureAlpha;
        Rdr[5].renderQueue = 3800 + 195;
        Rdr[5].autoResetList = true;
        Rdr[6].blending = SpriteRenderer.Blending.NoTextureAlpha;
        Rdr[6].renderQueue = 3800 + 196;
        Rdr[6].autoResetList = true;
        Rdr[7].blending = SpriteRenderer.Blending.NoTextureAlpha;
        Rdr[7].renderQueue = 3800 + 197;
        Rdr[7].autoResetList = true;
        Rdr[8].blending = SpriteRenderer.Blending.Alpha;
        Rdr[8].renderQueue = 3800 + 203;
        Rdr[8].autoResetList = true;
        Rdr[9].blending = SpriteRenderer.Blending.Alpha;
        Rdr[9].renderQueue = 3800 + 204;
        Rdr[9].autoResetList = true;

        Sprite = GameController.TheCamera2D.AddComponent<SpriteRenderer>();
        Sprite.Initialize(SpriteRenderer.CameraType.CameraType2D, 256, Rdr, 2);
        // Two sprite sets are registered in order. The stat textures come first, then the five
        // option textures loaded above. Sprite indices used later refer to this combined set.
        Sprite.AddInfo(statSpriteInfo.spriteInfo, new Texture2D[] { GameController.GCO.stattex0, GameController.GCO.stattex1, GameController.GCO.stattex2 });
        Sprite.AddInfo(OptionsSpriteInfo.spriteInfo, new Texture2D[] { tex0, tex1, tex2, tex3, tex4 });

        // The overlay installed here is the SpriteUI that DrawScore draws into. free_net removes
        // it with the -1 call.
        GameController.GCO.PreInstallSpriteOverlay(1000);
        SpriteUI = GameController.SpriteOverlay;

        Rebond = true;

        // Clears current input and marks every bit of JoyRebond as held, the same value the phases
        // set after a confirmed choice. This stops input carried over from the previous screen
        // from acting on the first frame.
        GameController.Joy = 0;
        GameController.JoyRebond = 0xFFFFFFFF;

        ButtonEnable = false;
        ButtonAlpha = 0.0f;
        ButtonRebond = true;
        ButtonX = 1190;
        ButtonY = 710;

        PlayerPosition = 100;

        SpeedAntenna = 0.1f;

        // With Language 1, AJ is 16, so for example the question sprite 176 becomes 192.
        AJ = 0;
        if (GameController.DataOption.Language == 1)
        {
            AJ = 16;
        }
    }

    //******************************
    //** CONVERSION OF JAVA LEVEL **
    //******************************

    public static int lineartojlevel(int lin)
    {
        // 10 0 20 1 30 2 40 3 50 100

        if (lin == 0) { return 10; }
        // Maps a 0..9 index to the stored level code in the order 10, 0, 20, 1, 30, 2, 40, 3, 50,
        // 100, as the comment above lists. Any other index falls back to 10, the same result as
        // index 0.
        if (lin == 1) { return 0; }
        if (lin == 2) { return 20; }
        if (lin == 3) { return 1; }
        if (lin == 4) { return 30; }
        if (lin == 5) { return 2; }
        if (lin == 6) { return 40; }
        if (lin == 7) { return 3; }
        if (lin == 8) { return 50; }
        if (lin == 9) { return 100; }

        return 10;
    }

    /// <summary>
    /// Inverse of lineartojlevel. It turns a stored level code into the 0..9 index that fits the
    /// 6-bit field of the packed record. Unknown codes give 0, so after a round trip they come back
    /// as level 10.
    /// </summary>
    public static int jleveltolinear(int jlev)
    {
        if (jlev == 10) { return 0; }
        if (jlev == 0) { return 1; }
        if (jlev == 20) { return 2; }
        if (jlev == 1) { return 3; }
        if (jlev == 30) { return 4; }
        if (jlev == 2) { return 5; }
        if (jlev == 40) { return 6; }
        if (jlev == 3) { return 7; }
        if (jlev == 50) { return 8; }
        if (jlev == 100) { return 9; }

        return 0;
    }

    //*******************
    //** PACK AND SEND **
    //*******************

    static void ScoreToCompact()
    {
        // Output layout is 100 records of 8 bytes (bytes 0 to 799), then 100 names of 8 bytes
        // (bytes 800 to 1599), which is exactly 1600 bytes. CompactToScore_sub reads the same
        // layout.
        byte[] compact = new byte[1600];
        int index = 0;

        for (int i = 0; i < 100; i++)
        {
            uint n, in0, in1, in2, in3;
            uint cC, cL, cR, cRank;

            // The score is written little-endian, lowest byte first.
            n = GameController.DataHighscore[i].Score;
            compact[index++] = (byte)(n & 255);
            n >>= 8;
            compact[index++] = (byte)(n & 255);
            n >>= 8;
            compact[index++] = (byte)(n & 255);
            n >>= 8;
            compact[index++] = (byte)(n & 255);

            cC = (uint)(GameController.DataHighscore[i].Country & 127);
            cL = (uint)jleveltolinear(GameController.DataHighscore[i].Level);
            cR = (uint)(GameController.DataHighscore[i].EvolutionRobot & 3);
            cRank = (uint)(GameController.DataHighscore[i].Ranking & 31);
            // Bit layout: rank in bits 0-4, robot in bits 5-6, level index in bits 8-13, country
            // in bits 14-20. Example: rank 3, robot 2, index 5, country 10 gives 3 + 64 + 1280 +
            // 163840 = 165187, which is written as the bytes 67, 133, 2, 0.
            n = cRank | (cR << 5) | (cL << 8) | (cC << 14);
            compact[index++] = (byte)(n & 255);
            n >>= 8;
            compact[index++] = (byte)(n & 255);
            n >>= 8;
            compact[index++] = (byte)(n & 255);
            n >>= 8;
            compact[index++] = (byte)(n & 255);
        }

        for (int i = 0; i < 100; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                // Spaces are sent as '_', and each 6-character name is padded to 8 bytes with '_'
                // and a terminating 0. CompactToScore_sub turns '_' back into a space.
                byte c = GameController.DataHighscore[i].Name[j];
                if (c == 32)
                {
                    c = (byte)'_';
                }
                compact[index++] = c;
            }
            compact[index++] = (byte)'_';
            compact[index++] = 0;
        }

        // Hands the 1600-byte table to the native side as the parameter for the network task
        // chosen just before by SetNetworkTaskFcn.
        NativeCalls.SetNetworkParamFcn(compact);
    }

    //******************************
    //** UNPACK AND DISPATCH SCORE **
    //******************************

    static void CompactToScore_sub(byte[] compact, int index)
    {
        for (int i = 0; i < 100; i++)
        {
            uint n, in0, in1, in2, in3;
            uint cC, cL, cR, cRank;

            in0 = compact[index++];
            in1 = compact[index++];
            in2 = compact[index++];
            in3 = compact[index++];
            GameController.DataHighscore[i].Score = (in3 << 24) | (in2 << 16) | (in1 << 8) | in0;
            in0 = compact[index++];
            in1 = compact[index++];
            in2 = compact[index++];
            in3 = compact[index++];
            n = (in3 << 24) | (in2 << 16) | (in1 << 8) | in0;
            // Fields are read back with the same shifts as ScoreToCompact. The robot field is read
            // as 3 bits and then cut to 2.
            cRank = n & 31; n >>= 5;
            cR = n & 7; n >>= 3;
            cL = n & 63; n >>= 6;
            cC = n & 127;
            // Received values are forced into range before storing. Rank is taken modulo 20, robot
            // is limited to 0..3, the level index goes through lineartojlevel so values above 9
            // become 10, and country is taken modulo 76. For example, a country field of 80 is
            // stored as 4.
            cRank %= 20;
            cR &= 3;
            cL = (uint)lineartojlevel((int)cL);
            cC %= 76;
            GameController.DataHighscore[i].Level = (byte)cL;
            GameController.DataHighscore[i].Ranking = (byte)cRank;
            GameController.DataHighscore[i].EvolutionRobot = (byte)cR;
            GameController.DataHighscore[i].Country = (byte)cC;
        }
        for (int i = 0; i < 100; i++)
        {
            bool stop = false;
            // Only bytes 0 to 5 of each 8-byte name slot are used. The first 0 byte ends the name,
            // and it and every slot after it become spaces. Bytes 6 and 7 are skipped.
            for (int j = 0; j < 8; j++)
            {
                byte c = compact[index++];
                if (j < 6)
                {
                    if (stop == true)
                    {
                        GameController.DataHighscore[i].Name[j] = 32;
                    }
                    else if (c == 0)
                    {
                        stop = true;
                        GameController.DataHighscore[i].Name[j] = 32;
                    }
                    else
                    {
                        if (c == (byte)'_')
                        {
                            c = 32;
                        }
                        GameController.DataHighscore[i].Name[j] = c;
                    }
                }
            }
        }
        // The decoded table is saved immediately after it is written, so it survives a restart.
        OptionScript.save_operator_options();
    }

    static void CompactToScore()
    {
        byte[] compact = new byte[1600];

        // The native call fills the 1600-byte buffer with the server's table. It is only called
        // after HighscoreTaskFcn has reported 1.
        NativeCalls.HighscoreTaskResultFcn(ref compact);
        CompactToScore_sub(compact, 0);
    }

    //***********************
    //** SEND CURRENT SCORE*
    //***********************

    static void CurrentScoreToCompact()
    {
        byte[] compact = new byte[16];
        int index = 0;
        uint n, in0, in1, in2, in3;
        uint cC, cL, cR, cRank;

        n = (uint)GameController.Heros_Score;
        compact[index++] = (byte)(n & 255);
        n >>= 8;
        compact[index++] = (byte)(n & 255);
        n >>= 8;
        compact[index++] = (byte)(n & 255);
        n >>= 8;
        compact[index++] = (byte)(n & 255);

        // Unlike ScoreToCompact, these fields are not masked before packing, so they must already
        // fit their bit widths.
        cC = GameController.DataHighscore[NameScript.HeroMadeThisPosition].Country;
        cL = (uint)jleveltolinear(GameController.DataHighscore[NameScript.HeroMadeThisPosition].Level);
        cR = GameController.DataHighscore[NameScript.HeroMadeThisPosition].EvolutionRobot;
        cRank = GameController.DataHighscore[NameScript.HeroMadeThisPosition].Ranking;
        n = cRank | (cR << 5) | (cL << 8) | (cC << 14);
        compact[index++] = (byte)(n & 255);
        n >>= 8;
        compact[index++] = (byte)(n & 255);
        n >>= 8;
        compact[index++] = (byte)(n & 255);
        n >>= 8;
        compact[index++] = (byte)(n & 255);

        for (int j = 0; j < 6; j++)
        {
            byte c = GameController.DataHighscore[NameScript.HeroMadeThisPosition].Name[j];
            if (c == 32)
            {
                c = (byte)'_';
            }
            compact[index++] = c;
        }
        compact[index++] = (byte)'_';
        compact[index++] = 0;

        NativeCalls.SetNetworkParamFcn(compact);
    }

    /// <summary>
    /// Reads the insert reply. The first 4 bytes are a little-endian position, followed by a full
    /// 1600-byte table. A position of 1000 means no insertion: it returns false and leaves the
    /// table alone. Otherwise it records the 0-based position in NameScript, sets HeroMadeScore
    /// again, and replaces the table from offset 4.
    /// </summary>
    static bool GetInsertScoreResult()
    {
        byte[] compact = new byte[1604];
        int index = 0;

        NativeCalls.HighscoreTaskResultFcn(ref compact);
        uint in0 = compact[index++];
        uint in1 = compact[index++];
        uint in2 = compact[index++];
        uint in3 = compact[index++];
        uint n = (in3 << 24) | (in2 << 16) | (in1 << 8) | in0;
        if (n == 1000)
        {
            return false;
        }

        NameScript.HeroMadeScore = true;
        // This is a 0-based index. update_net adds 1 before showing it as a rank.
        NameScript.HeroMadeThisPosition = (int)n;
        CompactToScore_sub(compact, 4);
        return true;
    }

    // ***************
    // *** INIT BOOT *
    // ***************

    public static void init_boot_net()
    {
        PauseScript.BackHasBeenPressed = false;
        GameController.InitPhaseGameDone = true;
        TheBootScreen = true;

        if (GameController.DataOption.SkipSplashScreen == true)
        {
            if (GameController.DataOption.LocalPlay == true)
            {
                SkipMe = true;
            }
            else
            {
                SkipMe = false;
                init_sub_net();
                NetPhase = 1;
                NetSubPhase = 0;
                NetChoice = 0;
                NetRebond = true;
            }
        }
        else
        {
            SkipMe = false;
            init_sub_net();
            NetPhase = 0;
            NetSubPhase = 0;
            NetChoice = 0;
            NetRebond = true;
        }
    }

    // ***************
    // *** INIT NET *
    // ***************

    public static void init_net_net()
    {
        PauseScript.BackHasBeenPressed = false;
        GameController.InitPhaseGameDone = true;

        SkipMe = true;
        TheBootScreen = false;

        if (GameController.DataOption.LocalPlay == true)
        {
            return;
        }

        if ((GameController.DataOption.LocalPlay == false) && (WeHaveSynced == true))
        {
            return;
        }

        SkipMe = false;
        init_sub_net();
        NetPhase = 1;
        NetSubPhase = 0;
        NetChoice = 0;
        NetRebond = true;
    }

    // ***************
    // **INIT SCORE **
    // ***************

    public static void init_score_net()
    {
        PauseScript.BackHasBeenPressed = false;
        GameController.InitPhaseGameDone = true;

        SkipMe = true;
        TheBootScreen = false;

        if (GameController.DataOption.LocalPlay == true)
        {
            return;
        }

        if (NameScript.HeroMadeScore == false)
        {
            return;
        }

        SkipMe = false;
        init_sub_net();
        NetPhase = 3;
        NetSubPhase = 0;
        NetChoice = 0;
        NetRebond = true;
        NameScript.HeroMadeScore = false;
    }

    //********************
    //** MANAGE BUTTON 2 *
    //********************

    public static bool ManageButton(SpriteRenderer S, int layer, int spr, float tf)
    {
        bool r = false;

        // The lerp target is 1.1 rather than 1 so the alpha actually reaches the clamp to 1 below
        // instead of only approaching it.
        ButtonAlpha = Mathf.Lerp(ButtonAlpha, 1.1f, tf * 2.0f);
        // Triangle wave over 64 frames, giving a brightness factor from 0.5 to about 0.98. For
        // example, counter 40 gives 63 - 40 = 23, then 23 / 32 = 0.72, and 0.5 + 0.36 = 0.86.
        float sub = (float)(GameController.VblCounter_Display & 63);
        if (sub > 31)
        {
            sub = 63 - sub;

        }
        sub /= 32.0f;
        sub = 0.5f + 0.5f * sub;

        if (ButtonAlpha >= 1)
        {
            ButtonAlpha = 1;
        }

        if (ButtonAlpha >= 0.5f)
        {
            if (ButtonRebond == true)
            {
                if (TheJoyScript.TouchZone(ButtonX - 48, ButtonY - 48, 96, 96) == false)
                {
                    ButtonRebond = false;
                }
            }
            else
            {
                if (TheJoyScript.TouchZone(ButtonX - 48, ButtonY - 48, 96, 96) == true)
                {
                    r = true;
                }
            }
        }
        S.SetRenderingParametersIndex(layer);
        S.Insert2DSprite(new Vector3(ButtonX, ButtonY, 1.0f), new Color(1, 1, 1, ButtonAlpha * sub), spr);

        return r;
    }

    //***************
    //** MANAGE BOX *
    //***************

    static bool drawCHOICE(float x, float y, int spr, int v, float tx, float ty)
    {
        Vector3[] vertices = new Vector3[4];
        Color[] colors = new Color[4];
        bool t;
        float a, f;

        if (v == NetChoice)
        {
            a = 1.0f;

            // Pulse over 32 frames: 0..15 rises, and 16..31 maps to 15..0, then everything is
            // divided by 15. For example, counter 20 gives 31 - 20 = 11, which becomes 0.73.
            f = (float)(GameController.VblCounter_Display & 31);
            if (f > 15)
            {
                f = 31 - f;

            }
            if (f > 15)
            {
                f = 15;
            }
            f /= 15.0f;

            // Left half: alpha is 0 on the outer edge (x - tx) and f at the centre.
            vertices[2].x = x - tx;
            vertices[2].y = y - ty;
            vertices[2].z = 0.0f;
            vertices[3].x = x;
            vertices[3].y = y - ty;
            vertices[3].z = 0.0f;
            vertices[0].x = x - tx;
            vertices[0].y = y + ty;
            vertices[0].z = 0.0f;
            vertices[1].x = x;
            vertices[1].y = y + ty;
            vertices[1].z = 0.0f;

            colors[2].r = 1.0f;
            colors[2].g = 0.0f;
            colors[2].b = 0.0f;
            colors[2].a = 0.0f;
            colors[3] = colors[2];
            colors[0] = colors[2];
            colors[1] = colors[2];
            colors[3].a = f;
            colors[1].a = f;

            Sprite.SetRenderingParametersIndex(5);
            Sprite.Insert2DBox(vertices, colors);

            // Right half, mirrored: alpha is f at the centre and 0 at x + tx. Together the two
            // halves make a glow that is brightest in the middle.
            vertices[2].x = x;
            vertices[2].y = y - ty;
            vertices[2].z = 0.0f;
            vertices[3].x = x + tx;
            vertices[3].y = y - ty;
            vertices[3].z = 0.0f;
            vertices[0].x = x;
            vertices[0].y = y + ty;
            vertices[0].z = 0.0f;
            vertices[1].x = x + tx;
            vertices[1].y = y + ty;
            vertices[1].z = 0.0f;

            colors[2].r = 1.0f;
            colors[2].g = 0.0f;
            colors[2].b = 0.0f;
            colors[2].a = f;
            colors[3] = colors[2];
            colors[0] = colors[2];
            colors[1] = colors[2];
            colors[3].a = 0.0f;
            colors[1].a = 0.0f;
            Sprite.Insert2DBox(vertices, colors);
        }
        else
        {
            a = 0.5f;
        }
        Sprite.SetRenderingParametersIndex(3);
        Sprite.Insert2DSprite(new Vector3(x, y, 0.0f), new Color(a, a, a, 1.0f), spr);

        // The touch zone is reported whether or not this choice is selected. ManageNetChoice
        // decides what a touch means.
        t = TheJoyScript.TouchZone((int)(x - tx), (int)(y - ty), (int)(tx * 2), (int)(ty * 2));

        return t;
    }

    //********************
    //** DRAW NEW SCORE ***
    //********************

    static void DrawScore(Vector3 pos, int score, Color col, SpriteRenderer sprite)
    {
        int[] N = new int[8];
        int p = 10000000;
        int S = score;
        ushort nb = 0;
        Vector3 v = new Vector3(1.0f, 1.0f, 1.0f);
        float ty;

        if (S > 99999999)
        {
            S = 99999999;
        }

        nb = GameController.conv_number(ref N, 0, S, p, false);
        // If conv_number returns no digits, a single 0 is drawn.
        if (nb == 0)
        {
            N[nb++] = 0;
        }

        // Centring: with 5 digits the width is 190, so drawing starts 95 to the left of pos.x.
        ty = 38 * nb;
        pos.x -= (ty * 0.5f);
        sprite.SetRenderingParametersIndex(0);
        for (int u = 0; u < nb; u++)
        {
            sprite.Insert2DSprite(pos, col, N[u] + 13);
            pos.x += 38;
        }
    }

    /// <summary>
    /// Draws v with up to 5 digits and leading zeros dropped, using sprite index basespr + digit,
    /// on whatever layer Sprite currently has set. justification 0 centres on pos, 1 right-aligns,
    /// and any other value left-aligns. Example: 42 with font 32 and justification 0 gives two
    /// sprites, starting 32 left of pos.x.
    /// </summary>
    static void draw_number(Vector3 pos, int v, Color col, int basespr, float size_font, short justification)
    {
        int[] aspr = new int[5];
        int j = 0;
        int d = 10000;
        int sp;

        for (int i = 0; i < 5; i++)
        {
            sp = v / d;
            // j > 0 keeps inner zeros once the first non-zero digit has been seen. For example,
            // 105 gives 1, 0, 5.
            if ((sp > 0) || (j > 0))
            {
                aspr[j++] = sp + basespr;
            }
            v -= sp * d;
            d /= 10;
        }
        // v of 0 would produce no digits, so one 0 sprite is forced.
        if (j == 0)
        {
            aspr[j++] = 0 + basespr;
        }

        if (justification == 0)
        {
            pos.x -= j * size_font * 0.5f;
        }
        if (justification == 1)
        {
            pos.x -= j * size_font;
        }

        for (int i = 0; i < j; i++)
        {

            Sprite.Insert2DSprite(pos, col, aspr[i]);
            pos.x += size_font;
        }
    }

    /// <summary>
    /// Runs a two-option prompt with touch and pad input and returns true when the current
    /// NetChoice is confirmed. Touching the selected box confirms it. Touching the other box only
    /// moves the selection. Joy bit 4 selects choice 0, bit 8 selects choice 1, and bit 16
    /// confirms. Callers read NetChoice afterwards.
    /// </summary>
    static bool ManageNetChoice(int spr1, int spr2, uint Joy)
    {
        bool finish = false;
        bool t;
        int section = 0;

        t = drawCHOICE(340.0f, 600.0f, spr1, 0, 128.0f, 32.0f);
        // NetRebond is set on any accepted touch, so within one frame only the first box touched
        // is acted on, and a finger has to lift before the next touch counts.
        if ((t == true) && (NetRebond == false))
        {
            NetRebond = true;
            if (NetChoice == 0)
            {
                section = 1;
                finish = true;
            }
            else if (NetChoice != 0)
            {
                section = 2;
                NetChoice = 0;
            }
        }

        t = drawCHOICE(940.0f, 600.0f, spr2, 1, 128.0f, 32.0f);
        if ((t == true) && (NetRebond == false))
        {
            NetRebond = true;
            if (NetChoice == 1)
            {
                section = 1;
                finish = true;
            }
            else if (NetChoice != 1)
            {
                section = 2;
                NetChoice = 1;
            }
        }

        if ((Joy & 4) != 0)
        {
            // Pad bits are added to JoyRebond as they are handled, so a held direction or confirm
            // does not repeat.
            GameController.JoyRebond |= 4;
            if (NetChoice != 0)
            {
                section = 2;
                NetChoice = 0;
            }
        }

        if ((Joy & 8) != 0)
        {
            GameController.JoyRebond |= 8;
            if (NetChoice != 1)
            {
                section = 2;
                NetChoice = 1;
            }
        }

        if ((Joy & 16) != 0)
        {
            section = 1;
            GameController.JoyRebond |= 16;
            finish = true;
        }

        // Section picks the sound: 1 plays the confirm sound, 2 plays the button sound for a
        // selection change, and 0 plays nothing.
        switch (section)
        {
            case 0: break;
            case 1: GameController.PlayExtra2D(0, GameController.GCO.SOUND_get_bonus2, 0.5f, 1.0f); break;
            case 2: GameController.PlayExtra2D(0, GameController.GCO.SOUND_button, 0.5f, 1.0f); break;
        }

        return finish;
    }

    // *********************
    // * UPDATE NET NET *
    // *********************

    public static void update_net()
    {
        float TimeMod = GameController.DeltaTimeFloat;
        uint Joy = GameController.runjoy();
        int internalresult;

        // Used when an init entry point decided the screen is not needed: it leaves right away
        // without touching the scene objects, which were never created.
        if (SkipMe)
        {
            GameController.WantExit = true;
            GameController.SpeedFade = 1.0f;
            return;
        }

        SkySphere.transform.RotateAround(Vector3.up, 0.02f * TimeMod);
        // The offset is applied before it is advanced, so the material shows the previous frame's
        // value.
        SkySphere.renderer.material.SetTextureOffset("_BlendTex", SkySphereUV);
        SkySphereUV.x -= (TimeMod * 0.003f);
        // Wraps the scroll back into (-1, 0] so the offset does not grow without bound. For
        // example, -1.002 becomes -0.002.
        while (SkySphereUV.x <= -1.0f)
        {
            SkySphereUV.x += 1.0f;
        }

        Head.transform.RotateAround(Vector3.up, TimeMod * SpeedAntenna);
        gouraud_bar(-10.0f, -10.0f, 1280.0f + 20.0f, 90, 1.0f, 0.0f);
        gouraud_bar(-10.0f, 720.0f, 1280.0f + 20.0f, 90.0f, 0.0f, 1.0f);

        Sprite.SetRenderingParametersIndex(3);
        Sprite.Insert2DSprite(new Vector3(640, 70, 1), 161);

        if (NetRebond == true)
        {
            if (TheJoyScript.TouchZone(0, 0, 1280, 800) == false)
            {
                NetRebond = false;
            }
        }

        switch (NetPhase)
        {
            case 0:
                Sprite.Insert2DSprite(new Vector3(640, 300, 1), 176 + AJ);

                if (ManageNetChoice(162 + AJ, 163 + AJ, Joy) == true)
                {
                    // The choice was confirmed, so both touch and pad are marked as held to stop
                    // the same press acting on the next phase.
                    NetRebond = true;
                    GameController.JoyRebond = 0xFFFFFFFF;
                    // Choice 1 stores local play and leaves. Choice 0 stores online play and
                    // starts the sync.
                    if (NetChoice == 1)
                    {
                        GameController.DataOption.LocalPlay = true;
                        OptionScript.save_operator_options();
                        GameController.WantExit = true;
                        GameController.SpeedFade = 1.0f;
                        NetPhase = 255;
                    }
                    else
                    {
                        GameController.DataOption.LocalPlay = false;
                        OptionScript.save_operator_options();
                        NetPhase = 1;
                        NetSubPhase = 0;
                    }
                }

                break;

            case 1: // CHECK NET GAME
                if ((GameController.VblCounter_Display & 63) < 32)
                {
                    Sprite.Insert2DSprite(new Vector3(640, 300, 1), 166 + AJ);
                }

                switch (NetSubPhase)
                {
                    // Subphase 0 runs for one frame. It selects native task 0 and passes the local
                    // table as its parameter, then subphase 1 polls it.
                    case 0:
                        NetCpt = 0;
                        NetSubPhase = 1; // ALLER CHERCHER LES DONNES SUR INTERNET HIGHSCORE
                        NativeCalls.SetNetworkTaskFcn(0);
                        ScoreToCompact();
                        break;

                    case 1:
                        SpeedAntenna = Mathf.Lerp(SpeedAntenna, 2.0f, TimeMod);
                        // Poll result: -1 means failure and goes to the retry prompt, and 1 means
                        // the reply is ready. Any other value keeps waiting with the antenna
                        // speeding up.
                        internalresult = NativeCalls.HighscoreTaskFcn(0);
                        NetCpt += TimeMod;
                        if ((internalresult == -1) || (internalresult == 1))
                        {
                            if (internalresult == -1)
                            {
                                SpeedAntenna = 0.1f;
                                NetPhase = 2;
                                NetSubPhase = 0;
                                NetRebond = true;
                                GameController.JoyRebond = 0xFFFFFFFF;
                                NetChoice = 0;
                            }
                            else
                            {
                                SpeedAntenna = 0.1f;
                                // On success the server table replaces the local one through
                                // CompactToScore, and WeHaveSynced stops init_net_net from syncing
                                // again.
                                WeHaveSynced = true;
                                GameController.DataOption.LocalPlay = false;
                                CompactToScore();
                                GameController.WantExit = true;
                                GameController.SpeedFade = 1.0f;
                                NetPhase = 255;
                            }
                        }

                        break;
                }
                break;

            case 2: // ALLOW USER TO RETRY IN CASE THERE IS A CONNEXION PROBLEM
                Sprite.Insert2DSprite(new Vector3(640, 300, 1), 167 + AJ);

                if (ManageNetChoice(168 + AJ, 169 + AJ, Joy) == true)
                {
                    NetRebond = true;
                    GameController.JoyRebond = 0xFFFFFFFF;
                    if (NetChoice == 1)
                    {
                        // Giving up only forces local play when not on the boot screen. From boot,
                        // the saved online setting is kept.
                        if (TheBootScreen == false)
                        {
                            GameController.DataOption.LocalPlay = true;
                            OptionScript.save_operator_options();
                        }
                        GameController.WantExit = true;
                        GameController.SpeedFade = 1.0f;
                        NetPhase = 255;
                    }
                    else
                    {
                        // Retry restarts the sync from subphase 0, which sends the table again.
                        NetPhase = 1;
                        NetSubPhase = 0;
                    }
                }

                break;

            //**** MANAGE INSERT SCORE

            case 3:
                DrawScore(new Vector3(640.0f, 400, 1), GameController.Heros_Score, new Color(1, 1, 1, 1), SpriteUI);

                Sprite.SetRenderingParametersIndex(3);

                // Subphases 0 and 1 blink the waiting message. Subphase 2 shows the rank in green
                // lower on screen, and subphase 3 shows the not-ranked message.
                if (NetSubPhase <= 1)
                {
                    if ((GameController.VblCounter_Display & 63) < 32)
                    {
                        Sprite.Insert2DSprite(new Vector3(640, 300, 1), 171 + AJ);
                    }
                }

                if ((NetSubPhase > 0) && (NetSubPhase < 3))
                {
                    Color col;
                    float asv;

                    if (NetSubPhase == 1)
                    {
                        col = new Color(1, 1, 1, 1);
                        asv = 500;
                    }
                    else
                    {
                        col = new Color(0.5f, 1, 0.5f, 1);
                        asv = 550;
                    }
                    if (NetSubPhase == 2)
                    {
                        Sprite.Insert2DSprite(new Vector3(640, 500, 1), 173 + AJ);
                    }
                    draw_number(new Vector3(640, asv, 1), PlayerPosition, col, 40, 32.0f, 0);
                }
                else if (NetSubPhase == 3)
                {
                    Sprite.Insert2DSprite(new Vector3(640, 500, 1), 172 + AJ);
                }

                switch (NetSubPhase)
                {
                    // Subphase 0 selects native task 1 with the player's single packed entry as
                    // its parameter.
                    case 0:
                        NetCpt = 0;
                        PlayerPosition = 100;
                        NetSubPhase++; // ALLER CHERCHER LES DONNES SUR INTERNET HIGHSCORE
                        NativeCalls.SetNetworkTaskFcn(1);
                        CurrentScoreToCompact();
                        break;

                    case 1:
                        SpeedAntenna = Mathf.Lerp(SpeedAntenna, 2.0f, TimeMod);
                        NetCpt += TimeMod;
                        // While waiting, a random rank from 1 to 99 is shown, changing every 4
                        // frames.
                        if ((GameController.VblCounter_Display & 3) == 0)
                        {
                            PlayerPosition = UnityEngine.Random.Range(1, 100);
                        }
                        internalresult = NativeCalls.HighscoreTaskFcn(0);
                        if ((internalresult == -1) || (internalresult == 1))
                        {
                            if (internalresult == 1)
                            {
                                SpeedAntenna = 0.1f;
                                // GetInsertScoreResult returns false when the server reports
                                // position 1000, meaning the score was not placed. That leads to
                                // subphase 3. A placement leads to subphase 2 with the real
                                // 1-based rank.
                                if (GetInsertScoreResult() == true)
                                {
                                    PlayerPosition = 1 + NameScript.HeroMadeThisPosition;
                                    NetCpt = 0;
                                    NetSubPhase = 2;
                                }
                                else
                                {
                                    NetCpt = 0;
                                    NetSubPhase = 3;
                                }
                            }
                            else
                            {
                                SpeedAntenna = 0.1f;
                                NetPhase = 4;
                                NetSubPhase = 0;
                                NetRebond = true;
                                GameController.JoyRebond = 0xFFFFFFFF;
                                NetChoice = 0;
                            }
                        }
                        break;

                    case 2:
                        NetCpt += TimeMod;
                        // The result stays on screen until NetCpt passes 4, counted in
                        // DeltaTimeFloat units, and then the screen exits.
                        if (NetCpt > 4)
                        {
                            GameController.WantExit = true;
                            GameController.SpeedFade = 1.0f;
                            NetPhase = 255;
                        }

                        break;

                    case 3:
                        NetCpt += TimeMod;
                        if (NetCpt > 4)
                        {
                            GameController.WantExit = true;
                            GameController.SpeedFade = 1.0f;
                            NetPhase = 255;
                        }

                        break;
                }

                break;

            // Retry prompt for a failed submission. Giving up exits without changing LocalPlay.
            // Retrying restarts phase 3 at subphase 0, which packs and sends the score again.
            case 4: // ALLOW USER TO RETRY IN CASE THERE IS A CONNEXION PROBLEM
                Sprite.Insert2DSprite(new Vector3(640, 300, 1), 167 + AJ);

                if (ManageNetChoice(168 + AJ, 169 + AJ, Joy) == true)
                {
                    NetRebond = true;
                    GameController.JoyRebond = 0xFFFFFFFF;
                    if (NetChoice == 1)
                    {
                        GameController.WantExit = true;
                        GameController.SpeedFade = 1.0f;
                        NetPhase = 255;
                    }
                    else
                    {
                        NetPhase = 3;
                        NetSubPhase = 0;
                    }
                }

                break;

            case 255:
                break;
        }
    }

    //*****************
    //**/ FREE BOOT **
    //*****************

    public static void free_net()
    {
        PauseScript.BackHasBeenPressed = false;
        GooglePlayDownloader.StopListening();
        GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;

        if (SkipMe == true)
        {
            GameController.FreeAsync = Resources.UnloadUnusedAssets();
            return;
        }

        GameObject.Destroy(SkySphere);
        SkySphere = null;

        GameController.StopMusicNow();

        GameObject.Destroy(Sprite);
        Sprite = null;

        GameObject.Destroy(Antenna);
        Antenna = null;
        // Head belongs to Antenna, so it is destroyed with it and only the reference needs
        // clearing.
        Head = null;

        SpriteUI = null;
        // The -1 call removes the overlay that init_sub_net installed with 1000. SpriteUI was
        // cleared just before, since it pointed to that overlay.
        GameController.GCO.PreInstallSpriteOverlay(-1);

        GameController.MainLight.light.color = CopyLightColor;
        GameController.MainLight.light.transform.rotation = CopyLightDir;
        GameController.MainLight.light.intensity = CopyLightIntensity;

        RenderSettings.ambientLight = GameController.OriginalAmbient;
        RenderSettings.fog = false;
        RenderSettings.fogColor = GameController.OriginalFog;

        tex4 = null;
        tex3 = null;
        tex2 = null;
        tex1 = null;
        tex0 = null;

        GameController.StopAllSFX();

        // Unloading is asynchronous. The operation is stored in GameController.FreeAsync.
        GameController.FreeAsync = Resources.UnloadUnusedAssets();
    }

}
