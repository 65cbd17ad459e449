/*
 * Runs the end-of-level statistics and rank screen. init_statrank builds a scrolling sky sphere, a
 * 2D sprite layer, a 3D planet layer and five stat lines taken from the hero counters in
 * GameController. update_statrank runs once per frame: a small phase machine slides in and counts
 * up one line at a time, and the bonus points in LocalScore are summed again from scratch while
 * the lines are drawn. The same frame draws the running score, the rank badge and the progress
 * bar, and finally enables a continue button. free_statrank destroys what init created and adds
 * LocalScore to the hero score and ranking, so the static state shared by the three methods
 * expects the call order init, update repeatedly, free.
 */
using UnityEngine;
using System;
public static class StatRankScript
{

    /// <summary>
    /// Created in init_statrank from the level-0 sky prefab and destroyed in free_statrank.
    /// </summary>
    private static GameObject SkySphere = null;
    /// <summary>
    /// Offset of the "_BlendTex" texture, scrolled left every frame and wrapped so it never reaches
    /// -1.
    /// </summary>
    private static Vector2 SkySphereUV;
    /// <summary>
    /// Sky tint eased each frame toward a fixed blue; set to white times 4 on a badge upgrade, so
    /// it flashes and then settles back.
    /// </summary>
    private static Color SkySphereAjoutColor;
    private static Color SkyColor,SkyColorDest;

    private static bool Rebond;
    /// <summary>
    /// Starts at 2560 and eases toward 1080, so the robot sprite slides in from the right.
    /// </summary>
    private static float RobotX;
    private static float ScrZoom;
    /// <summary>
    /// Fade-in factor shared by most sprites, starting at 0 and easing toward 1.
    /// </summary>
    private static float Alpha=0;
    /// <summary>
    /// 0 waits before a line, 1 slides the line in, 2 counts its value up, 3 means all five lines
    /// are done.
    /// </summary>
    private static short Phase;
    /// <summary>
    /// Seconds timer reused by phases 0 and 2.
    /// </summary>
    private static float Cpt;

    /// <summary>
    /// Index 0..4 of the line being animated; rows 0 to CurrentLine are drawn each frame.
    /// </summary>
    private static int CurrentLine;
    /// <summary>
    /// Bonus total, set to zero and then summed again by the draw_line_* methods every frame;
    /// free_statrank adds the last sum to the score.
    /// </summary>
    private static int LocalScore = 0;

    /// <summary>
    /// Centre of the continue button; its touch zone is the 96 by 96 square around this point.
    /// </summary>
    public static int ButtonX,ButtonY;
    public static float ButtonAlpha;
    public static bool ButtonEnable = false;
    /// <summary>
    /// While true, a touch must first leave the button zone before a new touch can count as a
    /// press.
    /// </summary>
    public static bool ButtonRebond=false;
    /// <summary>
    /// Badge sprite offset 0..19, computed as ranking / 50 / 631.
    /// </summary>
    private static int RankBadge;
    /// <summary>
    /// Set to 2 when the badge goes up and eased back to 1 for a pop effect.
    /// </summary>
    private static float RankZoom;
    // ----------------------------------------
    // Sprite Manager


    private static SpriteRenderer Sprite = null;
    /// <summary>
    /// Overlay renderer owned by GameController; free_statrank only clears this reference and does
    /// not destroy it.
    /// </summary>
    private static SpriteRenderer SpriteUI = null;
    private static SpriteRenderer SpritePlanet = null;

    /// <summary>
    /// Four ints per stat line: [i*4] is the animated count, [i*4+1] the target it counts to,
    /// [i*4+2] the total shown.
    /// </summary>
    private static int[] Value = new int[5 * 4];
    /// <summary>
    /// Per-line slide and fade progress from 0 to 1.
    /// </summary>
    private static float[] Offset = new float[5];
    private static int[] ThePoint = new int[5];

    // ---------------------------------------------------------------------------------
    // GOURAUD 

