/*
 * Runs the tilt-calibration screen as a set of static functions that share static fields.
 * init_calibration loads textures, spawns a sky sphere and builds the sprite renderer, so it must
 * run before anything else. update_calibration runs each frame: it animates the sky and draws the
 * page through DrawCalibrationPage. When TheJoyScript.CalibrationFrameCpt is not positive, it also
 * reads touch and joystick input through CheckInputCalibrationPage, which can start a calibration
 * or request an exit. free_calibration destroys what init created and writes
 * TheJoyScript.CalibrationMatrix into the options before saving them.
 */
using UnityEngine;

public static class CalibrationScript
{
	/// <summary>
	/// Each name after an explicit value counts up by one, so CalibrateNowEN is 84,
	/// CalibrateHalfCircle 91, CalibratePhone 92, YesEN 162, NoEN 163, YesJA 178 and NoJA 179. The
	/// drawing code passes these numbers as plain ints.
	/// </summary>
	private enum CalibrateSprites
	{
		CalibrateHeaderEN = 83,
		CalibrateNowEN,
		CalibrateInProgressEN,
		CalibrateFinishedEN,
		CalibrateHeaderJA,
		CalibrateNowJA,
		CalibrateInProgressJA,
		CalibrateFinishedJA,
		CalibrateHalfCircle,
		CalibratePhone,
		OnlineNetworkHeaderEN = 161,
		YesEN,
		NoEN,
		OnEN,
		OffEN,
		SyncingEN,
		CannotConnectEN,
		RetryEN,
		CancelEN,
		CheckingNewServersEN,
		ValidatingEN,
		NoRankingEN,
		CongratsEN,
		PlayLocalOnlyQuestionEN,
		PendingResultsEN,
		ActivateEN,
		OnlineNetworkHeaderJA,
		YesJA,
		NoJA,
		OnJA,
		OffJA,
		SyncingJA,
		CannotConnectJA,
		RetryJA,
		CancelJA,
		CheckingNewServersJA,
		ValidatingJA,
		NoRankingJA,
		CongratsJA,
		PlayLocalOnlyQuestionJA,
		PendingResultsJA,
		ActivateJA
	}

	private const float CALIBRATE_LERP_PERCENTAGE = 1f;

	/// <summary>
	/// Smoothed copy of TheJoyScript.AnalogDir. Its z component times 90 gives the phone sprite's
	/// angle in degrees, so z = 0.5 draws the phone at 45.
	/// </summary>
	private static Vector3 showingCalibrationDirection = Vector3.zero;

	/// <summary>
	/// Shrinks Japanese label sprites to three quarters in x and y.
	/// </summary>
	private static Vector3 scaleJapaneseSprites = new Vector3(0.75f, 0.75f, 1f);

	private static GameObject SkySphere;

	private static Vector2 SkySphereUV;

	/// <summary>
	/// Reapplied to the sky material every frame by update_calibration.
	/// </summary>
	private static Color SkySphereAjoutColor;

	private static Color SkyColor;

	private static Color SkyColorDest;

	private static Texture2D tex0;

	private static Texture2D tex1;

	private static Texture2D tex2;

	private static Texture2D tex3;

	private static Texture2D tex4;

	private static bool Rebond;

	/// <summary>
	/// Set when a touch picks a line and cleared only once no touch is reported on screen, so one
	/// held touch selects a line at most once.
	/// </summary>
	private static bool touchRebound;

	private static Vector3 CalibratePageCenter = new Vector3(0f, 0f, 1f);

	private static Color[] colors;

	/// <summary>
	/// Reset to 45 on every frame a calibration is running, then counts down to 0. While it is
	/// positive the finished sprite shows, and the two choices stay hidden until it reaches 0.
	/// </summary>
	private static int drawFinishedFrameCount;

	/// <summary>
	/// Pulses the selected line's tint between grey 0.5 and white 1, moving by
	/// lineFadeColorIncrement per second.
	/// </summary>
	private static Color lineFadeColor;

