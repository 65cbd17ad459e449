/*
 * Shows a static full-screen image for a level or tutorial intro and waits for the player to
 * dismiss it. init_warning resets game state and the camera. It loads a texture chosen by mode and
 * language and adds a SpriteRenderer to the 2D camera. update_warning, called each frame, draws
 * the image. After 30 display frames, it waits for any touch held from before to be released. A
 * new touch or joystick bit 16 then sets WantExit and the fade. free_warning removes the renderer,
 * restores the camera clear mode and starts unloading assets. The static fields are shared by
 * these calls, so the order is init, then update, then free.
 */
using System;
using UnityEngine;

public static class WarningScript
{
	
	// STATIC ATTRIBUTE
	private static bool MyRebond;
	private static SpriteRenderer SpriteTitle;
	private static Texture2D TextureScr;
	private static int TypeResolution = 0;

	                              
	/// <summary>
	/// Language 0 picks the first set of resource names, and any other value picks the set with a
	/// "j" suffix. Modes 0 to 3, 10 to 50 in steps of 10, and 100 to 103 are recognised. Any other
	/// mode leaves TextureScr null.
	/// </summary>
	public static void init_warning(int mode)
	{
		PauseScript.BackHasBeenPressed = false;
		GameController.InitPhaseGameDone = true;
		GameController.VblCounter_Display = 0;
		GameController.SpeedFade = -0.8f;
		MaterialManager.ResetMaterialManager();
		GameController.TheCamera.transform.position = Vector3.zero;
		GameController.TheCamera.transform.rotation = Quaternion.Euler(0, 50, 0);
		// Only depth is cleared while the image is shown. free_warning restores the SolidColor
		// clear mode.
		GameController.TheCamera.camera.clearFlags = CameraClearFlags.Depth;
		TextureScr = null;
		if( GameController.DataOption.Language==0 )
		{
		if (mode==(int)0 ){TextureScr=(Texture2D)Resources.Load("level0A",typeof(Texture2D));}
		if (mode==(int)1 ){TextureScr=(Texture2D)Resources.Load("level0B",typeof(Texture2D));}
		if (mode==(int)2 ){TextureScr=(Texture2D)Resources.Load("level0C",typeof(Texture2D));}
		if (mode==(int)3 ){TextureScr=(Texture2D)Resources.Load("level0D",typeof(Texture2D));}
		if (mode ==(int)10){TextureScr=(Texture2D)Resources.Load("level1",typeof(Texture2D));}
		if (mode ==(int)20){TextureScr=(Texture2D)Resources.Load("level2",typeof(Texture2D));}
		if (mode ==(int)30){TextureScr=(Texture2D)Resources.Load("level3",typeof(Texture2D));}
		if (mode ==(int)40){TextureScr=(Texture2D)Resources.Load("level4",typeof(Texture2D));}
		if( mode==(int)50){TextureScr=(Texture2D)Resources.Load("level5",typeof(Texture2D));}
		if (mode ==(int)100){TextureScr=(Texture2D)Resources.Load("tuto1",typeof(Texture2D));}
		if (mode ==(int)101){TextureScr=(Texture2D)Resources.Load("tuto2",typeof(Texture2D));}
		if (mode ==(int)102){TextureScr=(Texture2D)Resources.Load("tuto3",typeof(Texture2D));}
		if (mode ==(int)103){TextureScr=(Texture2D)Resources.Load("tuto4",typeof(Texture2D));}
		}
		else
		{
		if (mode==(int)0 ){TextureScr=(Texture2D)Resources.Load("level0Aj",typeof(Texture2D));}
		if (mode==(int)1 ){TextureScr=(Texture2D)Resources.Load("level0Bj",typeof(Texture2D));}
		if (mode==(int)2 ){TextureScr=(Texture2D)Resources.Load("level0Cj",typeof(Texture2D));}
		if (mode==(int)3 ){TextureScr=(Texture2D)Resources.Load("level0Dj",typeof(Texture2D));}
		if (mode ==(int)10){TextureScr=(Texture2D)Resources.Load("level1j",typeof(Texture2D));}
		if (mode ==(int)20){TextureScr=(Texture2D)Resources.Load("level2j",typeof(Texture2D));}
		if (mode ==(int)30){TextureScr=(Texture2D)Resources.Load("level3j",typeof(Texture2D));}
		if (mode ==(int)40){TextureScr=(Texture2D)Resources.Load("level4j",typeof(Texture2D));}
		if( mode==(int)50){TextureScr=(Texture2D)Resources.Load("level5j",typeof(Texture2D));}
		if (mode ==(int)100){TextureScr=(Texture2D)Resources.Load("tuto1j",typeof(Texture2D));}
		if (mode ==(int)101){TextureScr=(Texture2D)Resources.Load("tuto2j",typeof(Texture2D));}
		if (mode ==(int)102){TextureScr=(Texture2D)Resources.Load("tuto3j",typeof(Texture2D));}
		if (mode ==(int)103){TextureScr=(Texture2D)Resources.Load("tuto4j",typeof(Texture2D));}
		}
		
		// Sets up three layers with render queues 3999, 4000 and 4001. Each layer's list resets
		// automatically. update_warning draws only on INDEX_TOP.
		SpriteRenderer.RenderingParameters[] p = new SpriteRenderer.RenderingParameters[(int)SpriteRenderer.RenderingParametersIndex.INDEX_MAX];
		p[(int)SpriteRenderer.RenderingParametersIndex.INDEX_TOP].blending = SpriteRenderer.Blending.Alpha;
		p[(int)SpriteRenderer.RenderingParametersIndex.INDEX_TOP].renderQueue = 4000;
		p[(int)SpriteRenderer.RenderingParametersIndex.INDEX_TOP].autoResetList=true;
		
		p[(int)SpriteRenderer.RenderingParametersIndex.INDEX_BOTTOM].blending = SpriteRenderer.Blending.NoTextureAlpha;
		p[(int)SpriteRenderer.RenderingParametersIndex.INDEX_BOTTOM].renderQueue = 4001;
		p[(int)SpriteRenderer.RenderingParametersIndex.INDEX_BOTTOM].autoResetList=true;
		
		p[(int)SpriteRenderer.RenderingParametersIndex.INDEX_FADE].blending = SpriteRenderer.Blending.NoTextureAlpha;
		p[(int)SpriteRenderer.RenderingParametersIndex.INDEX_FADE].renderQueue = 3999;
		p[(int)SpriteRenderer.RenderingParametersIndex.INDEX_FADE].autoResetList=true;
		
		SpriteTitle = GameController.TheCamera2D.AddComponent<SpriteRenderer>();
		SpriteTitle.Initialize(SpriteRenderer.CameraType.CameraType2D, 128,p,2);
		SpriteTitle.AddInfo(level0ATextureInfo.textureInfo,new Texture2D[1]{ TextureScr});
		
		// A touch still held from the previous screen must be released before a new touch counts.
		// The joystick state is reset for the same reason.
		MyRebond = true;
		GameController.Joy = 0;
		GameController.JoyRebond = uint.MaxValue;

		
		
	}