    private static void gouraud_bar(float x, float y, float tx, float ty, float c1, float c2)
    {
        // Draws an untextured black quad whose alpha runs from c1 along edge y to c2 along edge y
        // + ty; it is drawn on layer 5.
        var P = new Vector3[4];
        var C = new Color[4];

        // P[2] and P[3] form the y edge and P[0] and P[1] the y + ty edge, matching the colour
        // order set below.
        P[2].x = x; P[2].y = y; P[2].z = 0;
        P[3].x = x + tx; P[3].y = y; P[3].z = 0;
        P[0].x = x; P[0].y = y + ty; P[0].z = 0;
        P[1].x = x + tx; P[1].y = y + ty; P[1].z = 0;

        C[2].r = C[2].g = C[2].b = 0; C[2].a = c1;
        C[3] = C[2];
        C[0] = C[2]; C[0].a = c2;
        C[1] = C[0];

        Sprite.SetRenderingParametersIndex(5);
        Sprite.Insert2DBox(P, C);
    }

    // ---------------------------------------------------------------------------------
    // INIT

    public static void init_statrank()
    {
        PauseScript.BackHasBeenPressed = false;

        // Frame counters start from zero so that the pulsing effects keyed on VblCounter_Display
        // begin in a known state.
        GameController.VblCounter_Display = 0;
        GameController.VblCounterFloat = 0f;
        GameController.SpeedFade = -0.8f;

        MaterialManager.ResetMaterialManager();
        GameController.TheCamera.transform.position = Vector3.zero;
        GameController.TheCamera.transform.rotation = Quaternion.Euler(0, 50, 0);
        GameController.TheCamera.camera.clearFlags = CameraClearFlags.Skybox;

        // The initial blend offset is kept so update can scroll it from here.
        SkySphere = (GameObject)MonoBehaviour.Instantiate(GameController.GCO.SkySphereLevel0Prefab, new Vector3(0, 0, 0), Quaternion.identity);
        SkySphereUV = SkySphere.renderer.material.GetTextureOffset("_BlendTex");

        SkyColor = GameController.PaletteSky[0];
        SkyColorDest = GameController.PaletteSky[0];

        SkySphere.renderer.material.color = SkySphereAjoutColor = SkyColorDest;


        SpriteRenderer.RenderingParameters[] renderingParamsUI;

        
        // Layers 0 to 3 are textured and alpha-blended at queues 2 to 5; layer 4 (rank bar) and
        // layer 5 (gouraud bands) are untextured.
        renderingParamsUI=new SpriteRenderer.RenderingParameters[6];
        renderingParamsUI[0].blending=SpriteRenderer.Blending.Alpha;
        renderingParamsUI[0].renderQueue=2;
        renderingParamsUI[0].autoResetList=true;
        renderingParamsUI[1].blending=SpriteRenderer.Blending.Alpha;
        renderingParamsUI[1].renderQueue=3;
        renderingParamsUI[1].autoResetList=true;
        renderingParamsUI[2].blending=SpriteRenderer.Blending.Alpha;
        renderingParamsUI[2].renderQueue=4;
        renderingParamsUI[2].autoResetList=true;
        renderingParamsUI[3].blending=SpriteRenderer.Blending.Alpha;
        renderingParamsUI[3].renderQueue=5;
        renderingParamsUI[3].autoResetList=true;
        renderingParamsUI[4].blending=SpriteRenderer.Blending.NoTextureAlpha;
        renderingParamsUI[4].renderQueue=6;
        renderingParamsUI[4].autoResetList=true;
        renderingParamsUI[5].blending=SpriteRenderer.Blending.NoTextureAlpha;
        renderingParamsUI[5].renderQueue=4;
        renderingParamsUI[5].autoResetList=true;


        // Up to 256 sprites drawing from the three stat textures.
        Sprite = GameController.TheCamera2D.AddComponent<SpriteRenderer>();
        Sprite.Initialize(SpriteRenderer.CameraType.CameraType2D, 256, renderingParamsUI, 2);
        Sprite.AddInfo(statSpriteInfo.spriteInfo, new Texture2D[]
        {GameController.GCO.stattex0,GameController.GCO.stattex1,GameController.GCO.stattex2});


        // autoResetList is false on this layer, and the planets are inserted once in this method
        // and never again.
        SpritePlanet = GameController.TheCamera.AddComponent<SpriteRenderer>();
        var renderingParams =new SpriteRenderer.RenderingParameters[1];
        renderingParams[0].blending=SpriteRenderer.Blending.Alpha;
        renderingParams[0].renderQueue=2002;
        renderingParams[0].autoResetList=false;
        SpritePlanet.Initialize(SpriteRenderer.CameraType.CameraType3DCameraSpace, 8, renderingParams, 2);
        SpritePlanet.AddInfo(planets0SpriteInfo.spriteInfo, new Texture2D[]
                             {GameController.GCO.planetlevel0});

        SpritePlanet.SetRenderingParametersIndex(0);
        
        // Places seven planets at increasing yaw starting at 30 degrees, each step 20 to 40
        // degrees; elevation is random but pushed at least 0.2 away from the horizon, and distance
        // is 7500 to 15000 (a random 0.4 gives 0.7 * 15000 = 10500). The sprite index 1 + (j & 2)
        // gives 1, 1, 3, 3, 1, 1, 3.
        float i = 30;
        for (int j = 0; j < 7; j++)
        {
            Quaternion q = Quaternion.AngleAxis(i, Vector3.up);
            Vector3 v = q * Vector3.forward;
            v.y = UnityEngine.Random.value - 0.5f;
            if (v.y > 0) v.y += 0.2f;
            if (v.y < 0) v.y -= 0.2f;
            v.Normalize();
            float f = UnityEngine.Random.value;
            f = 0.5f + (f * 0.5f);
            f *= 15000.0f;
            v *= f;
            i += 20.0f + 20.0f * (UnityEngine.Random.value);
            SpritePlanet.Insert3DSpriteCameraSpace(v, new Vector3(8, 8, 1) , 1 + (j & 2));
        }
        
        // One sprite 0 at yaw 10 degrees, slightly below the horizon and 12000 away; the lens
        // flare is placed at 90% of that position.
        i = 10;
        Quaternion q2 = Quaternion.AngleAxis(i, Vector3.up);
        Vector3 v2 = q2 * Vector3.forward;
        v2.y = - UnityEngine.Random.value * 0.2f;
        v2.Normalize();
        v2 *= 12000.0f;
        
        SpritePlanet.Insert3DSpriteCameraSpace(v2, new Vector3(8, 8, 1), 0);

        GameController.LensFlarePosition = v2 * 0.9f;
        if (GameController.LensFlareLight)
        {
            GameController.LensFlareLight.light.enabled = true;
            GameController.LensFlareLight.active = true;
        }

        // Paired with PreInstallSpriteOverlay(-1) in free_statrank.
        GameController.GCO.PreInstallSpriteOverlay(1000);
        SpriteUI = GameController.SpriteOverlay;

        Rebond = true;
        GameController.Joy = 0;
        GameController.JoyRebond = 0xffffffff;
        GameController.InitPhaseGameDone = true;



        RobotX = 2560;
        ScrZoom = 1;
        Alpha = 0;
        Phase = 0;
        Cpt = 0;
        CurrentLine = 0;

        // Hit counts are clamped to their totals so ratios and percentages never go above 100%.
        if (GameController.Heros_stat_nmi_destroyed > GameController.Heros_stat_nmi_total)
            GameController.Heros_stat_nmi_destroyed = GameController.Heros_stat_nmi_total;
        if (GameController.Heros_stat_bonus_collected > GameController.Heros_stat_bonus_total)
            GameController.Heros_stat_bonus_collected = GameController.Heros_stat_bonus_total;
        if (GameController.Heros_stat_shoot_hit > GameController.Heros_stat_shoot_total)
            GameController.Heros_stat_shoot_hit = GameController.Heros_stat_shoot_total;
        if (GameController.Heros_stat_dodge_ok > GameController.Heros_stat_dodge_total)
            GameController.Heros_stat_dodge_ok = GameController.Heros_stat_dodge_total;

        Value[0] = 0;
        Value[1] = GameController.Heros_stat_nmi_destroyed;
        Value[2] = GameController.Heros_stat_nmi_total;
        Offset[0] = 0;
        ThePoint[0] = GameController.CompenseScore(100);

        Value[4] = 0;
        Value[5] = GameController.Heros_stat_bonus_collected;
        Value[6] = GameController.Heros_stat_bonus_total;
        Offset[1] = 0;
        ThePoint[1] = GameController.CompenseScore(50);

        Value[8] = 0;
        Value[9] = GameController.Heros_stat_shoot_hit;
        Value[10] = GameController.Heros_stat_shoot_total;
        Offset[2] = 0;
        ThePoint[2] = GameController.CompenseScore(100);

        Value[12] = 0;
        Value[13] = GameController.Heros_stat_dodge_ok;
        Value[14] = GameController.Heros_stat_dodge_total;
        Offset[3] = 0;
        ThePoint[3] = GameController.CompenseScore(25);

        Value[16] = 0;
        // The time line uses one unit per 500 of time left, at least 1; its target equals its
        // total, so draw_line_C displays a countdown to zero.
        Value[17] = GameController.Heros_TimeLeft / (500);
        if (Value[17] < 1) Value[17] = 1;
        Value[18] = Value[17];
        Offset[4] = 0;
        // Time points scale with difficulty: level 0 gives 1 per unit.
        ThePoint[4] = 1 + GameController.DataOption.DifficultyLevel;

        LocalScore = 0;

        // Every 631 * 50 = 31550 ranking gives one badge step; for example 63100 gives badge 2,
        // and the result is capped at 19.
        RankBadge = GameController.Heros_Ranking / 50 / 631;
        if (RankBadge > 19) RankBadge = 19;
        RankZoom = 1;

        ButtonEnable = false;
        ButtonAlpha = 0;
        ButtonRebond = true;

        ButtonX = 1190;
        ButtonY = 710;

        GameController.PlayMusic(GameController.MUSIC.MUSIC_victory, false);

    }

