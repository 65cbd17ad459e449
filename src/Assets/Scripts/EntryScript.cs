/*
 * Shows the player's new place in the high-score table. init_entry builds a rotating sky sphere
 * and a 2D sprite renderer and picks the local or online table. update_entry draws a header, a
 * four-row window of the table around the player's rank with that row pulsing, black fade bars and
 * an exit button each frame. free_entry destroys what init_entry created and restores the time
 * speed. When NameScript.HeroMadeScore is false, all three do little beyond a few resets, and
 * update_entry asks to exit at once.
 */
using UnityEngine;

public static class EntryScript
{
	private static SpriteRenderer 		Sprite = null,SpriteUI = null;
	private static GameObject			SkySphere=null;
	/// <summary>
	/// Offset of the sky's _BlendTex texture. update_entry reduces x over time and keeps it above
	/// -1.
	/// </summary>
	private static Vector2				SkySphereUV;
	private static Color				SkySphereAjoutColor;
	private static Color				SkyColor;
	private static Color				SkyColorDest;
	
	private static bool					Rebond;
	private static float				CopySpeed;
	private static GameController.HighScore_s[]	highScoreTable;
	/// <summary>
	/// Reused for every row; each component is rewritten before each draw.
	/// </summary>
	private static Color				drawWithColor = Color.white;
	private static Vector3				drawPos = Vector3.zero;
	private static int					ButtonX,ButtonY;
	private static float				ButtonAlpha;
	private static bool					ButtonEnable,ButtonRebond;
	/// <summary>
	/// Brightness of the player's row, bouncing between 0.8 and 1 at 0.7 per second; the
	/// increment's sign carries the direction.
	/// </summary>
	private static float				EntryAlphaValue,EntryAlphaIncrement;
	
	public static void init_entry()
	{
		PauseScript.BackHasBeenPressed = false;
		global::GameController.InitPhaseGameDone = true;
		
		// Without a new score nothing is built. update_entry and free_entry make the same check,
		// so they never touch the unset objects.
		if (NameScript.HeroMadeScore == false) return;

		global::GameController.VblCounter_Display = 0;
		global::GameController.VblCounterFloat = 0;
		global::GameController.SpeedFade= -0.8f;
		global::MaterialManager.ResetMaterialManager();
		
		global::GameController.TheCamera.transform.position = new Vector3(0,0,0);
		global::GameController.TheCamera.transform.rotation = Quaternion.Euler(0,50,0);
        global::GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;
		
		SkySphere = (GameObject) UnityEngine.Object.Instantiate(global::GameController.GCO.SkySphereLevel0Prefab,new Vector3(0,0,0),Quaternion.identity);
		// The starting offset is read so that scrolling continues from the material's own value.
		SkySphereUV = SkySphere.renderer.material.GetTextureOffset("_BlendTex");

			Color	TheColor = new Color(0.38039216f ,0.59607846f ,0.9607843f ,1);
			SkySphere.renderer.material.color = TheColor;
			SkySphereAjoutColor = TheColor;

		
		// Slot 0 draws the header and table, slot 5 (queue 3995, untextured) draws the fade bars,
		// and slot 6 draws the exit button.
		SpriteRenderer.RenderingParameters[] 	RenderType = new SpriteRenderer.RenderingParameters[8];
		RenderType[0].blending = SpriteRenderer.Blending.Alpha; RenderType[0].renderQueue = 3996; RenderType[0].autoResetList = true;
		RenderType[1].blending = SpriteRenderer.Blending.Alpha; RenderType[1].renderQueue = 3997; RenderType[1].autoResetList = true;
		RenderType[2].blending = SpriteRenderer.Blending.Alpha; RenderType[2].renderQueue = 3998; RenderType[2].autoResetList = true;
		RenderType[3].blending = SpriteRenderer.Blending.Alpha; RenderType[3].renderQueue = 3999; RenderType[3].autoResetList = true;
		RenderType[4].blending = SpriteRenderer.Blending.NoTextureAlpha; RenderType[4].renderQueue = 4000; RenderType[4].autoResetList = true;
		RenderType[5].blending = SpriteRenderer.Blending.NoTextureAlpha; RenderType[5].renderQueue = 3995; RenderType[5].autoResetList = true;
		RenderType[6].blending = SpriteRenderer.Blending.Alpha; RenderType[6].renderQueue = 4003; RenderType[6].autoResetList = true;
		RenderType[7].blending = SpriteRenderer.Blending.Alpha; RenderType[7].renderQueue = 4004; RenderType[7].autoResetList = true;

		Sprite = GameController.TheCamera2D.AddComponent<SpriteRenderer>();
		Sprite.Initialize(SpriteRenderer.CameraType.CameraType2D, 256, RenderType,2);
		Sprite.AddInfo(statSpriteInfo.spriteInfo,new Texture2D[]{global::GameController.GCO.stattex0,global::GameController.GCO.stattex1,global::GameController.GCO.stattex2});		
		
		global::GameController.GCO.PreInstallSpriteOverlay(1000);
		SpriteUI = global::GameController.SpriteOverlay;
        Rebond = true;
		global::GameController.Joy = 0;
		global::GameController.JoyRebond = 0xffffffff;
		
		// Local play reads the local table, otherwise the online one; update_entry indexes this
		// array by rank.
		if (GameController.DataOption.LocalPlay == true)
		{
			highScoreTable = GameController.DataHighscoreLocal;
		}
		else
		{
			highScoreTable = GameController.DataHighscore;
		}
		
		ButtonEnable = true;
		ButtonAlpha = 0;
		ButtonRebond = true;
		ButtonX = 1190;
		ButtonY = 710;		
		
		EntryAlphaValue = 1;
		EntryAlphaIncrement = 0.7f;
		
		CopySpeed = GameController.TimeSpeed;
		float	f =	1;
		Time.timeScale = f; GameController.TimeSpeed = f; GameController.TimeScaleHasChanged = true;
		
	}
	
