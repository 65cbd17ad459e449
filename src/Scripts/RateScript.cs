/*
 * Shows a timed prompt that asks the player to rate the game, with two on-screen choices.
 * init_rate adds up real play time, decides through SkipMe whether the prompt is due and, if so,
 * builds the sprite renderer. update_rate is then called each frame to draw the screen, read touch
 * and joystick input and pick a choice. free_rate saves the options and releases what init_rate
 * built. NetChoice, NetRebond, SkipMe and SpriteTitle carry the state between these calls, so
 * init_rate must run before the others.
 */
using UnityEngine;

public static class RateScript
{
    static int	NetChoice;
    static bool NetRebond;
    static int AJ;
    static SpriteRenderer SpriteTitle;
    static Texture2D RateScr;
    static Texture2D titletex0;
    static bool	SkipMe;
    public static float LastTotalSecondPlayed;
    public static bool HasPlayed;


    public static void	init_rate()
    {
        float a;

        // Only forward gaps in real time are added to the stored total, so a time reading below
        // LastTotalSecondPlayed adds nothing.
        a = Time.realtimeSinceStartup;
        if (a > LastTotalSecondPlayed)
            GameController.DataOption.TotalSecondPlayed += a - LastTotalSecondPlayed;
        LastTotalSecondPlayed = a;

        PauseScript.BackHasBeenPressed = false;
        GameController.InitPhaseGameDone = true;
        GameController.VblCounter_Display = 0;

        SkipMe = true;
        // The prompt appears only after the play-time target is passed, the player has not rated,
        // and HasPlayed was set since the last visit. Otherwise the total keeps growing and SkipMe
        // stays true.
        if (GameController.DataOption.TotalSecondPlayed > GameController.DataOption.NextTargetPlayed)
        {
            if (GameController.DataOption.HasRated == false && HasPlayed == true)
            {
                SkipMe = false;
                GameController.DataOption.TotalSecondPlayed = 0;
                // Each showing resets the counter and adds an hour to the target. Additions stop
                // once the target reaches a week of seconds (604800).
                if (GameController.DataOption.NextTargetPlayed < 60 * 60 * 24 * 7)
                    GameController.DataOption.NextTargetPlayed += 60 * 60;
            }
        }
        // Cleared on every call, so another round of play is needed before the prompt can show
        // again.
        HasPlayed = false;

        if (SkipMe == true)
            return;

        GameController.SpeedFade = -0.8f;
        MaterialManager.ResetMaterialManager();
        GameController.TheCamera.transform.position = Vector3.zero;
        GameController.TheCamera.transform.rotation = Quaternion.Euler(0f, 50f, 0f);
        GameController.TheCamera.camera.clearFlags = CameraClearFlags.Depth;

        titletex0 = (Texture2D)Resources.Load("titleTexture0", typeof(Texture2D));

        // AJ moves the button sprite indices used in update_rate: language 0 uses 10 and 11,
        // others use 12 and 13.
        if (GameController.DataOption.Language == 0)
        {
            RateScr = (Texture2D)Resources.Load("give5", typeof(Texture2D));
            AJ = 0;
        }
        else
        {
            RateScr = (Texture2D)Resources.Load("give5j", typeof(Texture2D));
            AJ = 2;
        }

        // Index 0 draws the full-screen image, 2 the buttons and 3 the untextured highlight boxes.
        SpriteRenderer.RenderingParameters[] prp;
        prp = new SpriteRenderer.RenderingParameters[4];
        prp[0].blending = SpriteRenderer.Blending.Alpha;
        prp[0].renderQueue = 3000;
        prp[0].autoResetList = true;
        prp[1].blending = SpriteRenderer.Blending.Alpha;
        prp[1].renderQueue = 3001;
        prp[1].autoResetList = true;
        prp[2].blending = SpriteRenderer.Blending.Alpha;
        prp[2].renderQueue = 3002;
        prp[2].autoResetList = true;
        prp[3].blending = SpriteRenderer.Blending.NoTextureAlpha;
        prp[3].renderQueue = 3001;
        prp[3].autoResetList = true;

        SpriteTitle = GameController.TheCamera2D.AddComponent<SpriteRenderer>();
        SpriteTitle.Initialize(SpriteRenderer.CameraType.CameraType2D, 128, prp, 2);
        SpriteTitle.AddInfo(titleSpriteInfo.spriteInfo, new Texture2D[] { titletex0 });
        SpriteTitle.AddInfo(give5TextureInfo.textureInfo, new Texture2D[] { RateScr });

        NetChoice = 0;
        NetRebond = true;

        GameController.Joy = 0;
        GameController.JoyRebond = ~0u;
    }