    // ---------------------------------------------------------------------------------
    // MANAGE BUTTON

    public static bool ManageButton(SpriteRenderer S, int layer, int spr, float tf)
    {
        // Returns true on a touch inside the button zone, once the button is at least half faded
        // in and any touch held from before has been released.
        bool b = false;
        // The lerp target is 1.1 so the alpha reaches 1 in finite time; it is clamped just below.
        ButtonAlpha = Mathf.Lerp(ButtonAlpha, 1.1f, tf * 2);

        // Triangle wave on the frame counter, giving a pulse between 0.5 and about 1; for example
        // a count of 40 becomes 63 - 40 = 23, then 23 / 32 = 0.72, then 0.86.
        float GlobalAlpha = GameController.VblCounter_Display & 63;
        if (GlobalAlpha > 31) GlobalAlpha = 63 - GlobalAlpha;
        GlobalAlpha /= 32.0f;
        GlobalAlpha = 0.5f + 0.5f * GlobalAlpha;

        if (ButtonAlpha >= 1) ButtonAlpha = 1;

        if (ButtonAlpha >= 0.5f)
        {
            // A touch already on the zone when the button appears is ignored until it lifts.
            if (ButtonRebond)
            {
                if (!TheJoyScript.TouchZone(ButtonX - 48, ButtonY - 48, 96, 96))
                {
                    ButtonRebond = false;
                }
            }
            else
            {
                if (TheJoyScript.TouchZone(ButtonX - 48, ButtonY - 48, 96, 96))
                {
                    b = true;
                }

            }

        }


        S.SetRenderingParametersIndex(layer);
        S.Insert2DSprite(new Vector3(ButtonX, ButtonY, 1), new Color(1, 1, 1, ButtonAlpha * GlobalAlpha), spr);

        return b;
    }