	/// <summary>
	/// Fades in and pulses the button, and returns true on a touch in the 96 by 96 square around
	/// (ButtonX, ButtonY). A touch counts only after alpha reaches 0.5 and the square has first
	/// been released.
	/// </summary>
	public static bool ManageButton(SpriteRenderer S,int layer,int spr,float tf)
	{
	bool	rt = false;
	
		ButtonAlpha = Mathf.Lerp(ButtonAlpha,1.1f,tf*2);
		
		float	Color = (GameController.VblCounter_Display&63);
		
		if (Color > 31) Color = 63-Color;
		Color /=32.0f;
		Color = 0.5f+0.5f*Color;
		
		if (ButtonAlpha >= 1) ButtonAlpha = 1;
		
		if (ButtonAlpha>=0.5f)
		{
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
	
	
	public static void update_entry()
	{
		// update for GAME entry
	float	DTime = GameController.DeltaTimeFloat;
	uint	jpsspad = GameController.runjoy();
		
		// No score: request the fade-out immediately and draw nothing.
		if (NameScript.HeroMadeScore == false)
		{
			GameController.WantExit = true;
			GameController.SpeedFade = 1;
			return;
		}
		
		SkySphere.transform.RotateAround(Vector3.up,0.02f*DTime);
		
		SkySphere.renderer.material.SetTextureOffset("_BlendTex",SkySphereUV);
		SkySphere.renderer.material.color = SkySphereAjoutColor;
		// The texture offset is applied before it changes, so each frame shows last frame's value.
		SkySphereUV.x -= DTime*0.003f;while (SkySphereUV.x <= -1) SkySphereUV.x += 1;
		
		SpriteUI.SetRenderingParametersIndex(0);
		Sprite.SetRenderingParametersIndex(0);
		
		// Header sprite 57 marks the local table and 58 the online one.
		int others = (58);

		if (GameController.DataOption.LocalPlay == true)
		{
			others = (57);
		}

 		Sprite.Insert2DSprite(HighscoreScript.headerSpritePosition,others);
		HighscoreScript.DrawHighScoreTableHeader(Sprite,HighscoreScript.tableHeaderSpritePosition);
		
		// Starts one row above the player, clamped to 0, then moves up until four rows fit. With a
		// 10-entry table and the player at index 9, the start goes from 8 down to 6, showing rows
		// 6 to 9. With the player at 0, the start is 0.
		int	startPos = NameScript.HeroMadeThisPosition;
		int i, j;
		
		startPos--;
		if (startPos < 0) startPos = 0;
		while (startPos+4 > highScoreTable.Length) startPos--;
		j = 0;
		for (i=startPos; i<startPos+4; i++)
		{
			// Only the player's row pulses; other rows are a fixed mid grey.
			if (i == NameScript.HeroMadeThisPosition)
			{
				drawWithColor.r = drawWithColor.g = drawWithColor.b = EntryAlphaValue;
				drawWithColor.a = 1.0f;
			}
			else
			{
				drawWithColor.r = drawWithColor.g = drawWithColor.b = 0.5f;
				drawWithColor.a = 1.0f;
			}
			
			drawPos.x = 0.0f;
			// Rows are 140 pixels apart from y 283, and the rank shown is the index plus one.
			drawPos.y =  283 + 140*j;
			HighscoreScript.DrawHighScoreAtPosition(Sprite,SpriteUI,drawPos,highScoreTable[i],i+1,drawWithColor);
			j++;
		}
		
		// Starting at 1, the first frame goes past 1 and is clamped, so the value first falls
		// toward 0.8 and then bounces; each half swing takes about 0.29 s.
		EntryAlphaValue += EntryAlphaIncrement*DTime;
		if (EntryAlphaValue <= 0.8f)
		{
			EntryAlphaValue= 0.8f;
			EntryAlphaIncrement = -EntryAlphaIncrement;
		}
		if (EntryAlphaValue > 1.0f)
		{
			EntryAlphaValue = 1.0f;
			EntryAlphaIncrement = -EntryAlphaIncrement;
		}
		
		gouraud_bar(-10,-10,1300,90,1,0);
		gouraud_bar(-10,720,1300,90,0,1);
	
		
		if (ButtonEnable)
		{
			// Button or input bit 16 starts the exit once; the WantExit guard ignores repeats.
			if (ManageButton(Sprite,6,52,DTime) || ((jpsspad&16) != 0))
			{
				if (global::GameController.WantExit == false)
				{
					global::GameController.WantExit = true;
					global::GameController.PlayMusic(global::GameController.MUSIC.MUSIC_none,false);				
					global::GameController.SpeedFade = 1;
					ButtonEnable = false;
					global::GameController.PlayMusic(global::GameController.MUSIC.MUSIC_none,false);
				}
			}
		}
		
		
	}
	
	/// <summary>
	/// Repeats the HeroMadeScore check from init_entry, since nothing was created without a score.
	/// </summary>
	public static void free_entry()
	{
		PauseScript.BackHasBeenPressed = false;
		global::GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;
		
		if (NameScript.HeroMadeScore == false) return;
		
		float	v		= CopySpeed;
		Time.timeScale 	= v;
		GameController.TimeSpeed = v;
		GameController.TimeScaleHasChanged = true;
		
		// Destroy removes the objects at the end of the frame, not at once.
		UnityEngine.Object.Destroy(SkySphere); 	SkySphere = null;
		
		global::GameController.StopMusicNow();
		UnityEngine.Object.Destroy(Sprite);	Sprite = null;
		SpriteUI = null;
		highScoreTable = null;
		
		global::GameController.GCO.PreInstallSpriteOverlay(-1);
		global::GameController.StopAllSFX();
		global::GameController.FreeAsync = Resources.UnloadUnusedAssets();
	}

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

}