	private static float lineFadeColorIncrement;

	/// <summary>
	/// 0 is the calibrate choice drawn at x 175, 1 is the exit choice drawn at x 1100.
	/// </summary>
	private static int selectedLine;

	private static Color UnselectedLineColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	public static int ButtonX;

	public static int ButtonY;

	public static float ButtonAlpha;

	public static bool ButtonEnable;

	public static bool ButtonRebond;

	private static SpriteRenderer Sprite = null;

	private static SpriteRenderer SpriteUI = null;

	/// <summary>
	/// Vertices 2 and 3 lie on the y edge with alpha c1, vertices 0 and 1 on the y + ty edge with
	/// alpha c2, so the black bar fades along y. Rendering set 5 is untextured and has the lowest
	/// queue, 3995.
	/// </summary>
	private static void gouraud_bar(float x, float y, float tx, float ty, float c1, float c2)
	{
		Vector3[] v = new Vector3[4];
		Color[] c = new Color[4];
		v[2].x = x;
		v[2].y = y;
		v[2].z = 0f;
		v[3].x = x + tx;
		v[3].y = y;
		v[3].z = 0f;
		v[0].x = x;
		v[0].y = y + ty;
		v[0].z = 0f;
		v[1].x = x + tx;
		v[1].y = y + ty;
		v[1].z = 0f;
		c[2].r = 0f;
		c[2].g = 0f;
		c[2].b = 0f;
		c[2].a = c1;
		c[3] = c[2];
		c[0] = c[2];
		c[0].a = c2;
		c[1] = c[0];
		Sprite.SetRenderingParametersIndex(5);
		Sprite.Insert2DBox(v, c);
	}

