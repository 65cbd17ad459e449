/*
 * Runs the credits screen through three calls made in order. init_credit saves the main light and
 * the time speed, then builds the scene: a dancing robot prefab, four credit pages on a 2D sprite
 * renderer, black fog and lighting, and the credits music. update_credit runs once per frame. It
 * drives a timed light and animation sequence, scrolls the pages upward, draws black fade bars and
 * watches for an exit. free_credit destroys what init_credit created and restores the saved light,
 * time speed, ambient and fog, and the static fields carry state between the three calls.
 */
using UnityEngine;

public static class CreditScript
{
	/// <summary>
	/// Set to true only when the player leaves through the button or input bit 16. When the music
	/// simply ends, update_credit still requests an exit but leaves this false; init_credit resets
	/// it.
	/// </summary>
	public static bool	BreakCredit = false;
		
	/// <summary>
	/// Height the robot is spawned at, and the height it sinks back toward after the dance ends.
	/// </summary>
	private const float BaseY = -16.0f;
		
	private const string ANIME_dance = "dancing";
	private const string ANIME_gameover = "end";
		
	private static bool					Rebond;
	private static SpriteRenderer		Sprite,SpriteUI;
	private static float				CopySpeed;
	private static int					ButtonX,ButtonY;
	private static float				ButtonAlpha;
	private static bool					ButtonEnable,ButtonRebond;
	private static GameObject			RobotDancing;
	private static Color 				CopyLightColor;
	private static Quaternion			CopyLightDir;
	private static float				CopyLightIntensity;
	
	private static Animation			Anime;
	/// <summary>
	/// Seconds since the dance started. SyncPhase is 0 until 8 s, 1 (light warms) until 82.5 s,
	/// then 2 (end animation, robot drifts, light fades); phases only move forward.
	/// </summary>
	private static float				SyncTime;
	private static byte					SyncPhase;
	
	/// <summary>
	/// Robot position captured when phase 2 begins; each frame it is written to the robot and then
	/// eased toward BaseY and FinalZ.
	/// </summary>
	private static Vector3				lastPosDancing;
	private static float				FinalZ;
	/// <summary>
	/// Pixels the credit pages have scrolled; it grows by 40 per second and has no upper limit.
	/// </summary>
	private static float				YScroll;
	
	private static Texture2D			Credit1Scr;
	private static Texture2D			Credit2Scr;
	private static Texture2D			Credit3Scr;
	private static Texture2D			Credit4Scr;	

	/// <summary>
	/// Draws a black rectangle of size tx by ty from (x,y) on rendering slot 5 (untextured alpha).
	/// Alpha is c1 along the y edge and c2 along the y+ty edge, so gouraud_bar(-10,720,1300,84,0,1)
	/// is clear at y 720 and opaque at 804.
	/// </summary>
	private static void gouraud_bar(float x,float y, float tx,float ty,float c1,float c2)
	{
		Vector3[]	Sommet = new Vector3[4];
		Color[]		Color = new Color[4];
		
		Sommet[2].x = x; Sommet[2].y = y; Sommet[2].z = 0.0f;
		Sommet[3].x = x+tx; Sommet[3].y = y; Sommet[3].z = 0.0f;
		Sommet[0].x = x; Sommet[0].y = y+ty; Sommet[0].z = 0.0f;
		Sommet[1].x = x+tx; Sommet[1].y = y+ty; Sommet[1].z = 0.0f;
		
		Color[2].r = 0.0f; Color[2].g = 0.0f; Color[2].b = 0.0f; Color[2].a = c1;
		Color[3] = Color[2];
		Color[0] = Color[2]; Color[0].a = c2;
		Color[1] = Color[0];

        Sprite.SetRenderingParametersIndex(5);
		Sprite.Insert2DBox(Sommet,Color);
	}
	