    // ---------------------------------------------------------------------------------

    static void affiche_rank_barre(int nb, int max, float x, float y, float r, float g, float b)
    {
        // Draws a 32-pixel-high bar: a faint full-width background of length max, then a gradient
        // fill of length nb from x.
        var P = new Vector3[4];
        var C = new Color[4];

        P[2].x = x; P[2].y = y; P[2].z = 0;
        P[3].x = x + max; P[3].y = y; P[3].z = 0;
        P[0].x = x; P[0].y = y + 32; P[0].z = 0;
        P[1].x = x + max; P[1].y = y + 32; P[1].z = 0;

        C[0].r = r * 1.0f;
        C[0].g = g * 1.0f;
        C[0].b = b * 1.0f;
        C[0].a = 0.25f;
        C[1] = C[0];
        C[2] = C[0];
        C[3] = C[0];
        Sprite.Insert2DBox(P, C);

        Color col;
        col.a = 0.5f;

        // The strictly largest channel is doubled for the lower-left corner; on ties the blue
        // channel is doubled.
        if (r > g && r > b) { col.r = r * 2; col.g = g; col.b = b; }
        else if (g > r && g > b) { col.r = r; col.g = g * 2; col.b = b; }
        else { col.r = r; col.g = g; col.b = b * 2; }

        // A zero or negative nb draws only the background.
        if (nb > 0)
        {
            P[2].x = x; P[2].y = y; P[2].z = 0;
            P[3].x = x + nb; P[3].y = y; P[3].z = 0;
            P[0].x = x; P[0].y = y + 32; P[0].z = 0;
            P[1].x = x + nb; P[1].y = y + 32; P[1].z = 0;

            C[2] = col;
            C[3].r = r;
            C[3].g = g;
            C[3].b = b;
            C[3].a = 1;
            C[0].r = r * 0.3f;
            C[0].g = g * 0.3f;
            C[0].b = b * 0.3f;
            C[0].a = 1;
            C[1].r = r * 0.3f;
            C[1].g = g * 0.3f;
            C[1].b = b * 0.3f;
            C[1].a = 1;

            Sprite.Insert2DBox(P, C);

        }
    }

