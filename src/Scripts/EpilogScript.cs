/*
 * Runs the three-page end screen. init_epilog resets the camera, loads the page textures, builds a
 * SpriteRenderer with six rendering layers, resets every static counter and forces the time scale
 * to 1. update_epilog is called each frame and drives a per-page state machine: phase 0 fades and
 * zooms a page in, and phase 1 fades it out and moves to the next page or asks the game to exit.
 * free_epilog restores the saved time scale and releases the renderer and textures. All state is
 * static, so init_epilog must run before the first update_epilog, and free_epilog nulls the Sprite
 * that update_epilog draws with.
 */
using UnityEngine;

public class EpilogScript : MonoBehaviour
{
    static bool     Rebond;
    static float    CopySpeed;

    static int    ButtonX, ButtonY;
    static float   ButtonAlpha;
    static bool     ButtonEnable, ButtonRebond;

    static GameObject RobotDancing;

    static int      NumeroPage, NumeroPageOffset;

    static int      Phase;
    static int      Cpt;

    static float    timeCounter;
    static Texture2D Epilog1Scr;
    static Texture2D Epilog2Scr;
    static Texture2D Epilog3Scr;
    static Texture2D EpilogSprtex0;
    static Vector3  textDrawPosition = new Vector3(640, 635, 1);
    static Vector3  textScale = new Vector3(1.25f, 1.25f, 0f);
    static SpriteRenderer   Sprite = null;
    static SpriteRenderer   SpriteUI = null;

    static Vector3  secondImgPosition = new Vector3(0, -850, 0);

    static Vector3  imgPosition = new Vector3();

    /// <summary>
    /// Index 0 is the page-image brightness, 1 is the text brightness and 2 is the seconds spent in
    /// phase 0 on the current page, which drive the zoom and the timed triggers.
    /// </summary>
    static float[] VarF = new float[4];
    static float    textColor = 0;
    static float    textColorInc = 0;

    /// <summary>
    /// Draws a black quad whose alpha goes from c1 along the edge at y to c2 along the edge at
    /// y+ty. It needs Sprite from init_epilog and layer 5 (NoTextureAlpha) from the Params array.
    /// </summary>
    static    void gouraud_bar(float x, float y, float tx, float ty, float c1, float c2)
    {
        Vector3[] Normals = new Vector3[4];
        Color[] Couleurs=new Color[4];
        
        Normals[2].x=x; Normals[2].y=y; Normals[2].z=0;
        Normals[3].x=x+tx; Normals[3].y=y; Normals[3].z=0;
        Normals[0].x=x; Normals[0].y=y+ty; Normals[0].z=0;
        Normals[1].x=x+tx; Normals[1].y=y+ty; Normals[1].z=0;
		
		Couleurs[2].r=0.0f; Couleurs[2].g=0.0f;Couleurs[2].b=0.0f; Couleurs[2].a=c1;
        Couleurs[3]=Couleurs[2];
        Couleurs[0]=Couleurs[2]; Couleurs[0].a=c2;
        Couleurs[1]=Couleurs[0];
        
        Sprite.SetRenderingParametersIndex(5);
        Sprite.Insert2DBox(Normals,Couleurs);
    }