	/// <summary>
	/// Same as init_warning, with the level number used as the mode.
	/// </summary>
	public static void init_show_level(int level)
	{
		init_warning(level);
	}

	
	public static void update_warning()
	{
		float deltatimefloat=GameController.DeltaTimeFloat;
		// Must follow init_warning, because SpriteTitle is created there.
		SpriteTitle.SetRenderingParametersIndex((int)SpriteRenderer.RenderingParametersIndex.INDEX_TOP);
		SpriteTitle.InsertSCRFullScreen(0);
		
		
		uint joy=GameController.runjoy();
		
		// Input is ignored for the first 30 display frames, since init_warning resets the counter
		// to 0.
		if( GameController.VblCounter_Display>30 )
		{
		if( MyRebond )
		{
			// Checks the rectangle from (0, 0) sized 1280 by 800.
			if( !TheJoyScript.TouchZone(0,0,1280,800) )
			{
				MyRebond=false;
			}
		}
		else
		{
			if( TheJoyScript.TouchZone(0,0,1280,800) || (joy&16u)!=0 )
			{
				// WantExit guards the fade so that it is started only once.
				if( !GameController.WantExit )
				{
					GameController.WantExit=true;
					GameController.SpeedFade = 1f;
				}
				
			}
		}
		}
		
	}
	
	
	public static void free_warning()
	{
		PauseScript.BackHasBeenPressed = false;
		//free the SCR
		UnityEngine.Object.DestroyImmediate(SpriteTitle);
		SpriteTitle=null;
		
		GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;
		// Dropping this reference lets the texture be freed by the unload. The pending operation
		// is stored in FreeAsync.
		TextureScr=null;
		
		GameController.FreeAsync = Resources.UnloadUnusedAssets();
	}
	
	
	
	
}