    // ---------------------------------------------------------------------------------

    static void draw_number(Vector3 pos,int v,Color col,int basespr,float size_font,short justification)
    {
        // Splits v into decimal digit sprites for values 0 to 99999, dropping leading zeros: 305
        // gives 3, 0, 5 (the inner zero is kept because i > 0).
        var s = new int[5];
        int i = 0;
        int k = 10000;
        for (int j = 0; j < 5; j++)
        {
            int w = v / k;
            if ((w > 0)||(i>0))
                s[i++] = w + basespr;
            v -= (w * k);
            k /= 10;
        }
        // Zero still draws a single 0 digit.
        if (i == 0) s[i++] = 0 + basespr;

        // Justification 0 centres the digits on pos, 1 makes them end at pos, and any other value
        // starts them at pos.
        if (justification == 0) pos.x -= (i * size_font * 0.5f);
        if (justification == 1) pos.x -= (i * size_font);

        for(int j=0;j<i;j++)
        {
            Sprite.Insert2DSprite(pos, col, s[j]);
            pos.x += size_font;
        }

    }

    /// <summary>
    /// Draws a line as "count / total": the label slides in from 600 pixels left as off rises, and
    /// gold points of point * count end at x + 1000.
    /// </summary>
    static void draw_line_A(int spr, float x, float y, float off, int a, int b, int point)
    {
        Color col = new Color(1, 1, 1, off);
        Sprite.SetRenderingParametersIndex(3);
        Sprite.Insert2DSprite(new Vector3(x - 600 * (1 - off), y, 1), col, spr);

        // The count ends at x + 640 where separator sprite 28 sits, and the total starts 32 pixels
        // to its right.
        Vector3 v = new Vector3(x + 640, y, 1);
        Vector3 w=new Vector3(x + 640, y, 1);
        Vector3 u = new Vector3(x + 640 + 32, y, 1);
        
        draw_number(v, a, col, 40, 32, 1);
        Sprite.Insert2DSprite(w, col, 28);
        draw_number(u, b, col, 40, 32, 2);

        // Points follow the animated count, so the score rises as the count goes up.
        int k = point * a;
        LocalScore += k;

        Vector3 z = new Vector3(x + 1000, y, 1);
        col.r = 1; col.g = 0.8f; col.b = 0.2f;
        draw_number(z, k, col, 30, 32, 1);
    }