    /// <summary>
    /// Draws one button centred at x,y and returns whether a touch falls in its 2*tx by 2*ty box.
    /// The button whose index v equals NetChoice gets a pulsing red glow and full brightness; the
    /// other is drawn at half brightness.
    /// </summary>
    static bool drawCHOICE(float x, float y, int spr, int v, float tx, float ty)
    {
        Vector3[] pt = new Vector3[4];
        Color[] col = new Color[4];
        float f;
        float vv;

        if (v == NetChoice)
        {
            f = 1;
            // The frame counter becomes a triangle wave from 0 to 1: a counter of 20 gives 20 & 31
            // = 20, mirrored to 11, so 11/15 ≈ 0.73.
            vv = ((int)GameController.VblCounter_Display) & 31;
            if (vv > 15)
                vv = 31 - vv;
            if (vv > 15)
                vv = 15;
            vv = vv / 15.0f;

            // Left half of the glow: alpha is 0 at the left edge and rises to vv at the centre.
            pt[2].x = x - (tx);
            pt[2].y = y - (ty);
            pt[2].z = 0;
            pt[3].x = x;
            pt[3].y = y - (ty);
            pt[3].z = 0;
            pt[0].x = x - (tx);
            pt[0].y = y + (ty);
            pt[0].z = 0;
            pt[1].x = x;
            pt[1].y = y + (ty);
            pt[1].z = 0;
            col[2].r = 1f; col[2].g = 0f; col[2].b = 0f; col[2].a = 0f;
            col[3] = col[2];
            col[0] = col[2];
            col[1] = col[2];
            col[3].a = vv;
            col[1].a = vv;
            SpriteTitle.SetRenderingParametersIndex(3);
            SpriteTitle.Insert2DBox(pt, col);

            // Right half: alpha is vv at the centre and falls to 0 at the right edge, so the two
            // boxes form a band that fades out at both ends.
            pt[2].x = x;
            pt[2].y = y - (ty);
            pt[2].z = 0;
            pt[3].x = x + (tx);
            pt[3].y = y - (ty);
            pt[3].z = 0;
            pt[0].x = x;
            pt[0].y = y + (ty);
            pt[0].z = 0;
            pt[1].x = x + (tx);
            pt[1].y = y + (ty);
            pt[1].z = 0;
            col[2].r = 1f; col[2].g = 0f; col[2].b = 0f; col[2].a = vv;
            col[3] = col[2];
            col[0] = col[2];
            col[1] = col[2];
            col[3].a = 0;
            col[1].a = 0;
            SpriteTitle.Insert2DBox(pt, col);
        }
        else
            f = 0.5f;

        SpriteTitle.SetRenderingParametersIndex(2);
        SpriteTitle.Insert2DSprite(new Vector3(x, y, 0), new Color(f, f, f, 1f), spr);

        return (TheJoyScript.TouchZone((int)(x - tx), (int)(y - ty), (int)(tx * 2), (int)(ty * 2)));
    }

    /// <summary>
    /// A touch on the selected button confirms it, and a touch on the other button selects it.
    /// NetRebond blocks further touches until update_rate sees the screen released. Joystick bit 4
    /// selects the left choice, bit 8 the right one, and bit 16 confirms whatever is selected.
    /// </summary>
    static bool ManageNetChoice(int spr1, int spr2, uint Joy)
    {
        bool ret = false;
        bool vv;
        int c = 0;

        vv = drawCHOICE(340, 650, spr1, 0, 128, 32);
        if (vv && !NetRebond)
        {
            NetRebond = true;
            if (NetChoice == 0)
            {
                c = 1;
                ret = true;
            }
            else if (NetChoice != 0)
            {
                c = 2;
                NetChoice = 0;
            }
        }
        vv = drawCHOICE(940, 650, spr2, 1, 128, 32);
        if (vv && !NetRebond)
        {
            NetRebond = true;
            if (NetChoice == 1)
            {
                c = 1;
                ret = true;
            }
            else if (NetChoice != 1)
            {
                c = 2;
                NetChoice = 1;
            }
        }

        if ((Joy & 4) != 0)
        {
            GameController.JoyRebond |= 4;
            if (NetChoice != 0)
            {
                c = 2;
                NetChoice = 0;
            }
        }
        if ((Joy & 8) != 0)
        {
            GameController.JoyRebond |= 8;
            if (NetChoice != 1)
            {
                c = 2;
                NetChoice = 1;
            }
        }
        if ((Joy & 16) != 0)
        {
            c = 1;
            GameController.JoyRebond |= 16;
            ret = true;
        }

        // c records the last event this frame: 1 plays the confirm sound and 2 the move sound.
        switch (c)
        {
            case 1:
                GameController.PlayExtra2D(0, GameController.GCO.SOUND_get_bonus2, 0.5f, 1f);
                break;
            case 2:
                GameController.PlayExtra2D(0, GameController.GCO.SOUND_button, 0.5f, 1f);
                break;
        }

        return ret;
    }

    public static void	update_rate()
    {
        float df = GameController.DeltaTimeFloat;
        uint Joy = GameController.runjoy();

        // When init_rate found no prompt due, the screen exits on its first frame.
        if (SkipMe == true)
        {
            GameController.WantExit = true;
            GameController.SpeedFade = 1f;
            return;
        }

        // The touch lock clears only when nothing touches anywhere on the 1280x800 area.
        if (NetRebond && TheJoyScript.TouchZone(0, 0, 1280, 800) == false)
            NetRebond = false;


        SpriteTitle.SetRenderingParametersIndex(0);
        SpriteTitle.InsertSCRFullScreen(14);

        if ((GameController.WantExit == false)
        && (ManageNetChoice(10 + AJ, 11 + AJ, Joy) == true))
        {
            GameController.WantExit = true;
            GameController.SpeedFade = 1.0f;
            // Only the left choice (0) marks the game as rated and opens the rating page. The
            // right choice just exits, so the prompt can return after the next target.
            if (NetChoice == 0)
            {
                GameController.DataOption.HasRated = true;
                OptionScript.save_operator_options();
                GooglePlayDownloader.RateUs();
            }
        }
    }

    public static void	free_rate()
    {
        // Options are saved and the camera clear mode is restored even when the prompt was
        // skipped. The renderer and textures exist only when it was shown, so those are released
        // only then.
        OptionScript.save_operator_options();
        PauseScript.BackHasBeenPressed = false;
        PauseScript.BackIsExit = false;
        GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;

        if (SkipMe == true)
            return;

        GameObject.DestroyImmediate(SpriteTitle);
        SpriteTitle = null;
        titletex0 = null;
        RateScr = null;
        GameController.FreeAsync = Resources.UnloadUnusedAssets();
    }
}
