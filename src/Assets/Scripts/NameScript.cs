using System;
using UnityEngine;

public static class NameScript
{
    private static UnityEngine.GameObject SkySphere;	//The Static SkySphere objects
    private static UnityEngine.Vector2 SkySphereUV;		//Nice variable for the Sky Sphere UV management
    private static UnityEngine.Color SkySphereAjoutColor;	//Tint color applied to the sky sphere.
    private static UnityEngine.Color SkyColor;		//The color of the sky sphere (star level)
    private static UnityEngine.Color SkyColorDest;	//The destination color for the color of the sky sphere (star level)
    private static UnityEngine.GameObject TheWheel;	//The wheel holding the letters and numbers.
    private static float CopySpeed;	//Used to make a copy of the Time Speed constant
    private static bool Rebond;		//Settings of all the flags for a correct joypad behavior in the menu
    private static int ButtonX;		//Manage position of the Default Ranking Button on the main menu screen.
    private static int ButtonY;		//Manage position of the Default Ranking Button on the main menu screen.
    private static float ButtonAlpha;		//Manage alpha color of the Default Ranking Button on the main menu screen.
    private static bool ButtonEnable;		//Manage autorization to display the Default Ranking Button on the main menu screen.
    private static bool ButtonRebond;		//Manage the rebond movement of the Default Ranking Button on the main menu screen.

    static SpriteRenderer Sprite = null;
    static SpriteRenderer SpriteUI = null;

    public static bool HeroMadeScore = false;	//Is the player's score high enough for an entry on the score board.
    public static int HeroMadeThisPosition = 0; //Where in the score board the player standing with his name and score.

    /// <summary>
    /// Finds the board slot for the current score, in the local table or the online one depending
    /// on LocalPlay.
    /// </summary>
    public static void CheckHeroMadeScore()
    {
        GameController.HighScore_s[] tmp = GameController.DataHighscoreLocal;
        if (!GameController.DataOption.LocalPlay)
            tmp = GameController.DataHighscore;
        int heros_score = GameController.Heros_Score;
        HeroMadeThisPosition = -1;
        // Assumes the table is sorted from best to worst and stops at the first entry the hero's
        // score equals or beats, so a tie places the hero above the existing entry. Example:
        // scores 900, 700, 500 and a hero score of 700 give position 1.
        for (int i = 0; (i < tmp.Length) && (HeroMadeThisPosition == -1); i++)
            if (heros_score >= tmp[i].Score) HeroMadeThisPosition = i;
        // Only clears the flag; the caller sets HeroMadeScore to true beforehand (init_name does
        // so just above its call). When no entry is beaten, the position stays -1.
        if (HeroMadeThisPosition == -1) HeroMadeScore = false;
    }