	public static void init_calibration()
	{
		PauseScript.BackHasBeenPressed = false;
		GameController.VblCounter_Display = 0;
		GameController.VblCounterFloat = 0f;
		GameController.SpeedFade = -0.8f;
		MaterialManager.ResetMaterialManager();
		GameController.TheCamera.transform.position = Vector3.zero;
		GameController.TheCamera.transform.rotation = Quaternion.Euler(0f, 50f, 0f);
		// Only depth is cleared while this screen is up; free_calibration restores SolidColor.
		GameController.TheCamera.camera.clearFlags = CameraClearFlags.Depth;
		tex0 = (Texture2D)Resources.Load("OptionsTexture0", typeof(Texture2D));
		tex1 = (Texture2D)Resources.Load("OptionsTexture1", typeof(Texture2D));
		tex2 = (Texture2D)Resources.Load("OptionsTexture2", typeof(Texture2D));
		tex3 = (Texture2D)Resources.Load("OptionsTexture3", typeof(Texture2D));
		tex4 = (Texture2D)Resources.Load("OptionsTexture4", typeof(Texture2D));
		SkySphere = (GameObject)Object.Instantiate(GameController.GCO.SkySphereLevel0Prefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
		// The starting offset of _BlendTex is kept so update_calibration can scroll it.
		SkySphereUV = SkySphere.renderer.material.GetTextureOffset("_BlendTex");
		Color skySphereColor2 = new Color(0.3803922f, 0.5960785f, 0.9607843f, 1f);
		SkySphere.renderer.material.color = skySphereColor2;
		SkySphereAjoutColor = skySphereColor2;
		// Code picks among these ten sets by index through SetRenderingParametersIndex. Set 0
		// draws textured alpha sprites at queue 3996, and set 5 draws untextured boxes at 3995, so
		// boxes render before sprites.
		SpriteRenderer.RenderingParameters[] p = new SpriteRenderer.RenderingParameters[10];
		p[0].blending = SpriteRenderer.Blending.Alpha;
		p[0].renderQueue = 3996;
		p[0].autoResetList = true;
		p[1].blending = SpriteRenderer.Blending.Alpha;
		p[1].renderQueue = 3997;
		p[1].autoResetList = true;
		p[2].blending = SpriteRenderer.Blending.Alpha;
		p[2].renderQueue = 3998;
		p[2].autoResetList = true;
		p[3].blending = SpriteRenderer.Blending.Alpha;
		p[3].renderQueue = 3999;
		p[3].autoResetList = true;
		p[4].blending = SpriteRenderer.Blending.NoTextureAlpha;
		p[4].renderQueue = 4000;
		p[4].autoResetList = true;
		p[5].blending = SpriteRenderer.Blending.NoTextureAlpha;
		p[5].renderQueue = 3995;
		p[5].autoResetList = true;
		p[6].blending = SpriteRenderer.Blending.NoTextureAlpha;
		p[6].renderQueue = 3996;
		p[6].autoResetList = true;
		p[7].blending = SpriteRenderer.Blending.NoTextureAlpha;
		p[7].renderQueue = 3997;
		p[7].autoResetList = true;
		p[8].blending = SpriteRenderer.Blending.Alpha;
		p[8].renderQueue = 4003;
		p[8].autoResetList = true;
		p[9].blending = SpriteRenderer.Blending.Alpha;
		p[9].renderQueue = 4004;
		p[9].autoResetList = true;
		Sprite = GameController.TheCamera2D.AddComponent<SpriteRenderer>();
		Sprite.Initialize(SpriteRenderer.CameraType.CameraType2D, 256, p, 2);
		Sprite.AddInfo(statSpriteInfo.spriteInfo, new Texture2D[] { GameController.GCO.stattex0, GameController.GCO.stattex1, GameController.GCO.stattex2 });
		Sprite.AddInfo(OptionsSpriteInfo.spriteInfo, new Texture2D[] { tex0, tex1, tex2, tex3, tex4 });
		// Paired with the PreInstallSpriteOverlay(-1) call in free_calibration.
		GameController.GCO.PreInstallSpriteOverlay(1000);
		SpriteUI = GameController.SpriteOverlay;
		Rebond = true;
		touchRebound = false;
		GameController.Joy = 0u;
		GameController.JoyRebond = uint.MaxValue;
		GameController.InitPhaseGameDone = true;
		colors = new Color[4];
		colors[0] = Color.white;
		colors[1] = Color.white;
		colors[2] = Color.white;
		colors[3] = Color.white;
		ButtonEnable = true;
		ButtonAlpha = 0f;
		ButtonRebond = true;
		ButtonX = 1190;
		ButtonY = 710;
		lineFadeColor = Color.white;
		lineFadeColorIncrement = -1f;
		selectedLine = 0;
		// Starts the smoothed direction at the current reading, so the phone sprite does not swing
		// in from zero.
		showingCalibrationDirection = TheJoyScript.AnalogDir;
	}

	/// <summary>
	/// Returns true for a touch on the 96x96 square centred on ButtonX, ButtonY, but only after the
	/// alpha reaches 0.5 and a frame with no touch there has cleared ButtonRebond. A touch already
	/// held when the button appears therefore does not count.
	/// </summary>
	public static bool ManageButton(SpriteRenderer S, int layer, int spr, float tf)
	{
		bool touch = false;
		// Eases toward 1.1 rather than 1 so the clamp below reaches full alpha in finite time.
		ButtonAlpha = Mathf.Lerp(ButtonAlpha, 1.1f, tf * 2f);
		// The low six bits of the frame counter (0 to 63) fold into a triangle wave 0..31..0, then
		// map to 0.5..about 0.98. For example, 40 folds to 23, then 23/32 = 0.71875, then 0.859.
		float temp = (float)(GameController.VblCounter_Display & 0x3F);
		if (temp > 31f)
		{
			temp = 63f - temp;
		}
		temp /= 32f;
		temp = 0.5f + 0.5f * temp;
		if (ButtonAlpha >= 1f)
		{
			ButtonAlpha = 1f;
		}
		if (ButtonAlpha >= 0.5f)
		{
			if (ButtonRebond)
			{
				if (!TheJoyScript.TouchZone(ButtonX - 48, ButtonY - 48, 96, 96))
				{
					ButtonRebond = false;
				}
			}
			else if (TheJoyScript.TouchZone(ButtonX - 48, ButtonY - 48, 96, 96))
			{
				touch = true;
			}
		}
		S.SetRenderingParametersIndex(layer);
		S.Insert2DSprite(new Vector3(ButtonX, ButtonY, 1f), new Color(1f, 1f, 1f, ButtonAlpha * temp), spr);
		return touch;
	}

	public static void update_calibration()
	{
		float deltatime = GameController.DeltaTimeFloat;
		uint joy = GameController.runjoy();
		// The lerp factor is deltatime, so about 1.6 percent of the remaining gap closes per frame
		// at 60 fps.
		showingCalibrationDirection = Vector3.Lerp(showingCalibrationDirection, TheJoyScript.AnalogDir, 1f * deltatime);
		SkySphere.transform.RotateAround(Vector3.up, 0.02f * deltatime);
		SkySphere.renderer.material.SetTextureOffset("_BlendTex", SkySphereUV);
		SkySphere.renderer.material.color = SkySphereAjoutColor;
		// Keeps the scrolling offset within (-1, 0].
		SkySphereUV.x -= deltatime * 0.003f;
		while (SkySphereUV.x <= -1f)
		{
			SkySphereUV.x += 1f;
		}
		// The first bar is fully black at y = -10 and clear at y = 80; the second is clear at 720
		// and black at 810.
		gouraud_bar(-10f, -10f, 1300f, 90f, 1f, 0f);
		gouraud_bar(-10f, 720f, 1300f, 90f, 0f, 1f);
		Sprite.SetRenderingParametersIndex(0);
		bool calibrationRunning = false;
		if (TheJoyScript.CalibrationFrameCpt > 0)
		{
			calibrationRunning = true;
			drawFinishedFrameCount = 45;
		}
		// Decrements after any reset to 45, so the first idle frame draws with 44.
		drawFinishedFrameCount--;
		if (drawFinishedFrameCount < 0)
		{
			drawFinishedFrameCount = 0;
		}
		DrawCalibrationPage(CalibratePageCenter, calibrationRunning, lineFadeColor, UnselectedLineColor);
		if (!calibrationRunning)
		{
			// The call returns false when a line was selected this frame, and that is when the
			// button sound plays.
			bool play_blip_sound = CheckInputCalibrationPage(CalibratePageCenter, joy, ref GameController.JoyRebond, ref touchRebound);
			if (!play_blip_sound)
			{
				GameController.PlayExtra2D(0, GameController.GCO.SOUND_button, 0.5f, 1f);
			}
			// Only b is stepped; g and r copy it. With increment -1 and deltatime 0.016, 1 becomes
			// 0.984. The value hits 0.5 after about half a second and reverses, so a full pulse
			// takes about one second.
			lineFadeColor.r = (lineFadeColor.g = (lineFadeColor.b += lineFadeColorIncrement * deltatime));
			if (lineFadeColor.r >= 1f)
			{
				lineFadeColor.r = (lineFadeColor.g = (lineFadeColor.b = 1f));
				lineFadeColorIncrement = 0f - lineFadeColorIncrement;
			}
			if (lineFadeColor.r <= 0.5f)
			{
				lineFadeColor.r = (lineFadeColor.g = (lineFadeColor.b = 0.5f));
				lineFadeColorIncrement = 0f - lineFadeColorIncrement;
			}
		}
		else
		{
			// During calibration the lines stay white and the next fade starts downward.
			lineFadeColor.r = (lineFadeColor.g = (lineFadeColor.b = 1f));
			lineFadeColorIncrement = -1f;
		}
		// The full 1280x800 area is tested, so touchRebound clears only when TouchZone reports
		// nothing anywhere.
		if (touchRebound)
		{
			bool no_touch = TheJoyScript.TouchZone(0, 0, 1280, 800);
			if (!no_touch)
			{
				touchRebound = false;
			}
		}
	}

	/// <summary>
	/// Each element offsets atPosition and then subtracts the same offset again, so all positions
	/// are relative to the incoming centre. The header treats any Language other than 0 as
	/// Japanese; the other sprites switch only on Language 1.
	/// </summary>
	public static void DrawCalibrationPage(Vector3 atPosition, bool calibrationRunning, Color selectedLineColor, Color unselectedLineColor)
	{
		Sprite.SetRenderingParametersIndex(0);
		SpriteUI.SetRenderingParametersIndex(0);
		atPosition.x += 640f;
		atPosition.y += 60f;
		if (GameController.DataOption.Language == 0)
		{
			Sprite.Insert2DSprite(atPosition, 84);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, 88);
		}
		atPosition.x -= 640f;
		atPosition.y -= 60f;
		// The phone sprite (92) at (690, 375) rotates with the smoothed tilt, while the
		// half-circle sprite (91) at (495, 375) stays fixed; both are drawn grey.
		float angle = showingCalibrationDirection.z * 90f;
		Vector3 scale;
		scale.x = (scale.y = 1.2f);
		scale.z = 1f;
		atPosition.x += 690f;
		atPosition.y += 375f;
		colors[0].r = (colors[0].g = (colors[0].b = 0.5f));
		colors[0].a = 1f;
		Sprite.SetRenderingParametersIndex(0);
		Sprite.Insert2DSprite(atPosition, scale, colors[0], angle, 92);
		atPosition.x -= 690f;
		atPosition.y -= 375f;
		atPosition.x += 495f;
		atPosition.y += 375f;
		Sprite.Insert2DSprite(atPosition, scale, colors[0], 91);
		atPosition.x -= 495f;
		atPosition.y -= 375f;
		// Dividing by 10 and testing the low bit blinks the red in-progress text in ten-frame
		// steps. A counter of 25 gives 2 and draws; 15 gives 1 and skips.
		if (calibrationRunning && ((TheJoyScript.CalibrationFrameCpt / 10) & 1) == 0)
		{
			atPosition.x += 640f;
			atPosition.y += 620f;
			int spriteNumber = 85;
			if (GameController.DataOption.Language == 1)
			{
				spriteNumber = 89;
			}
			colors[0].r = 1f;
			colors[0].g = (colors[0].b = 0f);
			colors[0].a = 1f;
			Sprite.Insert2DSprite(atPosition, scale, colors[0], spriteNumber);
			atPosition.x -= 640f;
			atPosition.y -= 620f;
		}
		if (!calibrationRunning && drawFinishedFrameCount > 0)
		{
			atPosition.x += 640f;
			atPosition.y += 620f;
			int spriteNumber2 = 86;
			if (GameController.DataOption.Language == 1)
			{
				spriteNumber2 = 90;
			}
			colors[0].r = (colors[0].b = 0f);
			colors[0].g = 1f;
			colors[0].a = 1f;
			Sprite.Insert2DSprite(atPosition, scale, colors[0], spriteNumber2);
			atPosition.x -= 640f;
			atPosition.y -= 620f;
		}
		// The two choices appear only after the finished text's 45-frame countdown ends.
		if (!calibrationRunning && drawFinishedFrameCount <= 0)
		{
			atPosition.x += 175f;
			atPosition.y += 700f;
			int spriteID = 162;
			if (GameController.DataOption.Language == 1)
			{
				spriteID = 178;
			}
			DrawSpriteBoxWrapped(atPosition, selectedLineColor, unselectedLineColor, selectedLine == 0, 150f, spriteID);
			atPosition.x -= 175f;
			atPosition.y -= 700f;
			atPosition.x += 1100f;
			atPosition.y += 700f;
			spriteID = 163;
			if (GameController.DataOption.Language == 1)
			{
				spriteID = 179;
			}
			DrawSpriteBoxWrapped(atPosition, selectedLineColor, unselectedLineColor, selectedLine == 1, 150f, spriteID);
			atPosition.x -= 1100f;
			atPosition.y -= 700f;
		}
	}