	/// <summary>
	/// Must run before update_credit, which uses Sprite, RobotDancing and Anime from here without
	/// null checks.
	/// </summary>
	public static void init_credit()
	{

PauseScript.BackHasBeenPressed = false;
global::GameController.InitPhaseGameDone = true;
		
		global::GameController.VblCounter_Display = 0;
		global::GameController.VblCounterFloat = 0;
		global::GameController.SpeedFade= -0.8f;
		global::MaterialManager.ResetMaterialManager();
		
		global::GameController.TheCamera.transform.position = new Vector3(0,0,0);
		global::GameController.TheCamera.transform.rotation = Quaternion.Euler(0,0,0);
        global::GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;

		
		// The light's colour, rotation and intensity are saved for free_credit to put back; the
		// light then starts black and is warmed during phase 1.
		CopyLightColor = global::GameController.MainLight.light.color;
		CopyLightDir = global::GameController.MainLight.light.transform.rotation;
		CopyLightIntensity = global::GameController.MainLight.light.intensity;
		global::GameController.MainLight.light.color = Color.black;
		global::GameController.MainLight.light.transform.rotation = Quaternion.Euler(17,96,10.0f);
		global::GameController.MainLight.light.intensity = 2;

		RenderSettings.ambientLight = Color.black;
		RenderSettings.fogColor = Color.black;
		RenderSettings.fogStartDistance = 0;
		RenderSettings.fogEndDistance = 300;
		RenderSettings.fog = true;
		
		GBCScript.DisplayMemory("credit A");
		RobotDancing = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("DancingRobotPrefab"),new Vector3(-19,BaseY,60),Quaternion.Euler(0,180,0));
		Credit1Scr = (Texture2D) Resources.Load("credit1", typeof(Texture2D));
		Credit2Scr = (Texture2D) Resources.Load("credit2", typeof(Texture2D));
		Credit3Scr = (Texture2D) Resources.Load("credit3", typeof(Texture2D));
		Credit4Scr = (Texture2D) Resources.Load("credit4", typeof(Texture2D));
		GBCScript.DisplayMemory("credit B");

		Anime = RobotDancing.GetComponent<Animation>();

		// dancing loops until phase 2 cross-fades to end, which is set to play through once.
		Anime[ANIME_dance].wrapMode = WrapMode.Loop;
		Anime[ANIME_dance].speed = 1.0f;
		Anime[ANIME_gameover].wrapMode = WrapMode.Clamp;
		Anime[ANIME_gameover].speed = 1.0f;

		
		// Slots 0 to 3 are textured alpha layers at rising queues (0 for the pages, 3 for the
		// button); slot 5 is the untextured layer used by gouraud_bar.
		SpriteRenderer.RenderingParameters[] 	RenderType = new SpriteRenderer.RenderingParameters[6];
		RenderType[0].blending = SpriteRenderer.Blending.Alpha; RenderType[0].renderQueue = 3997; RenderType[0].autoResetList = true;
		RenderType[1].blending = SpriteRenderer.Blending.Alpha; RenderType[1].renderQueue = 3998; RenderType[1].autoResetList = true;
		RenderType[2].blending = SpriteRenderer.Blending.Alpha; RenderType[2].renderQueue = 3999; RenderType[2].autoResetList = true;
		RenderType[3].blending = SpriteRenderer.Blending.Alpha; RenderType[3].renderQueue = 4000; RenderType[3].autoResetList = true;
		RenderType[4].blending = SpriteRenderer.Blending.NoTextureAlpha; RenderType[4].renderQueue = 4001; RenderType[4].autoResetList = true;
		RenderType[5].blending = SpriteRenderer.Blending.NoTextureAlpha; RenderType[5].renderQueue = 3999; RenderType[5].autoResetList = true;

		



		Sprite = GameController.TheCamera2D.AddComponent<SpriteRenderer>();
		Sprite.Initialize(SpriteRenderer.CameraType.CameraType2D, 256, RenderType,2);
		Sprite.AddInfo(statSpriteInfo.spriteInfo,new Texture2D[]{global::GameController.GCO.stattex0,global::GameController.GCO.stattex1,global::GameController.GCO.stattex2});		
		Sprite.AddInfo(credit1TextureInfo.textureInfo,new Texture2D[]{Credit1Scr});		
		Sprite.AddInfo(credit2TextureInfo.textureInfo,new Texture2D[]{Credit2Scr});		
		Sprite.AddInfo(credit3TextureInfo.textureInfo,new Texture2D[]{Credit3Scr});		
		Sprite.AddInfo(credit4TextureInfo.textureInfo,new Texture2D[]{Credit4Scr});		
		
		global::GameController.GCO.PreInstallSpriteOverlay(1000);
		SpriteUI = global::GameController.SpriteOverlay;
        Rebond = true;
		global::GameController.Joy = 0;
		global::GameController.JoyRebond = 0xffffffff;