    static void draw_line_B(int spr, float x, float y, float off, int a, int b, int point)
    {
        Color col = new Color(1, 1, 1, off);
        Sprite.SetRenderingParametersIndex(3);
        Sprite.Insert2DSprite(new Vector3(x - 600 * (1 - off), y, 1), col, spr);

        Vector3 v = new Vector3(x + 640, y, 1);
        Vector3 w=new Vector3(x + 640, y, 1);
              
        int p;
        // Shows an integer percentage, 0 when the total is 0; 37 of 50 gives 74, worth 74 * point.
        if (b>0) p = (a * 100) / b;
        else p=0;
        draw_number(v, p, col, 40, 32, 1);
        Sprite.Insert2DSprite(w, col, 29);

        int k = point * p;
        LocalScore += k;

        Vector3 z = new Vector3(x + 1000, y, 1);
        col.r = 1; col.g = 0.8f; col.b = 0.2f;
        draw_number(z, k, col, 30, 32, 1);

    }

    /// <summary>
    /// Shows the total minus the animated count, centred, so the display counts down to 0 while
    /// points are awarded per unit counted.
    /// </summary>
    static void draw_line_C(int spr, float x, float y, float off, int a, int b, int point)
    {
        Color col = new Color(1, 1, 1, off);
        Sprite.SetRenderingParametersIndex(3);
        Sprite.Insert2DSprite(new Vector3(x - 600 * (1 - off), y, 1), col, spr);

        Vector3 v = new Vector3(x + 640-16, y, 1);

        b = b - a;
        draw_number(v, b, col, 40, 32, 0);

        int k = point * a;
        LocalScore += k;

        Vector3 z = new Vector3(x + 1000, y, 1);
        col.r = 1; col.g = 0.8f; col.b = 0.2f;
        draw_number(z, k, col, 30, 32, 1);


    }

    /// <summary>
    /// Draws the score right-aligned to end at pos.x, 38 pixels per digit, with digit sprites
    /// offset by 13, on layer 0 of the given renderer.
    /// </summary>
    public static void DrawScore(Vector3 pos, int score, Color col, SpriteRenderer sprite)
    {

        int score2, i;
        var digit = new int[8];

        int decal = 10000000;
        score2 = score;
        ushort nbdigit = 0;

        var sc = Vector3.one;

        // Capped to 8 digits to fit the digit buffer.
        if (score2 > 99999999) score2 = 99999999;

        nbdigit = GameController.conv_number(ref digit, 0, score2, decal, false);
        // A score of zero still draws one 0.
        if (nbdigit == 0) digit[nbdigit++] = 0;

        float fpos = 38.0f * nbdigit;
        pos.x = pos.x - fpos;

        sprite.SetRenderingParametersIndex(0);
        for (i = 0; i < nbdigit; i++)
        {
            sprite.Insert2DSprite(pos, col, digit[i] + 13);
            pos.x += 38.0f;
        }


    }

    // ---------------------------------------------------------------------------------
    // UPDATE