	public static bool CheckInputCalibrationPage(Vector3 atPosition, uint Joy, ref uint rebound, ref bool touchRebound)
	{
		bool lineChanged = false;
		int beforeLineChange = selectedLine;
		if (!lineChanged)
		{
			atPosition.x += 175f;
			atPosition.y += 700f;
			CheckInputButtonBoxWrapped(atPosition, 0, ref lineChanged, ref touchRebound);
			atPosition.x -= 175f;
			atPosition.y -= 700f;
		}
		if (lineChanged && selectedLine == 0 && beforeLineChange == selectedLine)
		{
			GameController.PlayExtra2D(0, GameController.GCO.SOUND_get_bonus2, 1f, 1f);
			TheJoyScript.CalibrateStart();
		}
		if (!lineChanged)
		{
			atPosition.x += 1100f;
			atPosition.y += 700f;
			CheckInputButtonBoxWrapped(atPosition, 1, ref lineChanged, ref touchRebound);
			atPosition.x -= 1100f;
			atPosition.y -= 700f;
		}
		if (lineChanged && selectedLine == 1 && beforeLineChange == selectedLine)
		{
			GameController.PlayExtra2D(0, GameController.GCO.SOUND_get_bonus2, 1f, 1f);
			GameController.WantExit = true;
			GameController.SpeedFade = 1f;
			ButtonEnable = false;
			// Exit sets WantExit, fades out via SpeedFade 1, disables the button and stops the
			// music.
			GameController.PlayMusic(GameController.MUSIC.MUSIC_none, false);
		}
		if (!lineChanged)
		{
			if ((Joy & 4u) != 0)
			{
				if (selectedLine != 0)
				{
					selectedLine = 0;
					lineChanged = true;
				}
				rebound += 4;
			}
			if ((Joy & 8u) != 0)
			{
				if (selectedLine != 1)
				{
					selectedLine = 1;
					lineChanged = true;
				}
				rebound += 8;
			}
			if ((Joy & 0x10) != 0)
			{
				rebound += 16;
				if (selectedLine == 0)
				{
					GameController.PlayExtra2D(0, GameController.GCO.SOUND_get_bonus2, 1f, 1f);
					TheJoyScript.CalibrateStart();
				}
				// The WantExit test keeps a held confirm from repeating the exit sequence.
				if (selectedLine == 1 && !GameController.WantExit)
				{
					GameController.PlayExtra2D(0, GameController.GCO.SOUND_get_bonus2, 1f, 1f);
					GameController.WantExit = true;
					GameController.SpeedFade = 1f;
					ButtonEnable = false;
					GameController.PlayMusic(GameController.MUSIC.MUSIC_none, false);
				}
			}
		}
		return !lineChanged;
	}

