/*
 * Shows a scrolling high-score table over a rotating sky sphere with an exit button, and asks for
 * a fade-out when that button is tapped, when the left-button input arrives, or after the list has
 * settled at 400 for more than 240 idle updates. init_highscore must run first: it saves the time
 * speed, builds the sprite layers and lays out 10 local or 100 online rows 140 apart in scroll
 * space. update_highscore then runs each frame, turning drags or up/down input into a target
 * scroll position that currentYPos eases toward, and drifting the list back to 400 when idle. Each
 * visible row goes through DrawHighScoreAtPosition, with a position and colour picked from its
 * distance to currentYPos, and free_highscore undoes the setup.
 */
using UnityEngine;

public static class HighscoreScript
{

    static private GameObject SkySphere;
    /// <summary>
    /// Texture offset of the sky's _BlendTex, scrolled each update and wrapped so it stays above
    /// -1.
    /// </summary>
    private static Vector2 SkySphereUV;
    private static Color SkySphereAjoutColor, SkyColor, SkyColorDest;
    /// <summary>
    /// Time speed in effect before init_highscore forces 1; free_highscore puts it back.
    /// </summary>
    private static float CopySpeed;
    private static bool Rebond;

    public static int ButtonX;
    public static int ButtonY;
    private static SpriteRenderer Sprite = null;
    private static SpriteRenderer SpriteUI = null;
    private static int numToDraw = 0;

    public static float ButtonAlpha;
    /// <summary>
    /// While ButtonRebond is true, a touch on the button does not count until the touch has been
    /// outside its zone once.
    /// </summary>
    public static bool ButtonEnable, ButtonRebond;

    private static Vector3 startTouchPos = Vector3.zero;
    /// <summary>
    /// Scroll-space y of each row, 140 apart; only the first numToDraw entries are filled.
    /// </summary>
    private static Vector3[] scorePosition;
    private static GameController.HighScore_s[] highScoreTable;
    private static int HighScoreDelay;
    private static int touchIndex;
    private static bool previousJoyUsed = false;
    /// <summary>
    /// Idle countdown: input sets it to 100, each idle update lowers it, and once it is below 0 the
    /// list drifts toward 400.
    /// </summary>
    private static int noTouchCounter = 0;
    /// <summary>
    /// View scroll position and the target it eases toward; both are kept at or above 400.
    /// </summary>
    private static float currentYPos;
    private static float lerpToYPos;
    /// <summary>
    /// Upper scroll limit: numToDraw times 140, plus 500 (1900 local, 14500 online).
    /// </summary>
    private static float maxYPos;
    /// <summary>
    /// Off-screen x for rows sliding in: even rows come from -1280, odd rows from 1280.
    /// </summary>
    private static float[] anchorPoints;
    private static float lerpToRate;
    /// <summary>
    /// When set, lerpToRate is halved once the view gets within 50 of the target.
    /// </summary>
    private static bool lerpToRateReset;
    private static bool roundLerpToValue;
    private static float yPositionAtStart;
    /// <summary>
    /// Set true only for an exit by the button or left-button input, not for the idle timeout.
    /// </summary>
    public static bool HighScoreBreak;
    public static Vector3 headerSpritePosition = new Vector3(640f, 73f, 0f);
    public static Vector3 tableHeaderSpritePosition = new Vector3(0f, 183, 0f);
    /// <summary>
    /// Screen position of a row whose offset from currentYPos is -400; rows are drawn at y = offset
    /// + 400 + this y.
    /// </summary>
    private static Vector3 startingHighScorePosition = new Vector3(0f, 283f, 0f);
    private static Color scoreColor = Color.blue;
    private static bool strokeIsDownward = false;