    public    static void init_epilog()
    {
	    PauseScript.BackHasBeenPressed = false;

        GameController.InitPhaseGameDone = true;

        GameController.VblCounter_Display = 0;
        GameController.VblCounterFloat = 0;
        GameController.SpeedFade = -0.8f;

        MaterialManager.ResetMaterialManager();
        GameController.TheCamera.transform.position = Vector3.zero;
        GameController.TheCamera.transform.rotation = Quaternion.Euler(0, 0, 0);
        GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;

        Epilog1Scr = (Texture2D)Resources.Load("epilog1", typeof(Texture2D));
        Epilog2Scr = (Texture2D)Resources.Load("epilog2", typeof(Texture2D));
        Epilog3Scr = (Texture2D)Resources.Load("epilog3", typeof(Texture2D));
        EpilogSprtex0 = (Texture2D)Resources.Load("epilogsprTexture0", typeof(Texture2D));

        {

        // An element's position in this array is the index that SetRenderingParametersIndex
        // selects: 0 is the page image, 1 the text, 3 the skip button and 5 the gradient bars.
        SpriteRenderer.RenderingParameters[] Params = {
        new SpriteRenderer.RenderingParameters { blending = SpriteRenderer.Blending.Alpha, renderQueue = 3997, autoResetList = true},
        new SpriteRenderer.RenderingParameters { blending = SpriteRenderer.Blending.Alpha, renderQueue = 3998, autoResetList = true},
        new SpriteRenderer.RenderingParameters { blending = SpriteRenderer.Blending.Alpha,  renderQueue = 3999, autoResetList = true},
        new SpriteRenderer.RenderingParameters { blending = SpriteRenderer.Blending.Alpha, renderQueue = 4000, autoResetList = true},
        new SpriteRenderer.RenderingParameters { blending = SpriteRenderer.Blending.NoTextureAlpha, renderQueue = 4001, autoResetList = true},
        new SpriteRenderer.RenderingParameters { blending = SpriteRenderer.Blending.NoTextureAlpha,  renderQueue = 3999, autoResetList = true},
        };

        Sprite=GameController.TheCamera2D.AddComponent<SpriteRenderer>();
        Sprite.Initialize(SpriteRenderer.CameraType.CameraType2D,256,Params,2);
        }
        Sprite.AddInfo(statSpriteInfo.spriteInfo,new Texture2D[]{GameController.GCO.stattex0,GameController.GCO.stattex1,GameController.GCO.stattex2});
        Sprite.AddInfo(epilog1TextureInfo.textureInfo,new Texture2D[]{Epilog1Scr});
        Sprite.AddInfo(epilog2TextureInfo.textureInfo,new Texture2D[]{Epilog2Scr});
        Sprite.AddInfo(epilog3TextureInfo.textureInfo,new Texture2D[]{Epilog3Scr});
        Sprite.AddInfo(epilogsprSpriteInfo.spriteInfo,new Texture2D[]{EpilogSprtex0});
        
        GameController.GCO.PreInstallSpriteOverlay(1000);
        SpriteUI = GameController.SpriteOverlay;

        Rebond = true;
        NumeroPage = 0;
        // The stat sprites are added first, so entries for this screen start after them.
        // offset+page is the page image and offset+page+3 (+3 more for language 1) is its text.
        NumeroPageOffset = statSpriteInfo.spriteInfo.Length;
        GameController.Joy = 0;
        GameController.JoyRebond = 0xFFFFFFFF;


        VarF[0] = VarF[1] = VarF[2] = 0;
        
        Phase = 0;
        Cpt = 0;
        timeCounter = 0;
        textColor = 0;
        textColorInc = 0;
        
        ButtonEnable = true;
        ButtonAlpha = 0;
        ButtonRebond = true;
        ButtonX = 1200 - 10;
        ButtonY = 720 - 10;

        secondImgPosition = new Vector3(0, -850, 0);

        GameController.PlayMusic(GameController.MUSIC.MUSIC_victory, false);

	    // The game's speed is saved here so free_epilog can put it back; the epilog always runs at
	    // time scale 1.
	    CopySpeed = GameController.TimeSpeed;
        float timeScale = 1;
        Time.timeScale = timeScale; GameController.TimeSpeed = timeScale; GameController.TimeScaleHasChanged = true;
    }

    static bool ManageButton(SpriteRenderer S, int layer, int spr, float tf)
    {
        bool Back = false;

        // Eases toward 1.1 rather than 1, so the value actually crosses 1 and is then clamped to
        // exactly 1 below.
        ButtonAlpha = Mathf.Lerp(ButtonAlpha, 1.1f, tf * 2);

        // Pulses the button between 0.5 and about 0.98. For example, a counter value of 40 folds
        // to 63-40=23, then 23/32 gives 0.719, and 0.5+0.5*0.719 gives 0.859.
        float t = (GameController.VblCounter_Display) & 0x3F;
    
        if (t > 0x1F) t = 0x3F - t;
        t /= 0x1F + 1;
        t = 0.5f + 0.5f * t;

      

        if (ButtonAlpha >= 1) ButtonAlpha = 1;
        // Touches count only once the button is at least half visible.
        if (ButtonAlpha >= 0.5f)
        {
            // The finger must first leave the 96x96 zone centred on the button, so a touch already
            // held when the screen opens does not trigger it.
            if (ButtonRebond == true)
            {
                if (TheJoyScript.TouchZone(ButtonX - 48, ButtonY - 48, 96, 96) == false) ButtonRebond = false;
            }
            else if (TheJoyScript.TouchZone(ButtonX - 48, ButtonY - 48, 96, 96) == true) Back = true;

        }

        S.SetRenderingParametersIndex(layer);
        S.Insert2DSprite(new Vector3(ButtonX, ButtonY, 1), new Color(1, 1, 1, ButtonAlpha * t), spr);

        return Back;
    }