    //SCENE INIT MODULE:
    //This module only runs once at the start of the scene to set it up.
    public static void init_name()
    {
        int i;
        PauseScript.BackHasBeenPressed = false;	//Used to enable the application to exit when Android back button is pressed
        GameController.InitPhaseGameDone = true;	//Used to enable the firmware to know that the pre-scene has been done.
        HeroMadeScore = true;
        HeroMadeThisPosition = 0;
        //Check if the player has done a high enough score to enter his name. If correspond, the module set the maximum score to the board to this value.
        CheckHeroMadeScore();
        // Without a qualifying score nothing below is created. update_name then requests exit on
        // its first call, and free_name skips the matching teardown.
        if (!HeroMadeScore) return;

        //Start of object instantiation
        GameController.VblCounter_Display = 0;	//Very important to reset the counter for when we are going to dump all racers
        GameController.VblCounterFloat = (float)(GameController.VblCounter_Display);
        GameController.SpeedFade = (-0.8f);	//Set position of the menu objects for intro animation
        //Save the scene's pre-lighting settings for setting back later
        preSceneLightColor = GameController.MainLight.light.color;
        preSceneLightRotatation = GameController.MainLight.transform.rotation;
        GameController.MainLight.light.color = Color.white;
        GameController.MainLight.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 70.0f, 0.0f));
        MaterialManager.ResetMaterialManager();
        GameController.TheCamera.transform.position = Vector3.zero;
        GameController.TheCamera.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;
        GameController.MainLight.light.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);	//Set the light for a white night (not too bright)
        float DistanceFar = 40.0f;
        float DistanceWheel = 16.5f;

        //Setup the sky sphere
        NameScript.SkySphere = (GameObject)UnityEngine.Object.Instantiate(GameController.GCO.SkySphereLevel0Prefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
        // The starting offset comes from the prefab, so the scroll in update_name continues from
        // it.
        NameScript.SkySphereUV = NameScript.SkySphere.renderer.material.GetTextureOffset("_BlendTex");

        //Load the actual 3D wheel object
        NameScript.TheWheel = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Font3DPrefab"), new Vector3(0.0f, 0.0f, (DistanceFar * 2.0f) + DistanceWheel), Quaternion.identity);

        //ALPHA WHEEL CHARACTER
        NameScript.fontGameObjects = new GameObject[39];
        // The array size 39 must equal the number of FontWheelLetters members. Each child is
        // stored at its enum index, and the wheel angles below are computed from the array length.
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontA)] = GameController.GetChild(NameScript.TheWheel, "FontA");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontB)] = GameController.GetChild(NameScript.TheWheel, "FontB");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontC)] = GameController.GetChild(NameScript.TheWheel, "FontC");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontD)] = GameController.GetChild(NameScript.TheWheel, "FontD");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontE)] = GameController.GetChild(NameScript.TheWheel, "FontE");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontF)] = GameController.GetChild(NameScript.TheWheel, "FontF");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontG)] = GameController.GetChild(NameScript.TheWheel, "FontG");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontH)] = GameController.GetChild(NameScript.TheWheel, "FontH");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontI)] = GameController.GetChild(NameScript.TheWheel, "FontI");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontJ)] = GameController.GetChild(NameScript.TheWheel, "FontJ");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontK)] = GameController.GetChild(NameScript.TheWheel, "FontK");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontL)] = GameController.GetChild(NameScript.TheWheel, "FontL");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontM)] = GameController.GetChild(NameScript.TheWheel, "FontM");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontN)] = GameController.GetChild(NameScript.TheWheel, "FontN");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontO)] = GameController.GetChild(NameScript.TheWheel, "FontO");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontP)] = GameController.GetChild(NameScript.TheWheel, "FontP");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontQ)] = GameController.GetChild(NameScript.TheWheel, "FontQ");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontR)] = GameController.GetChild(NameScript.TheWheel, "FontR");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontS)] = GameController.GetChild(NameScript.TheWheel, "FontS");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontT)] = GameController.GetChild(NameScript.TheWheel, "FontT");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontU)] = GameController.GetChild(NameScript.TheWheel, "FontU");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontV)] = GameController.GetChild(NameScript.TheWheel, "FontV");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontW)] = GameController.GetChild(NameScript.TheWheel, "FontW");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontX)] = GameController.GetChild(NameScript.TheWheel, "FontX");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontY)] = GameController.GetChild(NameScript.TheWheel, "FontY");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontZ)] = GameController.GetChild(NameScript.TheWheel, "FontZ");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.Font0)] = GameController.GetChild(NameScript.TheWheel, "Font0");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.Font1)] = GameController.GetChild(NameScript.TheWheel, "Font1");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.Font2)] = GameController.GetChild(NameScript.TheWheel, "Font2");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.Font3)] = GameController.GetChild(NameScript.TheWheel, "Font3");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.Font4)] = GameController.GetChild(NameScript.TheWheel, "Font4");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.Font5)] = GameController.GetChild(NameScript.TheWheel, "Font5");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.Font6)] = GameController.GetChild(NameScript.TheWheel, "Font6");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.Font7)] = GameController.GetChild(NameScript.TheWheel, "Font7");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.Font8)] = GameController.GetChild(NameScript.TheWheel, "Font8");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.Font9)] = GameController.GetChild(NameScript.TheWheel, "Font9");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.SPC)] = GameController.GetChild(NameScript.TheWheel, "SPC");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.DEL)] = GameController.GetChild(NameScript.TheWheel, "DEL");
        NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.END)] = GameController.GetChild(NameScript.TheWheel, "END");

        // Six name slots. Each starts as a clone of the FontI mesh squashed to 5 × 0.1, so it
        // shows as a flat bar placeholder, at x = -20, -12, -4, 4, 12, 20. DeleteLetterFromStream
        // and AddLetterToStream rebuild slots with the same -20 + 8 × index formula, so any change
        // in spacing must be made in all three places.
        NameScript.endedLettersGameObjects = new GameObject[6];
        NameScript.endedLettersMeshRenders = new MeshRenderer[6];
        NameScript.endedLetters = new byte[6];
        float index = (-(20.0f));
        float factor = 8.0f;
        for (i = 0; i < 6; i++)
        {
            NameScript.endedLettersGameObjects[i] = (GameObject)GameObject.Instantiate(NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.FontI)]);
            NameScript.endedLettersMeshRenders[i] = (MeshRenderer)NameScript.endedLettersGameObjects[i].GetComponent(typeof(MeshRenderer));
            NameScript.endedLettersMeshRenders[i].material.color = Color.black;
            NameScript.endedLettersGameObjects[i].transform.localScale = new Vector3(5.0f, 0.1f, 1.0f);
            NameScript.endedLettersGameObjects[i].transform.position = new Vector3((float)index, 4.5f, 50.0f);
            NameScript.endedLettersGameObjects[i].transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            NameScript.endedLetters[i] = (byte)(' ');
            index += factor;
        }
        // The cursor slot fades between white and black. A value of 0 with a negative increment is
        // clamped on the next frame and flips, so the fade starts from white and heads towards
        // black.
        NameScript.currentEndedLetterColor = Color.white;
        NameScript.currentEndedLetterFadeToColor = Color.black;
        NameScript.currentEndedLetterColorFadeValue = 0.0f;
        NameScript.currentEndedLetterColorFadeIncrement = (-(1.0f));

        topCharactersRotationValue = 0.0f;
        topCharactersRotationIncrement = 0.0f;

        currentLetter = NameScript.FontWheelLetters.FontA;

        float rotStart = (((Mathf.PI * 2.0f) / ((float)(NameScript.fontGameObjects.Length))) * ((float)((int)(NameScript.FontWheelLetters.FontA)))) - (Mathf.PI / 2.0f);
        float angStart = 0.0f;
        float rotSpacing = (Mathf.PI * 2.0f) / ((float)(NameScript.fontGameObjects.Length));
        float angSpacing = 360.0f / ((float)(NameScript.fontGameObjects.Length));
        float outX = 0.0f;
        float outZ = 0.0f;
        float res = (float)(NameScript.fontGameObjects.Length);
        Vector3 dif = new Vector3(0.0f, 0.0f, 0.0f);
        Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
        // Places the 39 characters evenly on a circle of radius 40: slot i sits at i × 360/39 − 90
        // degrees, about 9.23° apart. The point (40, 0, 0) is rotated around Z and its y is then
        // used as the local z, which lays the circle flat in the XZ plane at height -5.
        for (i = 0; i < NameScript.fontGameObjects.Length; i++)
        {
            rotStart = (((Mathf.PI * 2.0f) / res) * ((float)(i))) - (Mathf.PI / 2.0f);
            angStart = ((360.0f / res) * ((float)(i))) - 90.0f;
            dif.z = angStart;
            Quaternion rotREd = Quaternion.Euler(dif);
            pos.x = DistanceFar;
            pos.y = (float)(0.0f);
            pos.z = (float)(0.0f);
            pos = rotREd * pos;
            outX = pos.x;
            outZ = pos.y;
            MeshRenderer tempMesh = (MeshRenderer)NameScript.fontGameObjects[i].GetComponent(typeof(MeshRenderer));
            // Every character gets the default blue. DEL and END are recoloured after this loop,
            // so those overrides must stay below it.
            tempMesh.material.color = new Color(0.0f, 0.0f, 0.6f, 1.0f);
            NameScript.fontGameObjects[i].transform.localPosition = new Vector3(outX, -5.0f, outZ);
            // Reads the world position just set through localPosition, so each character faces
            // outward from the wheel centre.
            NameScript.fontGameObjects[i].transform.localRotation = Quaternion.LookRotation(NameScript.fontGameObjects[i].transform.position - NameScript.TheWheel.transform.position);
        }

        //DELETE CHARACTER

        MeshRenderer tempDel = (MeshRenderer)NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.DEL)].GetComponent(typeof(MeshRenderer));
        tempDel.material.color = new Color(0.6f, 0.0f, 0.0f, 1.0f);
        MeshRenderer endDel = (MeshRenderer)NameScript.fontGameObjects[(int)(NameScript.FontWheelLetters.END)].GetComponent(typeof(MeshRenderer));
        endDel.material.color = new Color(0.0f, 0.6f, 0.0f, 1.0f);

        // The wheel is first turned to FontU's angle (20 × 360/39 ≈ 184.6°) while the selection is
        // set to FontA at 0°. The per-frame Lerp in update_name then spins the wheel about half a
        // turn into place as an intro.
        currentLetter = NameScript.FontWheelLetters.FontU;
        float firstCharacterAngle = NameScript.getAngleForCurrentLetter();
        // Must run after the colours above are assigned. SetCurrentFontLetter captures the
        // character's current material colour as the one to restore when the selection moves away.
        NameScript.SetCurrentFontLetter(NameScript.FontWheelLetters.FontA);

        NameScript.workEulerAngle.x = 0.0f;
        NameScript.workEulerAngle.y = firstCharacterAngle;
        NameScript.workEulerAngle.z = 0.0f;
        NameScript.workQuaternion = Quaternion.Euler(NameScript.workEulerAngle);
        NameScript.TheWheel.transform.rotation = NameScript.workQuaternion;

        Color GOCOL = new Color((97.0f / 255.0f), (152.0f / 255.0f), (245.0f / 255.0f), 1.0f);
        SkySphere.renderer.material.color = GOCOL;
        SkySphereAjoutColor = GOCOL;

        //Preparing SpriteRenderer for 2D drawing action
        SpriteRenderer.RenderingParameters[] l_par = new SpriteRenderer.RenderingParameters[6];

        // Queue values set the draw order between layers. Layer 5 uses 3996, the lowest, so the
        // gradient bars drawn through it are placed before the other sprite layers.
        l_par[0].blending = SpriteRenderer.Blending.Alpha;          // Ranking Bar
        l_par[0].renderQueue = 3997;
        l_par[0].autoResetList = true;

        l_par[1].blending = SpriteRenderer.Blending.Alpha;          // Level Progress
        l_par[1].renderQueue = 3998;
        l_par[1].autoResetList = true;

        l_par[2].blending = SpriteRenderer.Blending.Alpha;          // Energy Bar Progress
        l_par[2].renderQueue = 3999;
        l_par[2].autoResetList = true;

        l_par[3].blending = SpriteRenderer.Blending.Alpha;          // Black Bar (pre stat)
        l_par[3].renderQueue = 4000;
        l_par[3].autoResetList = true;

        l_par[4].blending = SpriteRenderer.Blending.NoTextureAlpha; // Light and Black Bar (stat)
        l_par[4].renderQueue = 4001;
        l_par[4].autoResetList = true;

        l_par[5].blending = SpriteRenderer.Blending.NoTextureAlpha; // Light decoration for spot light effect on sprites
        l_par[5].renderQueue = 3996;
        l_par[5].autoResetList = true;

        NameScript.Sprite = GameController.TheCamera2D.AddComponent<SpriteRenderer>();
        NameScript.Sprite.Initialize(SpriteRenderer.CameraType.CameraType2D, 256, l_par, 2);

        //Used three textures instead of one big (it's just cleaner and easier that way)
        NameScript.Sprite.AddInfo(statSpriteInfo.spriteInfo, new Texture2D[] { GameController.GCO.stattex0, GameController.GCO.stattex1, GameController.GCO.stattex2 });

        GameController.GCO.PreInstallSpriteOverlay(1000);
        NameScript.SpriteUI = GameController.SpriteOverlay;
        //End of instanciation

        NameScript.Rebond = true;	//Reset all joypad flags
        GameController.Joy = 0;
        GameController.JoyRebond = 0xFFFFFFFF;
        NameScript.ButtonEnable = false;	//Disable the default ranking sprite
        NameScript.ButtonAlpha = 0.0f;
        NameScript.ButtonRebond = true;
        // Button centre. ManageButton tests a 96 × 96 touch square around it (x 1142..1238, y
        // 662..758).
        NameScript.ButtonX = 1190;
        NameScript.ButtonY = 710;

        currentEditingIndex = 0;

        currentLetterFadeToColor = new Color(0.8f, 0.8f, 0.8f, 1.0f);

        //Reset all the joy manageent for the name editor touch screen experience
        rightPressedRepeatCount = 0;
        rightWasPressed = false;

        leftPressedRepeatCount = 0;
        leftWasPressed = false;

        confirmWasPressed = false;

        slideIndex = -1;
        midSlideAction = false;

        leftButtonSpriteAlphaValue = 0.5f;     //set the button sprites to half opaque
        leftButtonSpriteAlphaIncrement = 0.0f;
        rightButtonSpriteAlphaValue = 0.5f;
        rightButtonSpriteAlphaIncrement = 0.0f;
        confirmButtonSpriteAlphaValue = 0.5f;
        confirmButtonSpriteAlphaIncrement = 0.0f;

        leftButtonSpriteScaleValue = 1.0f;		//Ensuring that the sprites are default sized
        leftButtonSpriteScaleIncrement = 0.0f;
        rightButtonSpriteScaleValue = 1.0f;
        rightButtonSpriteScaleIncrement = 0.0f;
        confirmButtonSpriteScaleValue = 1.0f;
        confirmButtonSpriteScaleIncrement = 0.0f;

        //Play a victory music on this screen
        GameController.PlayMusic(GameController.MUSIC.MUSIC_victory, false);

        //Save the time speed constant and run this screen at normal speed
        NameScript.CopySpeed = GameController.TimeSpeed;
        // CopySpeed is restored in free_name only when HeroMadeScore is set, which is the only
        // path that reaches this save.
        float NewSpeed = 1.0f;
        Time.timeScale = NewSpeed;
        GameController.TimeSpeed = NewSpeed;
        GameController.TimeScaleHasChanged = true;

        //End of init
    }

    //Function that draw a top/bottom Gouraud Bar
    //It's used to display the horizontal progress of an event
    private static void gouraud_bar(float x, float y, float tx, float ty, float c1, float c2)
    {
        Vector3[] Points = new Vector3[4];
        Color[] Cols = new Color[4];

        Points[2].x = (float)(x);
        Points[2].y = (float)(y);
        Points[2].z = (float)(0);

        Points[3].x = (float)(x + tx);
        Points[3].y = (float)(y);
        Points[3].z = (float)(0);

        Points[0].x = (float)(x);
        Points[0].y = (float)(y + ty);
        Points[0].z = (float)(0);

        Points[1].x = (float)(x + tx);
        Points[1].y = (float)(y + ty);
        Points[1].z = (float)(0);

        Cols[2].r = 0.0f;
        Cols[2].g = 0.0f;
        Cols[2].b = 0.0f;
        Cols[2].a = c1;
        Cols[3] = Cols[2];
        Cols[0] = Cols[2];
        Cols[0].a = c2;
        Cols[1] = Cols[0];

        NameScript.Sprite.SetRenderingParametersIndex(5);       // <- 6th element of the rendering parameters (see the l_par list).
        NameScript.Sprite.Insert2DBox(Points, Cols);
    }

    /// <summary>
    /// Enum order drives three things: the wheel position (index × 360/39), the slot in
    /// fontGameObjects, and the character code in AddLetterToStream. AddLetterToStream needs
    /// FontA..FontZ at 0..25 and Font0..Font9 contiguous, so reordering or inserting members
    /// changes all three.
    /// </summary>
    public enum FontWheelLetters { FontA, FontB, FontC, FontD, FontE, FontF, FontG, FontH, FontI, FontJ, FontK, FontL, FontM, FontN, FontO, FontP, FontQ, FontR, FontS, FontT, FontU, FontV, FontW, FontX, FontY, FontZ, Font0, Font1, Font2, Font3, Font4, Font5, Font6, Font7, Font8, Font9, SPC, DEL, END };
    private static UnityEngine.GameObject[] fontGameObjects = null;
    private static byte[] endedLetters = null;
    private static NameScript.FontWheelLetters currentLetter = NameScript.FontWheelLetters.FontA;
    private static GameObject[] endedLettersGameObjects = null;
    private static MeshRenderer[] endedLettersMeshRenders = null;
    /// <summary>
    /// The completed letters swing between these two yaws. 180° is the yaw each placed letter is
    /// created with, and 170° is the other end of a 10° rock.
    /// </summary>
    private static Quaternion topCharactersMaxRotation = Quaternion.Euler(0.0f, 170.0f, 0.0f);
    private static Quaternion topCharactersMinRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);


    private static int rightPressedRepeatCount = 0;
    private static bool rightWasPressed = false;

    private static int leftPressedRepeatCount = 0;
    private static bool leftWasPressed = false;

    private static bool confirmWasPressed = false;

    private static int slideIndex = -1;
    private static float slideStartPosX = 0.0f;
    private static float slideCurrentPosX = 0.0f;
    private static bool midSlideAction = false;
    private static float slideDifference = 0.0f;
    private static float slideAngleAtStart = 0.0f;


    //Draws the default ranking button with a pulsing alpha and returns true when it is touched
    public static bool ManageButton(SpriteRenderer S, int layer, int spr, float tf)
    {
        bool ret = false;
        // Lerping toward 1.1 rather than 1.0 lets the alpha reach the 1.0 clamp below in finite
        // time instead of only approaching it.
        NameScript.ButtonAlpha = Mathf.Lerp(NameScript.ButtonAlpha, 1.1f, tf * 2.0f);
        // Pulse factor: the low 6 bits of the counter (0..63) fold into a triangle 0..31..0, which
        // is then scaled to 0.5..~0.98. Example: a counter of 16 gives 16/32 = 0.5, so 0.5 + 0.5 ×
        // 0.5 = 0.75.
        float tmp = ((GameController.VblCounter_Display & 63));
        if (tmp > (31)) tmp = ((63) - tmp);
        tmp = (tmp / (32.0f));
        tmp = (0.5f + ((1.0f - 0.5f) * tmp));
        if (ButtonAlpha >= 1.0f) ButtonAlpha = 1.0f;
        if (ButtonAlpha >= 0.5f)
        {
            // ButtonRebond requires the zone to be seen untouched once before a touch counts, so a
            // finger already resting there when the button appears cannot trigger it. Touches are
            // ignored until the alpha reaches 0.5.
            if (ButtonRebond) { if (!TheJoyScript.TouchZone(ButtonX - (48), ButtonY - (48), (48 + 48), (48 + 48))) { ButtonRebond = false; } }
            else
            {
                if (TheJoyScript.TouchZone(NameScript.ButtonX - (48), NameScript.ButtonY - (48), (48 + 48), (48 + 48))) { ret = true; }
            }
        }
        S.SetRenderingParametersIndex(layer);
        S.Insert2DSprite(new Vector3(NameScript.ButtonX, NameScript.ButtonY, 1.0f), new Color(1.0f, 1.0f, 1.0f, NameScript.ButtonAlpha * tmp), spr);
        return ret;
    }

    private static int currentEditingIndex;

    /// <summary>
    /// Reads three buttons each frame, as a touch zone or a joypad bit (4 left, 8 right, 16
    /// confirm), plus a horizontal drag strip. Left and right fire once on the first press, then on
    /// every call once held for 30 calls; confirm fires only on the press edge.
    /// </summary>
    private static void TestTouchInput(uint Joy)
    {
        // RIGHT

        // SCREEN TOUCH -------------------------
        bool rightTouched = TheJoyScript.TouchZone((int)(NameScript.rightButonSpritePosition.x + 50), (int)(NameScript.rightButonSpritePosition.y - 75), 100, 150);

        // AND CONTROLLER BUTTON
        if (rightTouched == false)
            rightTouched = ((Joy & 8) != 0) ? true : false;     // Is right-button pressed


        bool rightJustPressed = false;
        if (rightTouched)
        {
            //HOLDING BUTTON
            if (rightTouched && rightWasPressed)
            {
                rightPressedRepeatCount++;
                // Counting continues while the button is held, so from the 30th call on the step
                // repeats on every call; the repeat rate follows the frame rate, not time.
                if (rightPressedRepeatCount >= 30)
                    rightJustPressed = true;
            }
            //FIRST TOUCH
            else
            {
                rightPressedRepeatCount = 0;
                rightJustPressed = true;
            }

            rightWasPressed = rightTouched;
        }
        else
        {
            rightWasPressed = false;
            rightPressedRepeatCount = 0;
        }

        // Zone spans x 410..510 and y 600..750, to the left of the left arrow sprite at (560,
        // 675).
        bool leftTouched = TheJoyScript.TouchZone((int)(NameScript.leftButonSpritePosition.x - 150), (int)(NameScript.leftButonSpritePosition.y - 75), 100, 150);
        if (leftTouched == false)
            leftTouched = ((Joy & 4) != 0) ? true : false;

        bool leftJustPressed = false;
        if (leftTouched)
        {
            //HOLDING BUTTON
            if (leftTouched && leftWasPressed)
            {
                leftPressedRepeatCount++;
                if (leftPressedRepeatCount >= 30)
                    leftJustPressed = true;
            }
            //FIRST TOUCH
            else
            {
                leftPressedRepeatCount = 0;
                leftJustPressed = true;
            }

            leftWasPressed = leftTouched;
        }
        else
        {
            leftWasPressed = false;
            leftPressedRepeatCount = 0;
        }

        // Zone spans x 590..690 and y 600..750, around the confirm sprite at (640, 675).
        bool confirmTouched = TheJoyScript.TouchZone((int)(NameScript.confirmButonSpritePosition.x - 50), (int)(NameScript.confirmButonSpritePosition.y - 75), 100, 150);

        if (confirmTouched == false)
            confirmTouched = ((Joy & 16) != 0) ? true : false;

        bool confirmJustPressed = false;
        if (confirmTouched)
        {
            if (!confirmWasPressed)
                confirmJustPressed = true;
            confirmWasPressed = confirmTouched;
        }
        else
        {
            confirmWasPressed = false;
        }

        //SCREEN TOUCH - DRAG ACTIONS
        int slideFingerIndex = TheJoyScript.TouchZoneIndex(0, 400, 1280, 200);
        bool slidingFinger = false;
        bool fingerWasReleased = false;

        if (slideFingerIndex != -1)
        {
            if (slideIndex == -1)
            {
                slideIndex = slideFingerIndex;
                slideStartPosX = TheJoyScript.ListTouchFinger[slideIndex].x;
                slideAngleAtStart = TheWheel.transform.rotation.eulerAngles.y;
            }
            else
            {
                slidingFinger = true;
                slideCurrentPosX = TheJoyScript.ListTouchFinger[slideFingerIndex].x;
                slideDifference = slideStartPosX - slideCurrentPosX;
            }
        }
        else
        {
            // A release is reported only when a drag had started, and it then snaps the wheel to
            // the nearest character.
            if (slideIndex != -1)
                fingerWasReleased = true;
            slideIndex = -1;
        }





        //Managing left and right states presses for the touch screen input
        if (rightJustPressed)
        {
            FontWheelLetters tmp = currentLetter;

            // Stepping wraps: right from END goes to FontA, and left from FontA goes to END.
            if (currentLetter == FontWheelLetters.END)
                tmp = FontWheelLetters.FontA;
            else
                ++tmp;

            SetCurrentFontLetter(tmp);

            // A held repeat starts the sprite at full alpha and 1.25 scale, so it stays visibly
            // highlighted. A single press pulses up from 0.5 alpha and 1.0 scale.
            if (rightPressedRepeatCount < 30)
            {
                rightButtonSpriteAlphaValue = 0.5f;
                rightButtonSpriteAlphaIncrement = 2.0f;

                rightButtonSpriteScaleValue = 1.0f;		//Ensuring that the sprites are default sized
                rightButtonSpriteScaleIncrement = 2.0f;
            }
            else
            {
                rightButtonSpriteAlphaValue = 1.0f;
                rightButtonSpriteAlphaIncrement = 2.0f;

                rightButtonSpriteScaleValue = 1.25f;
                rightButtonSpriteScaleIncrement = 2.0f;
            }
        }

        if (leftJustPressed)
        {
            FontWheelLetters tmp = currentLetter;

            if ((int)currentLetter == 0)
                tmp = FontWheelLetters.END;
            else
                --tmp;

            SetCurrentFontLetter(tmp);

            if (leftPressedRepeatCount < 30)
            {
                leftButtonSpriteAlphaValue = 0.5f;
                leftButtonSpriteAlphaIncrement = 2.0f;

                leftButtonSpriteScaleValue = 1.0f;		//Ensuring that the sprites are default sized
                leftButtonSpriteScaleIncrement = 2.0f;
            }
            else
            {
                leftButtonSpriteAlphaValue = 1.0f;
                leftButtonSpriteAlphaIncrement = 2.0f;

                leftButtonSpriteScaleValue = 1.25f;
                leftButtonSpriteScaleIncrement = 2.0f;
            }
        }

        //Managing the actions of the confirmation button

        if (confirmJustPressed)
        {
            confirmButtonSpriteAlphaValue = 0.5f;
            confirmButtonSpriteAlphaIncrement = 2.0f;

            confirmButtonSpriteScaleValue = 1.0f;		//Ensuring that the sprites are default sized
            confirmButtonSpriteScaleIncrement = 2.0f;

            bool actionFail = false;

            bool endPressed = (currentLetter == FontWheelLetters.END);
            bool delPressed = (currentLetter == FontWheelLetters.DEL);

            // DEL removes a letter, END finishes, and anything else is added. AddLetterToStream
            // returns true when the sixth letter is placed, which ends the scene at once. END
            // keeps any unfilled slots as spaces.
            if (delPressed)			//DEL pressed
                DeleteLetterFromStream();
            else if (!endPressed)  //letter or number pressed
                actionFail = AddLetterToStream(currentLetter);

            if (actionFail == true || endPressed)  // finished or END pressed
                EndSceneSuccessful();
            else	//still editing, play the button sound
                GameController.PlayExtra2D(0, GameController.GCO.SOUND_button, 0.5f, 1.0f);
        }

        if (slidingFinger)
        {
            midSlideAction = true;
        }

        if (fingerWasReleased)
        {
            SetClosestCharacterToCurrentRotation();
            midSlideAction = false;
        }

    }

    /// <summary>
    /// Snaps to the character whose wheel angle is closest to the dragged angle, measuring distance
    /// around the circle. Example: 358° is 2° from FontA at 0° but about 7.2° from END at about
    /// 350.8°, so FontA is chosen.
    /// </summary>
    public static void SetClosestCharacterToCurrentRotation()
    {
        float ang = NameScript.getAngleForSlide();

        // Brings the angle into (0, 360]. An angle of exactly 360 stays as it is, and min(d, 360 −
        // d) still matches it to FontA.
        for (; ang > 360.0f; ang -= 360.0f) { }       // be sure the angle is between 0° and 360°.
        for (; ang <= 0.0f; ang += 360.0f) { }

        int foundChoice = -1;
        // 720 exceeds any possible wrap-around distance (at most 180), so the first character
        // always replaces it.
        float smallestDifference = 720.0f;
        for (int i = 0; i < NameScript.fontGameObjects.Length; i++)
        {
            float spacing = 360.0f / ((float)(NameScript.fontGameObjects.Length));
            float tar = (float)(spacing * i);
            tar = Mathf.Abs(tar - ang);
            tar = Mathf.Min(tar, 360.0f - tar);
            if (tar < smallestDifference)
            {
                smallestDifference = tar;
                foundChoice = i;
            }
        }

        NameScript.SetCurrentFontLetter((FontWheelLetters)foundChoice);
    }

    private static Vector3 headerSpritePosition = new Vector3(640.0f, 80.0f, 0.0f);
    private static Vector3 leftButonSpritePosition = new Vector3(560.0f, 675.0f, 0.0f);
    private static Vector3 confirmButonSpritePosition = new Vector3(640.0f, 675.0f, 0.0f);
    private static Vector3 rightButonSpritePosition = new Vector3(720.0f, 675.0f, 0.0f);

    private static Color leftButtonSpriteColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);
    private static Color rightButtonSpriteColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);
    private static Color confirmButtonSpriteColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);

    private static Vector3 leftButtonSpriteScale = new Vector3(1.0f, 1.0f, 1.0f);
    private static Vector3 rightButtonSpriteScale = new Vector3(1.0f, 1.0f, 1.0f);
    private static Vector3 confirmButtonSpriteScale = new Vector3(1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Has no effect on an empty name. Blacks out the cursor slot, steps back one slot, and
    /// replaces the letter there with a fresh flat-bar placeholder, destroying the old letter
    /// object first.
    /// </summary>
    public static void DeleteLetterFromStream()
    {
        if (currentEditingIndex > 0)
        {
            endedLettersMeshRenders[currentEditingIndex].material.color = Color.black;  //fade out previously active letter
            --currentEditingIndex;

            float index = (-(20.0f));
            float factor = 8.0f;
            index += factor * currentEditingIndex;

            GameObject.DestroyObject(endedLettersGameObjects[currentEditingIndex]);
            endedLettersGameObjects[currentEditingIndex] = (GameObject)GameObject.Instantiate(fontGameObjects[(int)(FontWheelLetters.FontI)]);
            endedLettersMeshRenders[currentEditingIndex] = (MeshRenderer)endedLettersGameObjects[currentEditingIndex].GetComponent(typeof(MeshRenderer));
            endedLettersMeshRenders[currentEditingIndex].material.color = Color.black;
            endedLettersGameObjects[currentEditingIndex].transform.localScale = new Vector3(5.0f, 0.1f, 1.0f);
            endedLettersGameObjects[currentEditingIndex].transform.position = new Vector3((float)index, 4.5f, 50.0f);
            endedLettersGameObjects[currentEditingIndex].transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            endedLetters[currentEditingIndex] = (byte)(' ');

            // Restarts the cursor fade from white for the newly current slot.
            currentEndedLetterColorFadeValue = 0.0f;
            currentEndedLetterColorFadeIncrement = (-(1.0f));
        }
    }

    /// <summary>
    /// Stores the character code of letter in the current slot and replaces that slot's placeholder
    /// with a yellow clone of the character.
    /// </summary>
    public static bool AddLetterToStream(FontWheelLetters letter)
    {
        //return true if we are done with input

        if (currentEditingIndex == 6)        //6 letters done, no more to be done
            return true;

        // Letters map by enum index: FontC (2) + 'A' gives 'C'. Digits are offset from Font0:
        // Font7 is 33, and 33 − 26 + '0' gives '7'. The caller in TestTouchInput never passes DEL
        // or END.
        int replaceValue = (int)letter + (int)'A';
        if ((int)letter >= (int)FontWheelLetters.Font0 && (int)letter <= (int)FontWheelLetters.Font9)
            replaceValue = ((int)letter - (int)FontWheelLetters.Font0) + (int)'0';

        if (letter == FontWheelLetters.SPC)
            endedLetters[currentEditingIndex] = (byte)(' ');
        else
            endedLetters[currentEditingIndex] = (byte)(replaceValue);

        float index = (-(20.0f));
        float factor = 8.0f;
        index += factor * currentEditingIndex;

        GameObject.DestroyObject(endedLettersGameObjects[currentEditingIndex]);

        // A space keeps the flat-bar look of an empty slot while storing ' '.
        if (letter == FontWheelLetters.SPC)
        {
            endedLettersGameObjects[currentEditingIndex] = (GameObject)GameObject.Instantiate(fontGameObjects[(int)(FontWheelLetters.FontI)]);
            endedLettersGameObjects[currentEditingIndex].transform.localScale = new Vector3(5.0f, 0.1f, 1.0f);
        }
        else
        {
            endedLettersGameObjects[currentEditingIndex] = (GameObject)GameObject.Instantiate(fontGameObjects[(int)(letter)]);
            endedLettersGameObjects[currentEditingIndex].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        endedLettersMeshRenders[currentEditingIndex] = (MeshRenderer)endedLettersGameObjects[currentEditingIndex].GetComponent(typeof(MeshRenderer));
        endedLettersMeshRenders[currentEditingIndex].material.color = Color.yellow;

        endedLettersGameObjects[currentEditingIndex].transform.position = new Vector3((float)index, 4.5f, 50.0f);
        endedLettersGameObjects[currentEditingIndex].transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);

        currentEndedLetterColorFadeValue = 0.0f;
        currentEndedLetterColorFadeIncrement = (-(1.0f));

        // Starts the swing of the completed letters only on the first letter; later letters join
        // the running swing instead of restarting it.
        if (topCharactersRotationIncrement == 0.0f)
        {
            topCharactersRotationValue = 0.0f;
            topCharactersRotationIncrement = 0.5f;
        }

        ++currentEditingIndex;
        // True once the sixth slot is filled, when currentEditingIndex equals 6.
        return (currentEditingIndex == 6);
    }

    //SCENE UPDATE LOOP:
    public static void update_name()
    {
        //Temporary Joystick Navigation
        float delta = GameController.DeltaTimeFloat;
        uint Joy = GameController.runjoy();

        // init_name returned early without building the scene, so exit straight away.
        if (!HeroMadeScore)
        {
            GameController.WantExit = true;
            GameController.SpeedFade = 1.0f;
            return;
        }

        //update the angle for the wheel rotor thing and smear the thing to its target point
        float ang = NameScript.getAngleForCurrentLetter();
        if (midSlideAction)
            ang = NameScript.getAngleForSlide();

        NameScript.workEulerAngle.y = (float)ang;
        NameScript.workQuaternion = Quaternion.Euler(NameScript.workEulerAngle);
        // Moves 10% of the remaining rotation per frame, so the settling speed depends on frame
        // rate. While dragging, the target is the slide angle rather than the selected letter's
        // angle.
        NameScript.TheWheel.transform.rotation = Quaternion.Lerp(NameScript.TheWheel.transform.rotation, NameScript.workQuaternion, 0.1f);
        NameScript.TheWheel.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

        //Manage the flicker effect of the character that is active.
        NameScript.currentLetterColorFadeValue += NameScript.currentLetterColorFadeIncrement * delta;
        if (NameScript.currentLetterColorFadeValue >= 1.0f)
        {
            NameScript.currentLetterColorFadeValue = (1.0f);				// crop between 0.0f and 1.0f (max and minimal value)
            NameScript.currentLetterColorFadeIncrement = (-(NameScript.currentLetterColorFadeIncrement));		// invert direction of the fade
        }
        if (NameScript.currentLetterColorFadeValue <= 0.0f)
        {
            NameScript.currentLetterColorFadeValue = (0.0f);				// crop between 0.0f and 1.0f (max and minimal value)
            NameScript.currentLetterColorFadeIncrement = (-(NameScript.currentLetterColorFadeIncrement));		// invert direction of the fade
        }

        //fade color of character you get 
        NameScript.currentLetterMeshRenderer.material.color = Color.Lerp(NameScript.currentLetterColor, NameScript.currentLetterFadeToColor, NameScript.currentLetterColorFadeValue);

        // Only while fewer than 6 letters are placed: every per-slot array holds 6 entries, so
        // reading endedLettersMeshRenders[currentEditingIndex] at index 6 would be out of range.
        if (currentEditingIndex < 6)
        {
            //setup rotation interpolation
            NameScript.topCharactersRotationValue += delta * NameScript.topCharactersRotationIncrement;
            if (NameScript.topCharactersRotationValue >= 1.0f)
            {
                NameScript.topCharactersRotationValue = (1.0f);					// crop between 0.0f and 1.0f (max and minimal value)
                NameScript.topCharactersRotationIncrement = (-(NameScript.topCharactersRotationIncrement));		// invert direction of the fade
            }
            if (NameScript.topCharactersRotationValue <= 0.0f)
            {
                NameScript.topCharactersRotationValue = (0.0f);					// crop between 0.0f and 1.0f (max and minimal value)
                NameScript.topCharactersRotationIncrement = (-(NameScript.topCharactersRotationIncrement));		// invert direction of the fade
            }

            NameScript.currentEndedLetterColorFadeValue += NameScript.currentEndedLetterColorFadeIncrement * delta;
            if (NameScript.currentEndedLetterColorFadeValue >= 1.0f)
            {
                NameScript.currentEndedLetterColorFadeValue = (1.0f);				// crop between 0.0f and 1.0f (max and minimal value)
                NameScript.currentEndedLetterColorFadeIncrement = (-(NameScript.currentEndedLetterColorFadeIncrement));		// invert direction of the fade
            }
            if (NameScript.currentEndedLetterColorFadeValue <= 0.0f)
            {
                NameScript.currentEndedLetterColorFadeValue = (0.0f);				// crop between 0.0f and 1.0f (max and minimal value)
                NameScript.currentEndedLetterColorFadeIncrement = (-(NameScript.currentEndedLetterColorFadeIncrement));		// invert direction of the fade
            }

            //rotate completed letters
            for (int i = 0; i < currentEditingIndex; i++)
            {
                NameScript.endedLettersMeshRenders[i].transform.rotation = Quaternion.Lerp(NameScript.topCharactersMinRotation, NameScript.topCharactersMaxRotation, NameScript.topCharactersRotationValue);
            }

            //manage your active letter on top, selected
            NameScript.endedLettersMeshRenders[currentEditingIndex].material.color = Color.Lerp(NameScript.currentEndedLetterColor, NameScript.currentEndedLetterFadeToColor, NameScript.currentEndedLetterColorFadeValue);
        }

        TestTouchInput(Joy);

        //Spin the background image
        NameScript.SkySphere.transform.RotateAround(Vector3.up, (1.0f / 50.0f) * delta);
        SkySphere.renderer.material.SetTextureOffset("_BlendTex", NameScript.SkySphereUV);
        SkySphere.renderer.material.color = NameScript.SkySphereAjoutColor;

        // Keeps the scroll offset within (-1, 0] so the value does not grow without bound.
        NameScript.SkySphereUV.x -= delta * 0.003f;
        while (NameScript.SkySphereUV.x <= (-1.0f))
            NameScript.SkySphereUV.x += 1.0f;

        //Mise en place du LOGUO BRIVIRIA RACER
        NameScript.SpriteUI.SetRenderingParametersIndex(0);
        NameScript.Sprite.SetRenderingParametersIndex(0);

        //Insert title logo sprite
        NameScript.Sprite.Insert2DSprite(NameScript.headerSpritePosition, 66);


        //Deal with Button Effect
        //Update the sprite alpha
        NameScript.leftButtonSpriteAlphaValue += delta * NameScript.leftButtonSpriteAlphaIncrement;
        if (NameScript.leftButtonSpriteAlphaValue >= 1.0f)
        {
            NameScript.leftButtonSpriteAlphaValue = 1.0f;				// crop between 0.5f and 1.0f (max and minimal value)
            NameScript.leftButtonSpriteAlphaIncrement = (-(NameScript.leftButtonSpriteAlphaIncrement));		// invert direction of the fade
        }
        if (NameScript.leftButtonSpriteAlphaValue <= 0.5f)
        {
            NameScript.leftButtonSpriteAlphaValue = 0.5f;				// crop between 0.5f and 1.0f (max and minimal value)
            NameScript.leftButtonSpriteAlphaIncrement = 0.0f;		// stop the fade
        }

        NameScript.rightButtonSpriteAlphaValue += delta * NameScript.rightButtonSpriteAlphaIncrement;
        if (NameScript.rightButtonSpriteAlphaValue >= 1.0f)
        {
            NameScript.rightButtonSpriteAlphaValue = 1.0f;	// crop between 0.5f and 1.0f (max and minimal value)
            NameScript.rightButtonSpriteAlphaIncrement = (-(NameScript.rightButtonSpriteAlphaIncrement));		// invert direction of the fade
        }
        if (NameScript.rightButtonSpriteAlphaValue <= 0.5f)
        {
            NameScript.rightButtonSpriteAlphaValue = 0.5f;	// crop between 0.5f and 1.0f (max and minimal value)
            NameScript.rightButtonSpriteAlphaIncrement = 0.0f;		// stop the fade
        }

        NameScript.confirmButtonSpriteAlphaValue += delta * NameScript.confirmButtonSpriteAlphaIncrement;
        if (NameScript.confirmButtonSpriteAlphaValue >= 1.0f)
        {
            NameScript.confirmButtonSpriteAlphaValue = 1.0f;			// crop between 0.5f and 1.0f (max and minimal value)
            NameScript.confirmButtonSpriteAlphaIncrement = (-(NameScript.confirmButtonSpriteAlphaIncrement));		// invert direction of the fade
        }
        if (NameScript.confirmButtonSpriteAlphaValue <= 0.5f)
        {
            NameScript.confirmButtonSpriteAlphaValue = 0.5f;			// crop between 0.5f and 1.0f (max and minimal value)
            NameScript.confirmButtonSpriteAlphaIncrement = 0.0f;		// stop the fade
        }

        NameScript.leftButtonSpriteColor.a = NameScript.leftButtonSpriteAlphaValue;
        NameScript.rightButtonSpriteColor.a = NameScript.rightButtonSpriteAlphaValue;
        NameScript.confirmButtonSpriteColor.a = NameScript.confirmButtonSpriteAlphaValue;

        //Update the sprite scale
        NameScript.leftButtonSpriteScaleValue += delta * NameScript.leftButtonSpriteScaleIncrement;
        if (NameScript.leftButtonSpriteScaleValue >= 1.25f)
        {
            NameScript.leftButtonSpriteScaleValue = 1.25f;				// crop between 1.0f and 1.25f (max and minimal value)
            NameScript.leftButtonSpriteScaleIncrement = (-(NameScript.leftButtonSpriteScaleIncrement));		// invert direction of the scaling
        }
        if (NameScript.leftButtonSpriteScaleValue <= 1.0f)
        {
            NameScript.leftButtonSpriteScaleValue = 1.0f;				// crop between 1.0f and 1.25f (max and minimal value)
            NameScript.leftButtonSpriteScaleIncrement = 0.0f;		// stop the scaling
        }

        NameScript.rightButtonSpriteScaleValue += delta * NameScript.rightButtonSpriteScaleIncrement;
        if (NameScript.rightButtonSpriteScaleValue >= 1.25f)
        {
            NameScript.rightButtonSpriteScaleValue = 1.25f;	// crop between 1.0f and 1.25f (max and minimal value)
            NameScript.rightButtonSpriteScaleIncrement = (-(NameScript.rightButtonSpriteScaleIncrement));		// invert direction of the scaling
        }
        if (NameScript.rightButtonSpriteScaleValue <= 1.0f)
        {
            NameScript.rightButtonSpriteScaleValue = 1.0f;	// crop between 1.0f and 1.25f (max and minimal value)
            NameScript.rightButtonSpriteScaleIncrement = 0.0f;		// stop the scaling
        }

        NameScript.confirmButtonSpriteScaleValue += delta * NameScript.confirmButtonSpriteScaleIncrement;
        if (NameScript.confirmButtonSpriteScaleValue >= 1.25f)
        {
            NameScript.confirmButtonSpriteScaleValue = 1.25f;			// crop between 1.0f and 1.25f (max and minimal value)
            NameScript.confirmButtonSpriteScaleIncrement = (-(NameScript.confirmButtonSpriteScaleIncrement));		// invert direction of the scaling
        }
        if (NameScript.confirmButtonSpriteScaleValue <= 1.0f)
        {
            NameScript.confirmButtonSpriteScaleValue = 1.0f;			// crop between 1.0f and 1.25f (max and minimal value)
            NameScript.confirmButtonSpriteScaleIncrement = 0.0f;		// stop the scaling
        }

        NameScript.leftButtonSpriteScale.x = NameScript.leftButtonSpriteScale.y = NameScript.leftButtonSpriteScaleValue;
        NameScript.rightButtonSpriteScale.x = NameScript.rightButtonSpriteScale.y = NameScript.rightButtonSpriteScaleValue;
        NameScript.confirmButtonSpriteScale.x = NameScript.confirmButtonSpriteScale.y = NameScript.confirmButtonSpriteScaleValue;

        NameScript.SpriteUI.Insert2DSprite(NameScript.leftButonSpritePosition, NameScript.leftButtonSpriteScale, NameScript.leftButtonSpriteColor, 106);
        NameScript.SpriteUI.Insert2DSprite(NameScript.confirmButonSpritePosition, NameScript.confirmButtonSpriteScale, NameScript.confirmButtonSpriteColor, 96);
        // The right arrow reuses the left arrow's sprite 106, rotated 180°.
        NameScript.SpriteUI.Insert2DSprite(NameScript.rightButonSpritePosition, NameScript.rightButtonSpriteScale, NameScript.rightButtonSpriteColor, 180.0f, 106); // mirror right

        //Make top bar share color shading from bottom
        float x = -10.0f;
        float y = -10.0f;
        float tx = 1300.0f;
        float ty = 90.0f;
        NameScript.gouraud_bar((float)x, (float)y, (float)tx, (float)ty, 1.0f, 0.0f);

        //Make bottom bar share color shading from top
        y = 720.0f;
        NameScript.gouraud_bar((float)x, (float)y, (float)tx, (float)ty, 0.0f, 1.0f);

        if (ButtonEnable)
        {
            // Joypad bit 16 exits as well as a touch does. The WantExit check keeps the exit from
            // being requested twice.
            if ((NameScript.ManageButton(NameScript.Sprite, 3, 52, delta) == true) || ((Joy & 16) != 0))
            {
                if (!GameController.WantExit)
                {
                    GameController.PlayMusic(GameController.MUSIC.MUSIC_none, false);
                    GameController.WantExit = true;
                    GameController.SpeedFade = 1.0f;
                    ButtonEnable = false;
                    GameController.PlayMusic(GameController.MUSIC.MUSIC_none, false);
                }
            }
        }
    }

    /// <summary>
    /// The WantExit guard stops a second insertion into the board if confirm is pressed again
    /// during the exit fade.
    /// </summary>
    public static void EndSceneSuccessful()
    {
        if (GameController.WantExit) return;

        //Shift the entries below the player's position one place down the score board
        //to make room for the player's entry.
        GameController.HighScore_s[] tmp = GameController.DataHighscoreLocal;
        if (!GameController.DataOption.LocalPlay)
            tmp = GameController.DataHighscore;

        // Shifts from the bottom up so each row is read before it is overwritten; the last row
        // drops off the board. Requires HeroMadeThisPosition ≥ 0, which holds because this screen
        // only builds when HeroMadeScore is set.
        for (int i = tmp.Length - 1; i > HeroMadeThisPosition; i--)
        {
            tmp[i].Score = tmp[i - 1].Score;
            // Names are copied byte by byte into each row's own Name buffer.
            for (int j = 0; j < 6; j++)
                tmp[i].Name[j] = tmp[i - 1].Name[j];
            tmp[i].Country = tmp[i - 1].Country;
            tmp[i].Level = tmp[i - 1].Level;
            tmp[i].Nvidia = tmp[i - 1].Nvidia;
            tmp[i].EvolutionRobot = tmp[i - 1].EvolutionRobot;
            tmp[i].Ranking = tmp[i - 1].Ranking;
        }

        tmp[HeroMadeThisPosition].Score = (uint)GameController.Heros_Score;
        for (int i = 0; i < 6; i++)
            tmp[HeroMadeThisPosition].Name[i] = endedLetters[i];
        tmp[HeroMadeThisPosition].Country = GameController.DataOption.Country;
        tmp[HeroMadeThisPosition].Level = (byte)(GameController.J_Level);
        tmp[HeroMadeThisPosition].Nvidia = (GameController.DataOption.DifficultyLevel == 3);
        tmp[HeroMadeThisPosition].EvolutionRobot = (byte)(GameController.DataOption.DifficultyLevel);
        // Integer division by 50 then by 631 amounts to dividing by 31550, clamped to 0..19.
        // Example: 100000 / 50 = 2000, and 2000 / 631 = 3.
        tmp[HeroMadeThisPosition].Ranking = (byte)(Mathf.Clamp(GameController.Heros_Ranking / 50 / 631, 0, 19));

        GameController.PlayExtra2D(0, GameController.GCO.SOUND_get_bonus2, 0.5f, 1.0f);

        GameController.WantExit = true;
        GameController.SpeedFade = 1.0f;

        //Save the highscore table in the option file.
        OptionScript.save_operator_options();
    }

    //Same as scene function but that one is called in a macro level Unloading process (meaning switching scene).
    public static void free_name()
    {
        PauseScript.BackHasBeenPressed = false;	//Used to enable the application to exit when Android back button is pressed

        GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;

        if (!HeroMadeScore) return;

        //Restore the saved time speed
        float NewSpeed = CopySpeed;
        Time.timeScale = NewSpeed;
        GameController.TimeSpeed = NewSpeed;
        GameController.TimeScaleHasChanged = true;

        // The font characters were fetched with GetChild from TheWheel, so their array is only
        // cleared here. The six name slots are separate clones and are destroyed one by one below.
        UnityEngine.Object.Destroy(SkySphere);
        SkySphere = null;
        UnityEngine.Object.Destroy(TheWheel);
        TheWheel = null;
        GameController.StopMusicNow();
        UnityEngine.Object.Destroy(Sprite);
        Sprite = null;
        SpriteUI = null;
        //Restore the pre-scene lighting settings
        GameController.MainLight.light.color = preSceneLightColor;
        GameController.MainLight.transform.rotation = preSceneLightRotatation;
        // Paired with the PreInstallSpriteOverlay(1000) call in init_name.
        GameController.GCO.PreInstallSpriteOverlay(-1);
        NameScript.fontGameObjects = null;
        for (int i = 0; i < NameScript.endedLettersGameObjects.Length; i++)
        {
            UnityEngine.GameObject.DestroyObject(NameScript.endedLettersGameObjects[i]);
            NameScript.endedLettersGameObjects[i] = null;
        }
        NameScript.endedLettersGameObjects = null;
        NameScript.endedLettersMeshRenders = null;
        NameScript.endedLetters = null;
        NameScript.currentLetterMeshRenderer = null;

        GameController.StopAllSFX();		//Reset musics

        // The unload operation is kept in FreeAsync.
        GameController.FreeAsync = Resources.UnloadUnusedAssets();
    }

    #region current editing
    static UnityEngine.Vector3 workEulerAngle;
    static UnityEngine.Quaternion workQuaternion;

    static Color currentLetterColor;
    static float currentLetterColorFadeValue;
    static float currentLetterColorFadeIncrement;
    static MeshRenderer currentLetterMeshRenderer;
    static Color currentLetterFadeToColor;

    static Color currentEndedLetterColor;
    static Color currentEndedLetterFadeToColor;
    static float currentEndedLetterColorFadeValue;
    static float currentEndedLetterColorFadeIncrement;

    static float topCharactersRotationValue;
    static float topCharactersRotationIncrement;

    static Color preSceneLightColor;
    static Quaternion preSceneLightRotatation;

    static int indexToInsertInto;

    static float leftButtonSpriteAlphaValue; //the var that store the alpha value governing sprite transparency for left button
    static float leftButtonSpriteAlphaIncrement;
    static float rightButtonSpriteAlphaValue; //the var that store the alpha value governing sprite transparency for right button
    static float rightButtonSpriteAlphaIncrement;
    static float confirmButtonSpriteAlphaValue; //the var that store the alpha value governing sprite transparency for confirm button
    static float confirmButtonSpriteAlphaIncrement;

    static float leftButtonSpriteScaleValue;	//Making each 2D element grow and shrink in size
    static float leftButtonSpriteScaleIncrement;
    static float rightButtonSpriteScaleValue;
    static float rightButtonSpriteScaleIncrement;
    static float confirmButtonSpriteScaleValue;
    static float confirmButtonSpriteScaleIncrement;
    #endregion

    /// <summary>
    /// Angle of the selected character on the wheel: index × 360/39. Example: FontU (20) gives
    /// about 184.6°.
    /// </summary>
    private static float getAngleForCurrentLetter()
    {
        float spacing = (360.0f / (float)(fontGameObjects.Length));
        float outputAngle = (spacing) * ((float)((int)(currentLetter)));
        return outputAngle;
    }

    /// <summary>
    /// A drag across half of the 1280-wide screen (640 px) turns the wheel 50°, and dragging left
    /// raises the angle. Example: a 128 px drag to the left adds 10°.
    /// </summary>
    private static float getAngleForSlide()
    {
        float outputAngle = slideAngleAtStart + (slideDifference / 640.0f) * 50.0f;
        return outputAngle;
    }

    /// <summary>
    /// Restores the previous selection's stored colour before switching, so only one character
    /// flickers at a time. The new character's colour is captured as its rest colour, and the fade
    /// restarts at the light-grey end.
    /// </summary>
    private static void SetCurrentFontLetter(FontWheelLetters letter)
    {
        if (currentLetterMeshRenderer != null)
        { currentLetterMeshRenderer.material.color = currentLetterColor; }

        currentLetter = letter;
        currentLetterMeshRenderer = (MeshRenderer)(NameScript.fontGameObjects[(int)(currentLetter)].GetComponent(typeof(MeshRenderer)));
        currentLetterColor = currentLetterMeshRenderer.material.color;

        currentLetterColorFadeValue = 1.0f;
        currentLetterColorFadeIncrement = (-(1.0f));
    }
}