    public static void init_highscore()
    {
        PauseScript.BackHasBeenPressed = false;
        HighScoreBreak = false;

        GameController.VblCounter_Display = 0;
        GameController.VblCounterFloat = 0.0f;
        GameController.SpeedFade = -0.8f;
        MaterialManager.ResetMaterialManager();

        GameController.TheCamera.transform.position = Vector3.zero;
        GameController.TheCamera.transform.rotation = Quaternion.Euler(0, 50, 0);
        // Only depth is cleared while this screen is up; free_highscore sets the clear flags back
        // to Color.
        GameController.TheCamera.camera.clearFlags = CameraClearFlags.Depth;
        SkySphere = (GameObject)Object.Instantiate(GameController.GCO.SkySphereLevel0Prefab, new Vector3(0, 0, 0), Quaternion.identity);
        SkySphereUV = SkySphere.renderer.material.GetTextureOffset("_BlendTex");
        // The tint is also kept in SkySphereAjoutColor, which update_highscore reapplies every
        // frame.
        Color tmpCol = new Color(0.38039216f, 0.59607846f, 0.9607843f, 1);
        SkySphere.renderer.material.color = tmpCol;
        SkySphereAjoutColor = tmpCol;


        // Eight layers share a base queue of 2500 + maxSpriteDrop + 928 and differ only by offset:
        // layer 5 (-5) is lowest, then 0 to 3 (-4 to -1), 4 (0), 6 (+3) and 7 (+4). Layers 4 and 5
        // are untextured, and gouraud_bar draws on 5.
        SpriteRenderer.RenderingParameters[] list = new SpriteRenderer.RenderingParameters[8];
        list[0].blending = SpriteRenderer.Blending.Alpha;
        list[0].renderQueue = 2500 + GameController.maxSpriteDrop + 928 - 4;
        list[0].autoResetList = true;

        list[1].blending = SpriteRenderer.Blending.Alpha;
        list[1].renderQueue = 2500 + GameController.maxSpriteDrop + 928 - 3;
        list[1].autoResetList = true;

        list[2].blending = SpriteRenderer.Blending.Alpha;
        list[2].renderQueue = 2500 + GameController.maxSpriteDrop + 928 - 2;
        list[2].autoResetList = true;

        list[3].blending = SpriteRenderer.Blending.Alpha;
        list[3].renderQueue = 2500 + GameController.maxSpriteDrop + 928 - 1;
        list[3].autoResetList = true;

        list[4].blending = SpriteRenderer.Blending.NoTextureAlpha;
        list[4].renderQueue = 2500 + GameController.maxSpriteDrop + 928 + 0;
        list[4].autoResetList = true;

        list[5].blending = SpriteRenderer.Blending.NoTextureAlpha;
        list[5].renderQueue = 2500 + GameController.maxSpriteDrop + 928 - 5;
        list[5].autoResetList = true;

        list[6].blending = SpriteRenderer.Blending.Alpha;
        list[6].renderQueue = 2500 + GameController.maxSpriteDrop + 928 + 3;
        list[6].autoResetList = true;

        list[7].blending = SpriteRenderer.Blending.Alpha;
        list[7].renderQueue = 2500 + GameController.maxSpriteDrop + 928 + 4;
        list[7].autoResetList = true;


        // Added to the 2D camera object; free_highscore destroys this component.
        Sprite = GameController.TheCamera2D.AddComponent<SpriteRenderer>();
        Sprite.Initialize(SpriteRenderer.CameraType.CameraType2D, 256, list, 1);
        Sprite.AddInfo(statSpriteInfo.spriteInfo, new Texture2D[] { GameController.GCO.stattex0, GameController.GCO.stattex1, GameController.GCO.stattex2 });

        // Sized for the larger online table; the local case fills only 10 entries.
        scorePosition = new Vector3[100];

        anchorPoints = new float[2];
        anchorPoints[0] = -1280;
        anchorPoints[1] = 1280;


        // Overlay renderer used for names, flag and score digits; free_highscore passes -1 to
        // release it.
        GameController.GCO.PreInstallSpriteOverlay(2000);
        SpriteUI = GameController.SpriteOverlayHexa;

        Rebond = true;

        GameController.Joy = 0x00;
        GameController.JoyRebond = 0xFFFF;

        Color whiteColor = Color.black;
        int i;

        // Local play: 10 rows with a base limit of 1400; otherwise 100 rows with 14000.
        if (GameController.DataOption.LocalPlay)
        {
            numToDraw = 10;
            maxYPos = 1400;
            highScoreTable = GameController.DataHighscoreLocal;
            for (i = 0; i < 10; i++)
            {
                scorePosition[i].x = 0;
                scorePosition[i].y = 140 * i;
                scorePosition[i].z = 1;
            }
        }
        else
        {
            numToDraw = 100;
            maxYPos = 14000;
            highScoreTable = GameController.DataHighscore;
            for (i = 0; i < 100; i++)
            {
                scorePosition[i].x = 0;
                scorePosition[i].y = 140 * i;
                scorePosition[i].z = 1;
            }
        }
        // The extra 500 lets the view start past the last row: at currentYPos 1900 (local), row 9
        // sits at offset -640, outside the -500..500 drawn band, so the table starts empty and
        // rows enter as auto-scroll lowers the view.
        maxYPos += 500.0f;

        HighScoreDelay = 0;

        ButtonEnable = true;
        ButtonAlpha = 0;
        ButtonRebond = true;
        ButtonX = 1190;
        ButtonY = 740;
        // touchIndex -1 means no drag is in progress.
        touchIndex = -1;
        previousJoyUsed = false;
        noTouchCounter = 0;
        // Start at the upper limit; noTouchCounter 0 goes negative on the first idle update, so
        // auto-scroll begins at once.
        currentYPos = maxYPos;
        lerpToYPos = currentYPos;
        roundLerpToValue = false;

        GameController.PlayMusic(GameController.MUSIC.MUSIC_victory, false);

        // Saved so free_highscore can restore the time speed after it is forced to 1 here.
        CopySpeed = GameController.TimeSpeed;
        float TimeDelta = 1;
        Time.timeScale = TimeDelta;
        GameController.TimeSpeed = TimeDelta;
        GameController.TimeScaleHasChanged = true;

        GameController.InitPhaseGameDone = true;
    }