    public    static void update_epilog()
    {
        float tf = GameController.DeltaTimeFloat;

        // Reset every frame; phase 0 turns it back on once Cpt is above 0, so the button never
        // shows during phase 1.
        ButtonEnable = false;

        bool FanionChanged = false;

        uint Joy = GameController.runjoy();

        // Top bar goes from alpha 1 at y=-4 to 0 at y=86, and the bottom bar from 0 at y=720 to 1
        // at y=804.
        gouraud_bar(-10, -4, 1000 + 300, 60 + 30, 1, 0);
        gouraud_bar(-10, 720, 1000 + 300, 60 + 24, 0, 1);

        switch (Phase)
        {
            case 0:
                {
                VarF[2] +=tf;
                timeCounter += tf;

                // Cpt 0 raises the image from black to full brightness over one second.
                if (Cpt == 0)
                {
                    VarF[0] += tf;
                    if (VarF[0] > 1)
                    {
                        Cpt = 1;
                        VarF[0] = 1;
                    }
                }
                // Cpt 1 brings the text in at half speed while the image dims to 0.8.
                if (Cpt == 1)
                {
                    VarF[1] += tf * 0.5f;
                    VarF[0] -= tf * 0.5f;
                    if (VarF[0] < 0.8f) VarF[0] = 0.8f;                   

                    // Only page 1 uses this flag, to start sliding its second image after 6.25 s.
                    if (VarF[2] > 6.25f)
                    {
                        FanionChanged = true;
                    }

                    // Text alpha starts climbing at 1.5 s at 1 per second, so it is fully opaque
                    // at 2.5 s.
                    if(VarF[2] > 1.5f)
                    {
                        textColorInc = 1;
                    }
                }

                // Page 0 moves to Cpt 2 after 8 s, which stops the Cpt 1 block and freezes both
                // brightness values.
                if (NumeroPage == 0 && Cpt == 1 && VarF[2] > 1.0f*4+                 4 &&  GameController.WantExit == false) { Cpt = 2; }

                if (Cpt > 0)
                {
                    ButtonEnable = true;
                }

                // Both timers run together, so a page stays up for 15 s (page 2 for 8 s). The skip
                // button sets timeCounter to 15, which passes either limit on the next frame.
                float maxTime = 15;
                if (NumeroPage == 2) maxTime = 8;

                if (Cpt > 0 && timeCounter > maxTime)
                {
             
                    {
                        Phase = 1;
                        VarF[0] = 1*0.8f;
                        VarF[1] = 1;
                    }
                  
                }
                }
                break;

            case 1:
                // Both values fade at 1 per second from 0.8 and 1, so the switch comes about one
                // second after phase 1 starts.
                VarF[0] -=tf;
                VarF[1] -=tf;
                if (VarF[0] < 0) VarF[0] = 0;
                if (VarF[1] < 0) VarF[1] = 0;

                if (VarF[0] <= 0 && VarF[1] <= 0)
                {
                    // Pages 0 and 1 move to the next page and reset all per-page state. After page
                    // 2, the exit starts once, and WantExit stops it from starting again on every
                    // frame.
                    if (NumeroPage < 2)
                    {
                        NumeroPage++;
                        VarF[0] = VarF[1] = VarF[2] = 0;
                        Phase = 0;
                        Cpt = 0;
                        timeCounter = 0;
                        textColor = 0;
                        textColorInc = 0;
                    }
                    else if (GameController.WantExit == false) // Pour eviter la page 2 qui revient devant
                    {
                        GameController.WantExit = true;
                        GameController.SpeedFade = 1;
                        GameController.PlayMusic(GameController.MUSIC.MUSIC_none, false);
                    }
                }
                break;

        }

        // CF is built from this clamped image brightness and later also scales the text colour.
        float F = VarF[0];
        if (F > 1)
            F = 1;
        // Grows by 0.005 per second of phase 0. With the 15 s limit it stays near 0.075, well
        // under the 0.25 cap. At 10 s it is 0.05, which gives Xoffset -32 and Yoffset -20.
        float ZoomIn = VarF[2] * 0.005f;
		if(ZoomIn > 0.25f) ZoomIn = 0.25f;
        float Xoffset=-640*ZoomIn;
        float Yoffset=-400*ZoomIn;
		if(NumeroPage == 1)
		{
			if(FanionChanged == true)
			{
				// Moves 1.3% of the remaining distance from -850 toward 15 each frame, so the
				// speed depends on frame rate. It is reset only in init_epilog.
				secondImgPosition.y = Mathf.Lerp(secondImgPosition.y, 15, 0.013f);
			}
			Yoffset += secondImgPosition.y;
		}


		Sprite.SetRenderingParametersIndex(0);
		Color CF = new Color(F, F, F, 1);
		
		// Pages 0 and 2 draw full screen with an extra left shift of ZoomIn*500. Page 1 uses
		// separate x and y scales of 1.25 and 1.6.
		if (NumeroPage != 1)
		{
			Sprite.InsertSCRFullScreenZoomRGB(Xoffset - ZoomIn * 500, Yoffset, NumeroPageOffset + NumeroPage, 1 + ZoomIn, CF);
		}
		else
		{
			imgPosition.x = Xoffset - ZoomIn*100;
			imgPosition.y = Yoffset;
			imgPosition.z = 1f;
			Sprite.InsertSCR(imgPosition, CF, 1.25f + ZoomIn, 1.6f + ZoomIn, NumeroPageOffset + NumeroPage);
		}




        {


        F = VarF[1];
        if (F > 1)
            F = 1;

        Sprite.SetRenderingParametersIndex(1);

        int language = 0;
        if (GameController.DataOption.Language == 1) language = 3;

		Color textColorAnim =  new Color();
        textColorAnim.r = textColorAnim.g = textColorAnim.b = 1;
        // The alpha is set before textColor advances, so it lags by one frame.
        textColorAnim.a = textColor;
        textColor += textColorInc * tf;
        textColor = Mathf.Clamp(textColor, 0, 1);
        // Multiplying by CF (alpha 1) dims the text's RGB with the page image and leaves its alpha
        // unchanged.
        textColorAnim = textColorAnim * CF;
     
        Sprite.Insert2DSprite(textDrawPosition, textScale, textColorAnim, NumeroPageOffset + NumeroPage + language + 3);

        if (ButtonEnable == true)
        {
            // Sprite 52 is drawn on layer 3. Joystick bit 16 skips the page like a tap does.
            if (ManageButton(Sprite, 3, 52, tf) == true || (Joy & 16u) != 0)
            {
                if (GameController.WantExit == false) // Pour eviter la page 2 qui revient devant
                {
                    // Skipping is ignored once the exit has started, so the last page cannot be
                    // restarted.
                    timeCounter = 15;
                }
            }
        }
        }
    }

    public    static void free_epilog()
    {
	    PauseScript.BackHasBeenPressed = false;

        GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;
        float timeScale = CopySpeed;
        Time.timeScale = timeScale; GameController.TimeSpeed = timeScale; GameController.TimeScaleHasChanged = true;
        GameController.StopMusicNow();
        
        // Destroying the renderer drops everything drawn through it; update_epilog must not be
        // called after this.
        UnityEngine.Object.Destroy(Sprite);
        Sprite = null;
        SpriteUI = null;

        // Pairs with the PreInstallSpriteOverlay(1000) call in init_epilog.
        GameController.GCO.PreInstallSpriteOverlay(-1);

        GameController.StopAllSFX();

        Epilog3Scr = null;
        Epilog2Scr = null;
        Epilog1Scr = null;
        EpilogSprtex0 = null;

        // The textures are nulled first so UnloadUnusedAssets can free them. The pending operation
        // is kept in GameController.FreeAsync.
        GameController.FreeAsync = Resources.UnloadUnusedAssets();
    }
}