		// The exit button is offered for every J_Level except 100. With 100, neither the button
		// nor input bit 16 is checked, so only the end of the music closes the credits.
		if (global::GameController.J_Level != 100)
		{
			ButtonEnable = true;
		}
		else
		{
			ButtonEnable = false;
		}
		
		ButtonAlpha = 0;
		ButtonRebond = true;
		ButtonX = 1190;
		ButtonY = 710;
		
		global::GameController.PlayMusic(global::GameController.MUSIC.MUSIC_credit,false);		
		
		// Keeps the current time speed for free_credit and runs the credits at speed 1.
		CopySpeed = GameController.TimeSpeed;
		float f =	1;
		Time.timeScale = f; GameController.TimeSpeed = f; GameController.TimeScaleHasChanged = true;
		

		Anime.Play(ANIME_dance);
		SyncTime = 0;
		SyncPhase = 0;
		
		YScroll = 0;
	
		BreakCredit = false;		

		GBCScript.DisplayMemory("credit C");

	}
	
	
	/// <summary>
	/// Fades the button in, pulses its brightness and draws it on the given layer. It returns true
	/// on a frame when a touch lands in the 96 by 96 square centred on (ButtonX, ButtonY). Touches
	/// count only once alpha reaches 0.5 and only after the square has first been seen untouched.
	/// </summary>
	private static bool ManageButton(SpriteRenderer S,int layer,int spr,float tf)
	{
	bool	rt = false;
	
		ButtonAlpha = Mathf.Lerp(ButtonAlpha,1.1f,tf*2);
		
		// Counter bits 0..63 fold into a triangle wave 0..31, which is mapped to a brightness of
		// 0.5 to about 0.98. For example, 40 folds to 23, giving 0.719 and then 0.859.
		float	Color = (GameController.VblCounter_Display&63);
		
		if (Color > 31) Color = 63-Color;
		Color /=32.0f;
		Color = 0.5f+0.5f*Color;
		
		// Easing toward 1.1 rather than 1 lets the alpha actually cross 1, where it is held.
		if (ButtonAlpha >= 1) ButtonAlpha = 1;
		
		if (ButtonAlpha>=0.5f)
		{
			// A touch already on the button when it becomes active has to lift first, so it cannot
			// trigger the exit.
			if (ButtonRebond)
			{
				if (TheJoyScript.TouchZone(ButtonX-48,ButtonY-48,96,96) == false)
				{
					ButtonRebond = false;
				}
			}
			else
			{
				if (TheJoyScript.TouchZone(ButtonX-48,ButtonY-48,96,96) == true)
				{
					rt = true;
				}
			}
		}
		
		S.SetRenderingParametersIndex(layer);
		S.Insert2DSprite(new Vector3(ButtonX,ButtonY,1),new Color(1,1,1,ButtonAlpha*Color),spr);
		return rt;
	}
	
	
	public static void update_credit()
	{
	float			DTime = GameController.DeltaTimeFloat;
	uint			jpsspad = GameController.runjoy();
		
		SyncTime += DTime;
		if ((SyncTime >= 8)&&(SyncPhase == 0))
		{
			SyncPhase = 1;

		}
		
		// Runs at most once. FinalZ is 20 units further along z than the robot's position at this
		// moment.
		if ((SyncTime >= 82.5f)&&(SyncPhase == 1))
		{
		GameObject	m;

			m = GameController.GetChild(RobotDancing,"mixamorig:Hips");
			lastPosDancing = m.transform.position;
			lastPosDancing.y = RobotDancing.transform.position.y;
			lastPosDancing = RobotDancing.transform.position;
			FinalZ = lastPosDancing.z+20;
			
			SyncPhase = 2;
			
			Anime.CrossFade(ANIME_gameover,0.5f); 
		}
		
		if (SyncPhase == 2)
		{
			// The robot takes last frame's value before this frame's easing. With DTime 0.02 and y
			// at -10, y moves 2% of the gap toward -16, reaching -10.12.
			RobotDancing.transform.position = lastPosDancing;
			lastPosDancing.y = Mathf.Lerp(lastPosDancing.y,BaseY,DTime);
			lastPosDancing.z = Mathf.Lerp(lastPosDancing.z,FinalZ,DTime);
		}
		
		// These blocks run after the phase checks, so a phase change affects lighting in the same
		// frame. Ambient is a grey at a tenth of the light's red; near the warm target (red
		// 225/255) it is about 0.088.
		if (SyncPhase == 1)
		{
		Color	CColor;
		float cc;
		
			
			CColor = global::GameController.MainLight.light.color;
			CColor = Color.Lerp(CColor,new Color32(225,174,57,255),DTime);
			global::GameController.MainLight.light.color = CColor;	
			cc = CColor.r*0.1f; RenderSettings.ambientLight = new Color(cc,cc,cc,1);
			
		}
		if (SyncPhase == 2)
		{
		Color	CColor;
		float cc;
			
			CColor = global::GameController.MainLight.light.color;
			CColor = Color.Lerp(CColor,Color.black,DTime);
			global::GameController.MainLight.light.color = CColor;
			cc = CColor.r*0.1f; RenderSettings.ambientLight = new Color(cc,cc,cc,1);
		}
		

		// Dark bands fade in toward the top and bottom edges of the screen.
		gouraud_bar(-10,-4,1300,90,1,0);
		gouraud_bar(-10,720,1300,84,0,1);
		
		
		Sprite.SetRenderingParametersIndex(0);
		float	PosY = 800;
		int loop;
		float	PosY2;
		
		// Four 800-pixel pages are stacked from y 800 and drawn only while they overlap 0..800,
		// using sprites 83 to 86. After 30 s, YScroll is 1200: page one sits at -400 and page two
		// at 400, and both are visible. The last page leaves once YScroll reaches 4000, which
		// takes 100 s.
		for (loop=0;loop<4;loop++)
		{
			PosY2 = PosY-YScroll;
			if ((PosY2 < 800)&&(PosY2+800>0))
			{
				Sprite.InsertSCRFullScreenZoomRGB(-100,PosY2,83+loop,1.0f,1.0f,new Color(1,1,1,1));
			}
			PosY += 800;
		}
		
		YScroll += DTime*40;
		
		
		if (ButtonEnable)
		{
			if (ManageButton(Sprite,3,52,DTime) || ((jpsspad&16) != 0))
			{
				// The WantExit guard makes the exit start only once even if the button stays
				// pressed.
				if (global::GameController.WantExit == false)
				{
					global::GameController.WantExit = true;
					global::GameController.SpeedFade = 1;
					ButtonEnable = false;
					
					global::GameController.PlayMusic(global::GameController.MUSIC.MUSIC_none,false);				
					BreakCredit = true;
				}
			}
		}
		
		// End of music starts the same fade-out but leaves BreakCredit false.
		if (global::GameController.IsMusicPlaying() == false)
		{
			ButtonEnable = false;
			if (global::GameController.WantExit == false)
			{
				global::GameController.WantExit = true;
				global::GameController.SpeedFade = 1;
				ButtonEnable = false;
			}
		}		
		
	}
	
	/// <summary>
	/// Must pair with init_credit, since it destroys and restores what that call set up.
	/// </summary>
	public static void free_credit()
	{
		
PauseScript.BackHasBeenPressed = false;
		global::GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;
		
		float	v		= CopySpeed;
		Time.timeScale 	= v;
		GameController.TimeSpeed = v;
		GameController.TimeScaleHasChanged = true;
		
		global::GameController.StopMusicNow();
		UnityEngine.Object.DestroyImmediate(Sprite);	Sprite = null;
		SpriteUI = null;
		UnityEngine.Object.DestroyImmediate(RobotDancing);		RobotDancing = null;
		// Clearing these static references lets UnloadUnusedAssets below reclaim the loaded
		// textures.
		Credit1Scr = null;
		Credit2Scr = null;
		Credit3Scr = null;
		Credit4Scr = null;
		Anime = null;
		
		global::GameController.MainLight.light.color = CopyLightColor;
		global::GameController.MainLight.light.transform.rotation = CopyLightDir;
		global::GameController.MainLight.light.intensity = CopyLightIntensity;
		RenderSettings.ambientLight = GameController.OriginalAmbient;
		RenderSettings.fog = false;
		RenderSettings.fogColor = GameController.OriginalFog;

		
		global::GameController.GCO.PreInstallSpriteOverlay(-1);
		global::GameController.StopAllSFX();
		// The unload runs asynchronously; its operation is kept in FreeAsync.
		global::GameController.FreeAsync = Resources.UnloadUnusedAssets();
		
	}

	
}