    /// <summary>
    /// Queues a full-width black quad on layer 5 whose alpha runs from c1 on its y edge to c2 on
    /// its y + ty edge; vertices 2 and 3 form the y edge, 0 and 1 the y + ty edge.
    /// </summary>
    static void gouraud_bar(float x, float y, float tx, float ty, float c1, float c2)
    {

        Vector3[] placeArray = new Vector3[4];
        Color[] colorArray = new Color[4];

        placeArray[2].x = x;
        placeArray[2].y = y;
        placeArray[2].z = 0;

        placeArray[3].x = x + tx;
        placeArray[3].y = y;
        placeArray[3].z = 0;

        placeArray[0].x = x;
        placeArray[0].y = y + ty;
        placeArray[0].z = 0;

        placeArray[1].x = x + tx;
        placeArray[1].y = y + ty;
        placeArray[1].z = 0;

        colorArray[2].r = 0;
        colorArray[2].g = 0;
        colorArray[2].b = 0;
        colorArray[2].a = c1;

        colorArray[3] = colorArray[2];

        colorArray[0] = colorArray[2];
        colorArray[0].a = c2;

        colorArray[1] = colorArray[0];

        Sprite.SetRenderingParametersIndex(5);
        Sprite.Insert2DBox(placeArray, colorArray);
    }

    /// <summary>
    /// Fades the button in, pulses it and reports a press: returns true once the alpha is at least
    /// 0.5, ButtonRebond has been cleared, and a touch lies inside the 96 by 96 zone centred on
    /// ButtonX, ButtonY.
    /// </summary>
    public static bool ManageButton(SpriteRenderer S, int layer, int spr, float tf)
    {
        bool r = false;

        // Aiming at 1.1 rather than 1 lets the alpha reach the clamp at 1 in finite time instead
        // of only nearing it.
        ButtonAlpha = Mathf.Lerp(ButtonAlpha, 1.1f, 2 * tf);

        // Pulse from the frame counter: the low 6 bits form a 0 to 31 to 0 triangle, scaled to 0.5
        // to about 0.98. For example, counter 40 gives 63 - 40 = 23, then 23 / 32 = 0.72, then a
        // factor of 0.86.
        float val = GameController.VblCounter_Display & 63;
        if (val > 31)
        {
            val = 63 - val;
        }
        val /= 32;

        val = 0.5f + 0.5f * val;

        if (ButtonAlpha >= 1)
            ButtonAlpha = 1;

        if (ButtonAlpha >= 0.5f)
        {
            // A touch already inside the zone when the button appears is ignored until it leaves,
            // so only a fresh touch triggers.
            if (ButtonRebond)
            {
                if (!TheJoyScript.TouchZone(ButtonX - 48, ButtonY - 48, 96, 96))
                    ButtonRebond = false;
            }
            else
            {
                if (TheJoyScript.TouchZone(ButtonX - 48, ButtonY - 48, 96, 96))
                    r = true;
            }
        }

        S.SetRenderingParametersIndex(layer); // back
        S.Insert2DSprite(new Vector3(ButtonX, ButtonY, 1), new Color(1, 1, 1, ButtonAlpha * val), spr);

        return r;
    }