    public static void update_statrank()
    {
        float df = GameController.DeltaTimeFloat;
        uint joy = GameController.runjoy();

        Alpha = Mathf.Lerp(Alpha, 1.0f, df );

        // The camera slowly orbits so the planets drift across the view.
        GameController.TheCamera.transform.RotateAround(Vector3.up, -(0.015f) * df);

        // The flare light follows the camera so it stays at the same relative spot as the sun
        // sprite.
        if (GameController.LensFlareLight != null)
            GameController.LensFlareLight.transform.position =
                GameController.TheCamera.camera.transform.position +
                    GameController.LensFlarePosition +
                        SpritePlanet.RelCameraPosOffset;

        SkySphereAjoutColor = Color.Lerp(SkySphereAjoutColor, new Color(0.38039216f, 0.59607846f, 0.9607843f, 1), df * 2.5f);

        SkySphere.renderer.material.SetTextureOffset("_BlendTex", SkySphereUV);
        SkySphere.renderer.material.color = SkySphereAjoutColor;
        // Scrolls left and wraps into (-1, 0].
        SkySphereUV.x -= df * 0.003f;
        while (SkySphereUV.x <= -1) SkySphereUV.x += 1;

        // Overlay GOURAUD

        gouraud_bar(-10, -10, 1300, 90, 1, 0);
        // Dark bands at the top and bottom: the top fades from opaque at y = -10 to clear at 80,
        // the bottom from clear at 720 to opaque at 810.
        gouraud_bar(-10, 720, 1300, 90, 0, 1);


        Sprite.SetRenderingParametersIndex(0);


        // ROBOT
        if ((GameController.VblCounter_Display & 63) < 32)
            ScrZoom = Mathf.Lerp(ScrZoom, 1.2f, df);
        else
            ScrZoom = Mathf.Lerp(ScrZoom, 1, df);
        
        Sprite.SetRenderingParametersIndex(1);
        // Eases toward 1080 at three times the frame delta; the robot is drawn scaled by RankZoom.
        RobotX = Mathf.Lerp(RobotX, 1008 + 72, df * 3);
        Sprite.Insert2DSprite(new Vector3(RobotX, 400, 1), new Vector3(RankZoom, RankZoom, 1), new Color(1, 1, 1, Alpha), 1);

        Sprite.SetRenderingParametersIndex(2);
        Sprite.SetRenderingParametersIndex(3);

        Sprite.Insert2DSprite(new Vector3(640, 70, 1), 0);

        // Phase machine that reveals one stat line at a time.
        switch (Phase)
        {
            case 0:
                Cpt += df;
                // Waits half a second, then plays a whoosh and starts sliding the current line.
                if (Cpt > 0.5f)
                {
                    Cpt = 0;
                    Phase = 1;
                    GameController.PlayExtra2D(0, GameController.GCO.SOUND_fouit2, 0.25f, 0.5f);
                }
                break;

            case 1:
                // The lerp target is 1.1 so the offset reaches 1 in finite time; it then snaps to
                // 1.
                Offset[CurrentLine] = Mathf.Lerp(Offset[CurrentLine], 1.1f, df * 3);
                if (Offset[CurrentLine] >= 1)
                {
                    Offset[CurrentLine] = 1;
                    Phase = 2;
                    Cpt = 0;
                }
                break;

            case 2:
                Cpt += df;
                // Together with the subtraction at the end of this case, the tick sound plays
                // about every 0.2 s while counting.
                if (Cpt > 0.2f) GameController.PlayExtra2D(0, GameController.GCO.SOUND_get_bonus, 0.5f, 1.5f);
                // Counts up by a sixtieth of the target each frame, at least 1, so a line takes
                // about 60 frames; a target of 250 adds 4 per frame.
                int add = Value[CurrentLine * 4 + 1] / 60;
                if (add < 1) add = 1;
                Value[CurrentLine * 4 + 0] += add;
                if (Value[CurrentLine * 4 + 0] >= Value[CurrentLine * 4 + 1])
                {
                    Value[CurrentLine * 4 + 0] = Value[CurrentLine * 4 + 1];
                    // Moves on only after the count is complete and at least 0.2 s of ticking has
                    // passed; after the fifth line the button is enabled.
                    if (Cpt > 0.2f)
                    {
                        if (CurrentLine < 4)
                        {
                            Phase = 0;
                            Cpt = 0;
                            CurrentLine++;
                        }
                        else

                        {
                            Phase = 3;
                            Cpt = 0;
                            ButtonEnable = true;
                        }

                    }
                }

                if (Cpt > 0.2f) Cpt -= 0.2f;
                break;

            case 3:
                break;
        }

        // The bonus is summed again from the visible lines each frame, so it always matches the
        // counts on screen.
        LocalScore = 0;
        float j = 200f;
        // Rows are 64 pixels apart from y = 200: rows 0 and 1 show ratios, rows 2 and 3
        // percentages, row 4 time left; label sprites are 22 to 26.
        for (int i = 0; i < CurrentLine + 1; i++)
        {
            if ((i == 0) || (i == 1))
                draw_line_A(22 + i, 110, j, Offset[i], Value[i * 4], Value[i * 4 + 2], ThePoint[i]);

            if ((i == 2) || (i == 3))
                draw_line_B(22 + i, 110, j, Offset[i], Value[i * 4], Value[i * 4 + 2], ThePoint[i]);

            if (i == 4)
                draw_line_C(22 + i, 110, j, Offset[i], Value[i * 4], Value[i * 4 + 2], ThePoint[i]);

            j += 64;
        }

        // TITRE
        Sprite.SetRenderingParametersIndex(3);
        Sprite.Insert2DSprite(new Vector3(500, 580, 1), new Color(1, 1, 1, Alpha), 27);


        // SCORE

        StatRankScript.DrawScore(new Vector3(1110, 600, 1), GameController.Heros_Score + LocalScore, new Color(1, 1, 1, Alpha), SpriteUI);

        // RANK
        Sprite.Insert2DSprite(new Vector3(140, 720, 1), new Color(1, 1, 1, Alpha), 51);

        RankZoom = Mathf.Lerp(RankZoom, 1, df * 3);
        Sprite.Insert2DSprite(new Vector3(1040, 710, 1), new Vector3(RankZoom, RankZoom, 1), new Color(1, 1, 1, Alpha), 2 + RankBadge);
        Sprite.Insert2DSprite(new Vector3(608, 720, 1), new Color(1, 1, 1, Alpha), 50);

        Sprite.SetRenderingParametersIndex(4);


        // val is the ranking in units of 50 including this screen's bonus, and the badge is
        // recomputed from it; for example 40000 gives val 800, badge 1 and a bar fill of 800 % 631
        // = 169.
        int val = (GameController.Heros_Ranking + LocalScore) / 50;
        int badgenow = (GameController.Heros_Ranking + LocalScore) / 50 / 631;
        if (badgenow > 19) badgenow = 19;
        // Crossing a badge threshold pops the badge, plays two sounds and flashes the sky white.
        if (badgenow > RankBadge)
        {
            RankBadge = badgenow;
            RankZoom = 2;
            GameController.PlayExtra2D(1, GameController.GCO.SOUND_gotcha, 1, 1);
            GameController.PlayExtra2D(2, GameController.GCO.SOUND_glass, 1, 1);
            SkySphereAjoutColor = Color.white * 4;
        }
        // The bar shows progress inside the current badge, 0 to 630 pixels.
        affiche_rank_barre(val % 631, 630, 293, 725, 0.4f, 1, 0.4f);

        if (ButtonEnable)
        {
            // A button press or joy bit 16 starts the exit; the WantExit check makes it run once.
            if (StatRankScript.ManageButton(Sprite, 3, 52, df) ||
                ((joy & 16u) != 0))
            {
                if (GameController.WantExit == false)
                {
                    GameController.WantExit = true;
                    GameController.SpeedFade = 1.0f;
                    ButtonEnable = false;
                    GameController.PlayMusic(GameController.MUSIC.MUSIC_none, false);
                }
            }

        }

    }

    // ---------------------------------------------------------------------------------
    // FREE


    public static void free_statrank()
    {
        // Reverses init_statrank and puts the camera back to a solid-colour clear.
        PauseScript.BackHasBeenPressed = false;

        GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;


        MonoBehaviour.DestroyImmediate(SkySphere); SkySphere = null;


        GameController.StopMusicNow();

        // Both renderers were added as components in init, so they are destroyed here; the overlay
        // goes back through PreInstallSpriteOverlay(-1).
        MonoBehaviour.DestroyImmediate(Sprite); Sprite = null;
        SpriteUI = null;
        MonoBehaviour.DestroyImmediate(SpritePlanet); SpritePlanet = null;


        if (GameController.LensFlareLight)
        {
            GameController.LensFlareLight.light.enabled = false;
            GameController.LensFlareLight.active = false;
        }

        GameController.GCO.PreInstallSpriteOverlay(-1);

        // Adds the bonus from the last drawn frame; it is 0 if update never ran after init.
        GameController.Heros_Score += LocalScore;
        GameController.Heros_Ranking += LocalScore;

        GameController.StopAllSFX();

        // Keeps the asynchronous unload operation in GameController.
        GameController.FreeAsync = Resources.UnloadUnusedAssets();
    }
}