	/// <summary>
	/// When the line is selected, two red gradient boxes 70 units tall are drawn, centred on y by
	/// the 35-unit shift. The first spans x to x + width, and the second spans x - width to x with
	/// the opposite per-vertex alpha pattern, mirroring the first around x. The shared colors array
	/// is overwritten here, as it is in DrawCalibrationPage.
	/// </summary>
	public static void DrawSpriteBoxWrapped(Vector3 atPosition, Color selectedLineColor, Color unselectedLineColor, bool withSelectedLine, float width, int sprId)
	{
		if (withSelectedLine)
		{
			Sprite.SetRenderingParametersIndex(5);
			atPosition.y -= 35f;
			colors[0].r = 1f;
			colors[0].g = 0f;
			colors[0].b = 0f;
			colors[0].a = 1f;
			colors[1].r = 1f;
			colors[1].g = 0f;
			colors[1].b = 0f;
			colors[1].a = 0f;
			colors[2].r = 1f;
			colors[2].g = 0f;
			colors[2].b = 0f;
			colors[2].a = 1f;
			colors[3].r = 1f;
			colors[3].g = 0f;
			colors[3].b = 0f;
			colors[3].a = 0f;
			if (withSelectedLine)
			{
				// Multiplying by the pulsing grey dims the red glow in step with lineFadeColor.
				colors[0] *= selectedLineColor;
				colors[1] *= selectedLineColor;
				colors[2] *= selectedLineColor;
				colors[3] *= selectedLineColor;
			}
			Sprite.Insert2DBox(atPosition.x, atPosition.y, atPosition.z, width, 70f, colors);
			colors[0].r = 1f;
			colors[0].g = 0f;
			colors[0].b = 0f;
			colors[0].a = 0f;
			colors[1].r = 1f;
			colors[1].g = 0f;
			colors[1].b = 0f;
			colors[1].a = 1f;
			colors[2].r = 1f;
			colors[2].g = 0f;
			colors[2].b = 0f;
			colors[2].a = 0f;
			colors[3].r = 1f;
			colors[3].g = 0f;
			colors[3].b = 0f;
			colors[3].a = 1f;
			if (withSelectedLine)
			{
				colors[0] *= selectedLineColor;
				colors[1] *= selectedLineColor;
				colors[2] *= selectedLineColor;
				colors[3] *= selectedLineColor;
			}
			Sprite.Insert2DBox(atPosition.x - width, atPosition.y, atPosition.z, width, 70f, colors);
			atPosition.y += 35f;
		}
		Sprite.SetRenderingParametersIndex(0);
		// The label is white when selected and tinted by unselectedLineColor (0.5 grey) otherwise.
		colors[0].r = (colors[0].g = (colors[0].b = (colors[0].a = 1f)));
		if (!withSelectedLine)
		{
			colors[0] *= unselectedLineColor;
		}
		if (GameController.DataOption.Language == 1)
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, colors[0], sprId);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, colors[0], sprId);
		}
	}

	public static void CheckInputButtonBoxWrapped(Vector3 atPosition, int becomeThisLine, ref bool lineChanged, ref bool touchRebound)
	{
		// The hit box spans 425 by 75, from x - 200 to x + 225 and y - 35 to y + 40 around the
		// label position. Setting touchRebound means a held touch selects only once.
		bool no_touch = TheJoyScript.TouchZone((int)atPosition.x - 200, (int)atPosition.y - 35, 425, 75);
		if (no_touch && !touchRebound)
		{
			touchRebound = true;
			selectedLine = becomeThisLine;
			lineChanged = true;
		}
	}

	public static void free_calibration()
	{
		PauseScript.BackHasBeenPressed = false;
		GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;
		Object.Destroy(SkySphere);
		SkySphere = null;
		GameController.StopMusicNow();
		// Only the SpriteRenderer component is destroyed; the TheCamera2D object it was added to
		// remains.
		Object.Destroy(Sprite);
		Sprite = null;
		SpriteUI = null;
		colors = null;
		GameController.GCO.PreInstallSpriteOverlay(-1);
		tex4 = null;
		tex3 = null;
		tex2 = null;
		tex1 = null;
		tex0 = null;
		GameController.StopAllSFX();
		GameController.DataOption.Calibration = TheJoyScript.CalibrationMatrix;		// la pose calibree est gardee, comme la page des options la garde
		OptionScript.save_operator_options();
		// Runs after the texture fields are nulled, and the resulting AsyncOperation is stored in
		// GameController.FreeAsync.
		GameController.FreeAsync = Resources.UnloadUnusedAssets();
	}
}