    public static void update_highscore()
    {

        float DeltaTime = GameController.DeltaTimeFloat;

        uint Joy = GameController.runjoy();

        SkySphere.transform.RotateAround(Vector3.up, 0.02f * DeltaTime);
        SkySphere.renderer.material.SetTextureOffset("_BlendTex", SkySphereUV);
        SkySphere.renderer.material.color = SkySphereAjoutColor;

        // Scroll the blend texture left and wrap it; for example, -1.002 becomes -0.002.
        SkySphereUV.x -= DeltaTime * 0.003f;
        while (SkySphereUV.x <= -1)
        {
            SkySphereUV.x += 1.0f;
        }

        SpriteUI.SetRenderingParametersIndex(0);

        Sprite.SetRenderingParametersIndex(0);

        // Header sprite 57 for the local table, 58 for the online one.
        int headerSprite = 57;
        if (!GameController.DataOption.LocalPlay)
            headerSprite = 58;

        Sprite.Insert2DSprite(headerSpritePosition, headerSprite);

        DrawHighScoreTableHeader(Sprite, tableHeaderSpritePosition);

        Vector3 tmpHighScorePos = startingHighScorePosition;
        int i;
        float yPosOffset;
        int tmpAnchorPtIndex;
        float mixFactor;
        for (i = 0; i < numToDraw; i++)
        {
            // Only rows within 500 of the view are drawn; the offset picks one of three looks.
            yPosOffset = scorePosition[i].y - currentYPos;
            if (yPosOffset > -500 && yPosOffset < 500)
            {
                // Entry band from -500 to -400: mixFactor runs from 0 to 1. For example, offset
                // -450 gives 0.5, so x is halfway from the anchor to 0, alpha is 1 and the colour
                // is still black. Below 0.5 the row fades in as black; above it, the row brightens
                // toward white.
                if (yPosOffset < -400)
                {
                    tmpAnchorPtIndex = i & 1;
                    mixFactor = 1.0f + ((yPosOffset + 400) / 100);
                    tmpHighScorePos.x = Mathf.Lerp(anchorPoints[tmpAnchorPtIndex], 0, mixFactor);
                    tmpHighScorePos.y = (yPosOffset + 400) + startingHighScorePosition.y;
                    if (mixFactor < 0.5)
                    {
                        scoreColor.a = mixFactor * 2;
                        scoreColor.r = scoreColor.g = scoreColor.b = 0.0f;
                    }
                    else
                    {
                        scoreColor.a = 1.0f;
                        scoreColor.r = scoreColor.g = scoreColor.b = (mixFactor - 0.5f) * 2;
                    }
                }
                else if (yPosOffset > 50)
                {
                    mixFactor = (yPosOffset - 50) / 100.0f;
                    scoreColor.r = scoreColor.g = scoreColor.b = 1.0f - mixFactor;
                    scoreColor.a = 1.0f;
                    tmpHighScorePos.x = 0;
                    tmpHighScorePos.y = (yPosOffset + 400) + startingHighScorePosition.y;
                }
                else
                {
                    // Between -400 and 50 the row is plain white at x 0.
                    scoreColor.r = scoreColor.g = scoreColor.b = scoreColor.a = 1.0f;
                    tmpHighScorePos.x = 0;
                    tmpHighScorePos.y = (yPosOffset + 400) + startingHighScorePosition.y;
                }
                // The rank shown is i + 1, so row 0 is rank 1.
                DrawHighScoreAtPosition(Sprite, SpriteUI, tmpHighScorePos, highScoreTable[i], i + 1, scoreColor);
            }
        }

        bool r = false;
        if (ButtonEnable)
        {
            r = ManageButton(Sprite, 6, 52, DeltaTime);
            // The left-button input acts like tapping the button; the WantExit check makes the
            // exit sequence run only once.
            if (r || (Joy & (uint)GameController.JoyButton.JB_LBUTTON) != 0)
            {
                if (GameController.WantExit == false)
                {
                    GameController.WantExit = true;
                    GameController.PlayMusic(GameController.MUSIC.MUSIC_none);
                    GameController.SpeedFade = 1;
                    ButtonEnable = false;
                    HighScoreBreak = true;
                    GameController.PlayMusic(GameController.MUSIC.MUSIC_none);
                }
            }

        }

        // Scroll input is read unless the button was pressed this frame without up/down held; in
        // that case the else branch only counts an idle frame.
        if (!r || (Joy & (uint)GameController.JoyButton.JB_UPDOWN) != 0)
        {
            if ((Joy & (uint)GameController.JoyButton.JB_UPDOWN) != 0)
            {
                // Each up/down frame sets the target 120 from the current position, clamped to
                // 400..maxYPos.
                if (((Joy & (uint)GameController.JoyButton.JB_UP) != 0))
                {
                    lerpToYPos = currentYPos + 120;
                }
                else
                {
                    lerpToYPos = currentYPos - 120;
                }

                lerpToYPos = Mathf.Clamp(lerpToYPos, 400, maxYPos);

                // Fast ease of 0.15, halved near the target, and a 100-frame hold on auto-scroll.
                lerpToRate = 0.15f;
                lerpToRateReset = true;
                noTouchCounter = 100;

                previousJoyUsed = true;
            }
            else
            {
                // Any touch on the 1280 by 800 screen drives the list.
                int joyTouchIndex = TheJoyScript.TouchZoneIndex(0, 0, 1280, 800);

                if (joyTouchIndex != -1)
                {

                    previousJoyUsed = false;

                    HighScoreDelay = 0;

                    // The first frame of a touch only records its start; movement counts from the
                    // next frame.
                    if (touchIndex == -1)
                    {
                        startTouchPos.x = TheJoyScript.ListTouchFinger[joyTouchIndex].x;
                        startTouchPos.y = TheJoyScript.ListTouchFinger[joyTouchIndex].y;
                        touchIndex = joyTouchIndex;

                        noTouchCounter = 100;

                        yPositionAtStart = currentYPos;
                    }
                    else
                    {
                        // Per-frame drag: yDif is the finger's y change since the last frame, and
                        // startTouchPos moves along so the next frame measures from here.
                        float tmpPos = TheJoyScript.ListTouchFinger[joyTouchIndex].y;
                        float yDif = (startTouchPos.y - tmpPos);
                        startTouchPos.y = tmpPos;

                        lerpToRate = 0.15f;
                        lerpToRateReset = true;

                        noTouchCounter = 100;
                        
                        yPositionAtStart = currentYPos;
                        float absYDif = Mathf.Abs(yDif);
                        // The direction is kept for the snap offset used when the touch ends.
                        strokeIsDownward = yDif > 0 ? true : false;
                        if (absYDif > 50)
                        {
                            yDif *= 3.5f;
                            lerpToRate = 0.15f;
                            lerpToRateReset = true;
                            noTouchCounter = 100;
                        }
                        else
                        {
                            yDif *= 3.5f;
                            roundLerpToValue = false;
                        }

                        // The target is the current position plus 7 times the finger move (3.5
                        // times 2); for example, a 10-unit drag sets it 70 from currentYPos.
                        lerpToYPos = yPositionAtStart + (yDif * 2);

                        if (roundLerpToValue)
                        {
                            float minPosDif = 100000000;
                            int nearestPositionIndex = -1;

                            for (i = 0; i < numToDraw; i++)
                            {
                                float currentPosDif = Mathf.Abs(scorePosition[i].y - lerpToYPos);
                                if (currentPosDif < minPosDif)
                                {
                                    minPosDif = currentPosDif;
                                    nearestPositionIndex = i;
                                }
                            }
                            lerpToYPos = scorePosition[nearestPositionIndex].y - 38;
                        }

                        // While the view is below maxYPos - 675, the target cannot go above that
                        // line; once the view is past it, the full range up to maxYPos is allowed.
                        if (currentYPos > maxYPos - 675)
                            lerpToYPos = Mathf.Clamp(lerpToYPos, 400, maxYPos);
                        else
                            lerpToYPos = Mathf.Clamp(lerpToYPos, 400, maxYPos - 675);
                    }
                }
                else
                {
                    // On release after a drag or up/down input, snap the target to the nearest
                    // row: 20 below that row's y after a downward stroke, 38 below otherwise. For
                    // example, a target of 1010 picks row 7 at 980, giving 960 or 942 before
                    // clamping.
                    if (touchIndex != -1 || previousJoyUsed == true)
                    {
                        float minPosDif = 100000000;
                        int nearestPositionIndex = - 1;

                        for (i = 0; i < numToDraw; i++)
                        {
                            float currentPosDif = Mathf.Abs(scorePosition[i].y - lerpToYPos);
                            if (currentPosDif < minPosDif)
                            {
                                minPosDif = currentPosDif;
                                nearestPositionIndex = i;
                            }
                        }

                        if (strokeIsDownward)
                            lerpToYPos = scorePosition[nearestPositionIndex].y - 20;
                        else
                            lerpToYPos = scorePosition[nearestPositionIndex].y - 38;

                        if (currentYPos > maxYPos - 675)
                            lerpToYPos = Mathf.Clamp(lerpToYPos, 400, maxYPos);
                        else
                            lerpToYPos = Mathf.Clamp(lerpToYPos, 400, maxYPos - 675);
                    }

                    // Cleared here so the snap happens only on the first idle frame after input.
                    previousJoyUsed = false;
                    noTouchCounter--;
                    touchIndex = -1;
                }
            }

        }
        else
        {
            noTouchCounter--;
            touchIndex = -1;
        }

        // The floor at -100 keeps the counter bounded during long idle periods.
        if (noTouchCounter < -100)
            noTouchCounter = -100;

        // Idle: drift toward 400 at 175 units per time unit, keeping the target on the view so a
        // later ease starts from rest. Once at 400, HighScoreDelay counts idle updates toward the
        // timeout.
        if (noTouchCounter < 0)
        {
            if (currentYPos > 400)
            {
                currentYPos -= (175.0f * DeltaTime);
                lerpToYPos = currentYPos;
            }
            else
            {
                currentYPos = 400;
                HighScoreDelay++;
            }
        }
        else
        {
            // Ease by a fixed fraction per frame and snap when within 0.1. Once within 50, the
            // rate halves (0.15 becomes 0.075) so the approach slows.
            currentYPos = Mathf.Lerp(currentYPos, lerpToYPos, lerpToRate);
            float diff = Mathf.Abs(currentYPos - lerpToYPos);
            if (diff < 0.1)
            {
                currentYPos = lerpToYPos;
            }
            if (diff < 50 && lerpToRateReset)
            {
                lerpToRateReset = false;
                lerpToRate /= 2.0f;
            }

            if (currentYPos < 400)
            {
                currentYPos = 400;
            }
        }

        // Black fades at top and bottom: the first is opaque at y -10 and clear at 80, the second
        // clear at 720 and opaque at 810.
        gouraud_bar(-10, -10, 1300, 90, 1, 0);
        gouraud_bar(-10, 720, 1300, 90, 0, 1);

        // Timeout: more than 240 updates resting at 400, with no touch in between since a touch
        // resets HighScoreDelay, starts the exit fade.
        if (GameController.WantExit == false && HighScoreDelay > 240)
        {
            GameController.WantExit = true;
            GameController.SpeedFade = 1;
        }
    }

    /// <summary>
    /// Draws the header at one anchor: a grey band on layer 6 stretched 1.273 wide, then four white
    /// labels on layer 7 at fixed x offsets. Each offset is added and then subtracted, so all are
    /// relative to the given position.
    /// </summary>
    public static void DrawHighScoreTableHeader(SpriteRenderer spriteRender, Vector3 position)
    {
        Vector3 scale;
        scale.x = 1.273f;
        scale.y = 1;
        scale.z = 1;

        spriteRender.SetRenderingParametersIndex(6);    // Pour la zone grise de séparation entre les scores

        position.x += 639.0f;
        spriteRender.Insert2DSprite(position, scale, 63);
        position.x -= 639.0f;

        spriteRender.SetRenderingParametersIndex(7);   // Pour les textes en blanc

        position.x += 270.0f;
        spriteRender.Insert2DSprite(position, 59);
        position.x -= 270.0f;

        position.x += 483.0f;
        spriteRender.Insert2DSprite(position, 60);
        position.x -= 483.0f;
        position.x += 745.0f;
        spriteRender.Insert2DSprite(position, 61);
        position.x -= 745.0f;
        position.x += 1086.0f;
        scale.x = scale.y = 0.9f;
        spriteRender.Insert2DSprite(position, 62);
        position.x -= 1086.0f;
    }

    /// <summary>
    /// Draws one row at fixed x offsets from position, each undone after use, all tinted by
    /// withColor. Frame pieces, stage, rank and icons go to spriteRender; name, flag and score
    /// digits go to uiRenderer.
    /// </summary>
    public static void DrawHighScoreAtPosition(SpriteRenderer spriteRender, SpriteRenderer uiRenderer, Vector3 position, GameController.HighScore_s highScoreData, int tablePosition, Color withColor)
    {
        Vector3 scale;
        scale.x = 1;
        scale.y = 1;
        scale.z = 1;
        Color whiteColor;
        whiteColor.r = 0;
        whiteColor.g = 0;
        whiteColor.b = 0;
        whiteColor.a = 1;

        spriteRender.SetRenderingParametersIndex(0);    // Pour le rectangle blanc encadrant les scores
        position.x += 73.0f;
        spriteRender.Insert2DSprite(position, withColor, 64);
        position.x -= 73.0f;

        position.x += 712.0f;
        scale.x = 1.125f;
        spriteRender.Insert2DSprite(position, scale, withColor, 65);
        position.x -= 712.0f;

        spriteRender.SetRenderingParametersIndex(1);
        position.x += 270.0f;
        spriteRender.Insert2DSprite(position, withColor, 67);
        position.x -= 270.0f;

        spriteRender.SetRenderingParametersIndex(1);

        uiRenderer.SetRenderingParametersIndex(2);
        position.x += 234 - 39;
        position.y += 17; //right alignment
        scale.x = scale.y = 1.25f;

        // Six characters of Name, which must hold at least six: 'A' to 'Z' map to 33 upward, '0'
        // to '9' to 16 to 25, and spaces are skipped; the sprite is 149 plus that value. For
        // example, 'C' gives 35 (sprite 184) and '7' gives 23 (sprite 172); glyphs sit 31 apart
        // from x + 195.
        for (int j = 0; j < 6; j++)
        {
            position.x += (31 * j);
            int voie = 33 + (highScoreData.Name[j] - 65);
            if (highScoreData.Name[j] >= '0' && highScoreData.Name[j] <= '9')
            {
                voie = 16 + (highScoreData.Name[j] - 48);
            }
            if (highScoreData.Name[j] != ' ')
            {
                uiRenderer.Insert2DSprite(position, scale, withColor, 149 + voie);
            }
            position.x -= (31 * j);
        }
        position.x -= 234 - 39;
        position.y -= 17; //right alignment
        
        uiRenderer.SetRenderingParametersIndex(1);

        // Sprite 73 plus the stage index; an unlisted level gives -1 and so index 72.
        int levelID = getStageIdForLevelId(highScoreData.Level);

        position.x += 483.0f;
        spriteRender.Insert2DSprite(position, withColor, 73 + levelID );
        position.x -= 483.0f;

        // Rank digits: leading zeros are not drawn, and shorter numbers are shifted left to stay
        // centred near +74. Rank 7 moves 33 left and draws only its ones digit at +75; rank 42
        // moves 17 left, with tens at +57 and ones at +91; rank 100 draws all three at +40, +74
        // and +108.
        int digit1 = tablePosition % 10;
        int digit2 = (tablePosition / 10) % 10;
        int digit3 = (tablePosition / 100) % 10;

        spriteRender.SetRenderingParametersIndex(1);

        if (digit3 == 0)
        {
            if (digit2 == 0)
            {
                position.x -= 33;
            }
            else
            {
                position.x -= 17;
            }
        }
        if (digit3 != 0)
        {
            position.x += 40 ; position.y += 1; scale.x = scale.y = 1.25f * 0.888f;
            spriteRender.Insert2DSprite(position, scale, withColor, 40 + digit3);
            position.x -= 40; position.y -= 1;
        }
        if (digit3 == 0 && digit2 != 0 || digit3 != 0)
        {
            position.x += 74; position.y += 1; scale.x = scale.y = 1.25f * 0.888f;
			spriteRender.Insert2DSprite(position, scale, withColor, 40 + digit2);
            position.x -= 74; position.y -= 1;
        }
        position.x += 108; position.y += 1; scale.x = scale.y = 1.25f * 0.888f;
		spriteRender.Insert2DSprite(position, scale, withColor, 40 + digit1);
        position.x -= 108; position.y -= 1;
        // Undo the shift made before the digits.
        if (digit3 == 0)
        {
            if (digit2 == 0)
            {
                position.x += 33;
            }
            else
            {
                position.x += 17;
            }
        }

        uiRenderer.SetRenderingParametersIndex(0);

        position.x += 617.0f;

		spriteRender.Insert2DSprite(position, withColor, 56);
        position.x -= 617.0f;

		uiRenderer.SetRenderingParametersIndex(1);
		
		position.x += 617.0f;

        uiRenderer.Insert2DSprite(position, withColor, 148);
        position.x -= 617.0f;

        uiRenderer.SetRenderingParametersIndex(2);

        position.x += 592;
        position.y -= 26;
        scale.x = 2.0f;
        scale.y = 2.0f;
        
        whiteColor.r = 1;
        whiteColor.g = 1;
        whiteColor.b = 1;
        whiteColor.a = 0.9f;

        // Flag at 2x scale, sprite 245 plus Country, at 90% of the row alpha.
        Color flagColor = withColor * whiteColor;
        uiRenderer.Insert2DSprite(position, scale, flagColor, 245 + highScoreData.Country);
        position.x -= 592;
        position.y += 26;

        position.x += 1086.0f;
        spriteRender.Insert2DSprite(position, withColor, 72);
        position.x -= 1086.0f;

        uiRenderer.SetRenderingParametersIndex(2);

        //score simple
        uint tmpScore = 1000000000;
        int val;
        int unity = 8;
        bool digitFound = false;

        position.x += 1175;
        position.y += 17; //right alignment
        scale.x = scale.y = 1.25f;

        // Score right-aligned in 10 slots from 10^9 down to 1: each digit sits 29 * unity left of
        // x + 1175, so the 10^9 digit is at +943 and the ones digit at +1204. Leading zeros are
        // skipped, so 3050 draws 3, 0, 5, 0 and a score of 0 draws nothing.
        while (tmpScore >= 1)
        {
            position.x -= (29 * unity);
            val = (int)(highScoreData.Score / tmpScore) % 10;
            if (val > 0 || digitFound)
            {
                uiRenderer.Insert2DSprite(position, scale, withColor, 165 + val);
                digitFound = true;
            }
            position.x += (29 * unity);

            tmpScore /= 10;
            unity--;
        }
        position.x -= 1175;
        position.y -= 17; //right alignment

        uiRenderer.SetRenderingParametersIndex(1);
        position.x += 749.0f;
        position.y -= 1;
        scale.x = scale.y = 0.7f;

        whiteColor.r = whiteColor.g = whiteColor.b = 0;
        whiteColor.a = 1;
        
        whiteColor = whiteColor * withColor;
        // The ranking icon is drawn twice: a black copy on layer 1 at (+749, -1) and the
        // row-coloured copy on layer 2 at (+744, -3), with layer 1 queued before layer 2.
        spriteRender.Insert2DSprite(position, scale, whiteColor, 2 + highScoreData.Ranking);
        position.x -= 749.0f;
        position.y += 1;

        spriteRender.SetRenderingParametersIndex(2);
        position.x += 744.0f;
        position.y -= 3;
        scale.x = scale.y = 0.7f;

        spriteRender.Insert2DSprite(position, scale, withColor, 2 + highScoreData.Ranking);
        position.x -= 744.0f;
        position.y += 3;

        spriteRender.SetRenderingParametersIndex(1);
        position.x += 874.0f;
        // Sprite 68 plus EvolutionRobot.
        spriteRender.Insert2DSprite(position, withColor, 68 + highScoreData.EvolutionRobot);
        position.x -= 874.0f;
    }

    /// <summary>
    /// Maps level bytes to indices 0 to 9 in the order 10, 0, 20, 1, 30, 2, 40, 3, 50, 100; any
    /// other value gives -1.
    /// </summary>
    public static int getStageIdForLevelId(byte level)
    {
        switch (level) 
		{
			case 10: return 0;
			case 0: return 1;
			case 20: return 2;
			case 1: return 3;
			case 30: return 4;
			case 2: return 5;
			case 40: return 6;
			case 3: return 7;
			case 50: return 8;
			case 100: return 9;
		default: return -1;
		}
    }

    /// <summary>
    /// Undoes init_highscore, which must have run first since CopySpeed comes from it. Restores the
    /// clear flags and time speed, destroys the sky sphere and sprite component, drops the arrays,
    /// releases the overlay, stops sounds, and starts unloading unused assets, keeping the async
    /// operation in FreeAsync.
    /// </summary>
    public static void free_highscore()
    {
        PauseScript.BackHasBeenPressed = false;
        GameController.TheCamera.camera.clearFlags = CameraClearFlags.Color;
        float TimeDelta = CopySpeed;
        Time.timeScale = TimeDelta;
        GameController.TimeSpeed = TimeDelta;
        GameController.TimeScaleHasChanged = true;
        Object.Destroy(SkySphere);
        SkySphere = null;

        GameController.StopMusicNow();

        Object.Destroy(Sprite);
        Sprite = null;
        SpriteUI = null;

        highScoreTable = null;
        
        scorePosition = null;
        anchorPoints = null;

        GameController.GCO.PreInstallSpriteOverlay(-1);
        GameController.StopAllSFX();
        GameController.FreeAsync = Resources.UnloadUnusedAssets();
    }

}
