/*
 * Plays an intro of five pages, each a full-screen picture that slowly zooms, with a text image
 * and its drop shadow on top, a voice comment, then a fade-out before the next page. init_intro
 * loads the textures, builds a 2D sprite renderer on the 2D camera, resets the shared state and
 * forces a time scale of 1. update_intro runs each frame as a two-phase state machine driven by
 * NumeroPage, Phase, Cpt and VarF, then draws the current page. free_intro destroys the renderer,
 * restores the camera clear flags and the saved time scale, and unloads assets, so calls must go
 * init, update repeatedly, then free. Exit is requested by setting GameController.WantExit and
 * SpeedFade, either after the last page or on touch, button or back.
 */
using UnityEngine;

public static class IntroScript
{   
	// Locals
	private static SpriteRenderer SpriteTitle = null;
    
    /// <summary>
    /// Set true in init_intro; while true, touches are ignored, and it clears only once the
    /// 1280x800 zone reports no touch, so a touch still held from the previous screen cannot skip
    /// the intro.
    /// </summary>
    private static bool MyRebond; 
    
    private static Texture2D Intro1Scr = null;
    private static Texture2D Intro2Scr = null;
    private static Texture2D Intro3Scr = null; 
    private static Texture2D Intro4Scr = null; 
    private static Texture2D Intro5Scr = null; 
    
    private static Texture2D Txt1Scr = null;
    private static Texture2D Txt2Scr = null;
    private static Texture2D Txt3Scr = null; 
    private static Texture2D Txt4Scr = null; 
    private static Texture2D Txt5Scr = null; 
    
    /// <summary>
    /// Current page, 0 to 4; picture sprites use this index and text sprites use it plus 5,
    /// matching the AddInfo order in init_intro.
    /// </summary>
    private static int NumeroPage;
    
    /// <summary>
    /// Index 0 is picture brightness, 1 is text alpha, 2 is seconds spent on the current page,
    /// which drives the zoom and the music timing.
    /// </summary>
    private static float[] VarF = new float[4] { 0, 0, 0, 0 } ;
        
	/// <summary>
	/// Queues an opaque black box from x -16 to 1280 and from y to y+96, using rendering set 3, the
	/// untextured one; corners 0 and 1 are the y+96 edge, 2 and 3 the y edge.
	/// </summary>
	private static void affiche_cinema(float y)
	{
		Vector3[] Locs = new Vector3[4];
		Color[] Colo = new Color[4];
		
		Locs[2].x = -16;
		Locs[2].y = y;
		Locs[2].z = 0;
		
		Locs[3].x = 1280;
		Locs[3].y = y;
		Locs[3].z = 0;
		
		Locs[0].x = -16;
		Locs[0].y = y+96;
		Locs[0].z = 0;
		
		Locs[1].x = 1280;
		Locs[1].y = y+96;
		Locs[1].z =0; 
		
		Colo[0].r = 0.0f;
		Colo[0].g = 0.0f;
		Colo[0].b = 0.0f;
		Colo[0].a = 1.0f;
		
		Colo[1] = Colo[0]; 
		Colo[2] = Colo[0]; 
		Colo[3] = Colo[0]; 
		
		SpriteTitle.SetRenderingParametersIndex(3);		
		SpriteTitle.Insert2DBox(Locs, Colo); 		
	}

	//
	// Abordable Zone !
	//  
	
	// Init
	private static float CopySpeed;
	public static void init_intro()
	{
		PauseScript.BackHasBeenPressed = false; 
		GameController.InitPhaseGameDone = true;   
		GameController.VblCounter_Display = 0;  
		GameController.SpeedFade = -0.800f;  
		 
		MaterialManager.ResetMaterialManager(); 
		
		GameController.TheCamera.transform.position = Vector3.zero;
		GameController.TheCamera.transform.rotation = Quaternion.Euler(0, 50, 0);
		
	   	// Only depth is cleared while the intro runs; free_intro puts back SolidColor.
	   	GameController.TheCamera.camera.clearFlags = CameraClearFlags.Depth; 
	   
	   	Intro1Scr = (Texture2D) Resources.Load("intro1", typeof(Texture2D));
	   	Intro2Scr = (Texture2D) Resources.Load("intro2", typeof(Texture2D));
	   	Intro3Scr = (Texture2D) Resources.Load("intro3", typeof(Texture2D));
	   	Intro4Scr = (Texture2D) Resources.Load("intro4", typeof(Texture2D));
	   	Intro5Scr = (Texture2D) Resources.Load("intro5", typeof(Texture2D));
	   	
	   	if(GameController.DataOption.Language==0) 
	   	{ 	
		   	Txt1Scr = (Texture2D) Resources.Load("txt1", typeof(Texture2D));
		   	Txt2Scr = (Texture2D) Resources.Load("txt2", typeof(Texture2D));
		   	Txt3Scr = (Texture2D) Resources.Load("txt3", typeof(Texture2D));
		   	Txt4Scr = (Texture2D) Resources.Load("txt4", typeof(Texture2D));
		   	Txt5Scr = (Texture2D) Resources.Load("txt5", typeof(Texture2D));
	   	}
	   	else 
	   	{ 	
		   	Txt1Scr = (Texture2D) Resources.Load("txt1j", typeof(Texture2D));
		   	Txt2Scr = (Texture2D) Resources.Load("txt2j", typeof(Texture2D));
		   	Txt3Scr = (Texture2D) Resources.Load("txt3j", typeof(Texture2D));
		   	Txt4Scr = (Texture2D) Resources.Load("txt4j", typeof(Texture2D));
		   	Txt5Scr = (Texture2D) Resources.Load("txt5j", typeof(Texture2D));
	   	}


	   	// Set 0 draws the picture and set 1 draws the shadow and the text, each with its own
	   	// render queue so the text sorts after the picture; set 3 has no texture and serves
	   	// affiche_cinema.
	   	SpriteRenderer.RenderingParameters[] Qal = new SpriteRenderer.RenderingParameters[4];
		   	
		Qal[0].blending = SpriteRenderer.Blending.Alpha;
		Qal[0].renderQueue = 3000;
		Qal[0].autoResetList = true;
				
		Qal[1].blending = SpriteRenderer.Blending.Alpha;
		Qal[1].renderQueue = 3001;
		Qal[1].autoResetList = true;

		Qal[2].blending = SpriteRenderer.Blending.Alpha;
		Qal[2].renderQueue = 3002;
		Qal[2].autoResetList = true;	

		Qal[3].blending = SpriteRenderer.Blending.NoTextureAlpha;
		Qal[3].renderQueue = 3002;
		Qal[3].autoResetList = true;					
		
		SpriteTitle = GameController.TheCamera2D.AddComponent<SpriteRenderer>(); 		
		SpriteTitle.Initialize(SpriteRenderer.CameraType.CameraType2D, 128, Qal, 2);
	   	   
	   	// The order of these calls fixes the sprite indices: 0 to 4 for pictures, 5 to 9 for
	   	// texts.
	   	SpriteTitle.AddInfo(intro1TextureInfo.textureInfo, new Texture2D[] { Intro1Scr });		
	   	SpriteTitle.AddInfo(intro2TextureInfo.textureInfo, new Texture2D[] { Intro2Scr });		
	   	SpriteTitle.AddInfo(intro3TextureInfo.textureInfo, new Texture2D[] { Intro3Scr });		
	   	SpriteTitle.AddInfo(intro4TextureInfo.textureInfo, new Texture2D[] { Intro4Scr });		
	   	SpriteTitle.AddInfo(intro5TextureInfo.textureInfo, new Texture2D[] { Intro5Scr });		
	   	SpriteTitle.AddInfo(txt1TextureInfo.textureInfo, new Texture2D[] { Txt1Scr });		
	   	SpriteTitle.AddInfo(txt2TextureInfo.textureInfo, new Texture2D[] { Txt2Scr });		
	   	SpriteTitle.AddInfo(txt3TextureInfo.textureInfo, new Texture2D[] { Txt3Scr });		
	   	SpriteTitle.AddInfo(txt4TextureInfo.textureInfo, new Texture2D[] { Txt4Scr });		
	   	SpriteTitle.AddInfo(txt5TextureInfo.textureInfo, new Texture2D[] { Txt5Scr });		
	   	
	   	MyRebond = true; 
		GameController.Joy = 0; 
		GameController.JoyRebond = 0xFFFFFFFF;
		
	   	NumeroPage = 0; 
	   	
	   	Phase = 0; 
		VarF[0] = 0; 
		VarF[1] = 0; 
		VarF[2] = 0; 
		Cpt = 0; 
		
       	// Kept so free_intro can restore the game's time speed after the intro forced it to 1.
       	CopySpeed = GameController.TimeSpeed;
       
       	float gls_ts = 1.0f;  
       	Time.timeScale = gls_ts;
       	GameController.TimeSpeed = gls_ts; 
       	GameController.TimeScaleHasChanged = true;	   
	}

    // Update
    private static int Phase = 0;
    private static float Delay = 0; 
    private static int Cpt = 0; 
    
	public static void update_intro()
	{       
		float Delta = GameController.DeltaTimeFloat;

		uint Joy = GameController.runjoy();
        
        switch(Phase)
        {
        	case 0:
    		
    			// Counts time on the page in every Cpt state, so zoom and music timing keep
    			// running after the voice starts.
    			VarF[2] += Delta; 
    		
        		// Cpt 0 fades the picture in, 1 means the voice has started and the text fades in,
        		// and 2 means the music has started and the fades stop.
        		if(Cpt==0)
        		{
        			VarF[0] += Delta; 
        			            
                   	// At 60 fps Delta is about 0.0167, so brightness passes 1 after about 60
                   	// frames, or one second; setting Cpt to 1 makes the voice start only once.
                   	if(VarF[0]>1.0f)
                   	{
                   		Cpt = 1;
                   		VarF[0] = 1.0f; 
                   		
                   		if(!GameController.WantExit)
                   		{
	                   		if(GameController.DataOption.Language==0)
	                   		{                   		
	                   			if(NumeroPage==0) GameController.PlayComment(GameController.GCO.IntroVoice1, 1.5f);  
	                   			if(NumeroPage==1) GameController.PlayComment(GameController.GCO.IntroVoice2, 1.5f);  
	                   			if(NumeroPage==2) GameController.PlayComment(GameController.GCO.IntroVoice3, 1.5f); 
	                   			if(NumeroPage==3) GameController.PlayComment(GameController.GCO.IntroVoice4, 1.5f);   
	                   			if(NumeroPage==4) GameController.PlayComment(GameController.GCO.IntroVoice5, 1.5f);       			                   			
	                   		}
	                   		else
	                   		{ 	
	                   			if(NumeroPage==0) GameController.PlayComment(GameController.GCO.IntroVoice1j, 2f);   
	                   			if(NumeroPage==1) GameController.PlayComment(GameController.GCO.IntroVoice2j, 2f);  
	                   			if(NumeroPage==2) GameController.PlayComment(GameController.GCO.IntroVoice3j, 2f); 
	                   			if(NumeroPage==3) GameController.PlayComment(GameController.GCO.IntroVoice4j, 2f);    
	                   			if(NumeroPage==4) GameController.PlayComment(GameController.GCO.IntroVoice5j, 2f);  
	                   		}                   			
                   		}
                   	}
                }
            	if(Cpt==1)
            	{ 
					// Text alpha rises by 0.5 per second and reaches 1 about two seconds after the
					// voice starts, while the picture dims to its floor of 0.8 in 0.4 seconds.
					VarF[1] += Delta*0.5f; 
					VarF[0] -= Delta*0.5f; 
			
					if(VarF[0]<0.8f) VarF[0] = 0.8f; 
				}				
				             
			   	// Music!
			   	if(GameController.DataOption.Language==0)
		       	{                   
					// Music starts once per intro: on page 0 after 8 seconds for language 0,
					// otherwise on page 1 after 14 seconds. By 8 seconds VarF[1] is about 3.5, and
					// drawing clamps it to 1.
					if(NumeroPage==0 && Cpt==1 && VarF[2]>8.0f && !GameController.WantExit) 
					{ 
						GameController.PlayMusic(GameController.MUSIC.MUSIC_intro, false);   
						Cpt = 2; 
					}
				}
				else
				if(NumeroPage==1 && Cpt==1 && VarF[2]>14.0f && !GameController.WantExit) 
				{ 
					GameController.PlayMusic(GameController.MUSIC.MUSIC_introj, false);   
					Cpt = 2; 
				}
				

			   	// Move on once the comment has finished playing
			   	if(Cpt>0 && !GameController.IsPlayingComment()) 
			   	{ 
			   		// Resetting to 0.8 and 1 makes the fade-out start from the levels actually
			   		// shown, because VarF[1] can have grown well past 1.
			   		Phase = 1; 

					VarF[0] = 0.8f; 
					VarF[1] = 1.0f; 
			   	} 					
        	break; 
        	        	
        	case 1:        		
            	// Both fade at one unit per second: the picture goes out in 0.8 seconds and the
            	// text in one second.
            	VarF[0] -= Delta; 
            	VarF[1] -= Delta; 
            					         
	           	if(VarF[0]<0.0f) VarF[0] = 0.0f; 
	           	if(VarF[1]<0.0f) VarF[1] = 0.0f; 
	           	
	           	if(VarF[0]<=0.0f && VarF[1]<=0.0f)
	           	{
	           		// Pages 0 to 3 advance and reset every counter; after page 4 the state stays
	           		// in phase 1 at zero, and the WantExit check requests the exit only once.
	           		if(NumeroPage<(5-1)) { NumeroPage++; VarF[0] = 0; VarF[1] = 0; VarF[2] = 0; Phase = 0; Cpt=0; }
	           		else 
	           		{
						if(!GameController.WantExit)
						{
							GameController.WantExit = true; 
							GameController.SpeedFade = 1.0f; 					
						}
					}
				}
			break; 
		}
			
       	// Stretch grows by 0.005 per second up to 0.25, reached at 50 seconds; for example, at 10
       	// seconds the scale is 1.05 and oi is -32, which keeps the enlarged 1280x800 image
       	// centred, and the extra stretch*500 pushes the picture 25 further left.
       	float Val = VarF[0]; if(Val>1.0f) Val = 1.0f;        	
		float oi,oj; 
       	float stretch = (VarF[2]*0.005f);  
       	if(stretch>0.25f) stretch = 0.25f; 
       	oi = -640.0f*stretch;  
       	oj = -400.0f*stretch; 
       	
       	SpriteTitle.SetRenderingParametersIndex(0);
       	SpriteTitle.InsertSCRFullScreenZoomRGB(oi-stretch*500, oj, NumeroPage, 1.0f+stretch, new Color(Val, Val, Val, 1.0f));		       	
		
		Val = VarF[1]; if(Val>1.0f) Val = 1.0f;        			       	
		// Ombre
		SpriteTitle.SetRenderingParametersIndex(1);
		// The shadow is the text drawn in black at half the text alpha, offset by 4 on both axes,
		// and queued before the text.
		SpriteTitle.InsertSCRFullScreenZoomRGB(oi+4, oj+4, NumeroPage+5, 1.0f+stretch, new Color(0, 0, 0, Val*0.5f));		       			

		// Votre texte avant le film 
		SpriteTitle.InsertSCRFullScreenZoomRGB(oi, oj, NumeroPage+5, 1.0f+stretch, new Color(1.0f, 1.0f, 1.0f, Val)); 
		
		// VblCounter_Display is reset to 0 in init_intro, so input is ignored during the first 91
		// counts.
		if(GameController.VblCounter_Display>90) // We wait a bit to quit...
		{
			if(MyRebond) 
			{ 
				if(!TheJoyScript.TouchZone(0,0,1280,800)) { MyRebond = false; }
	        }
	        else 
			if( TheJoyScript.TouchZone(0,0,1280,800) || (Joy&16)!=0 || PauseScript.BackHasBeenPressed)
			{				
				// Unlike the natural end after the last page, a skip also stops the music and the
				// voice at once.
				if(!GameController.WantExit)
				{
					GameController.WantExit = true; 
					GameController.SpeedFade = 1.0f; 		
					GameController.StopMusicNow();		
					GameController.StopComment();
				}
			}					
		}				
	}

	// Free
	public static void free_intro()
	{
		PauseScript.BackHasBeenPressed = false; 
		
		// Removes the renderer component at once, so nothing is left on the 2D camera.
		Object.DestroyImmediate(SpriteTitle); 
		SpriteTitle = null;

	   	GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor; 	   
	   		
       	// Restores the time speed saved in init_intro.
       	float gls_ts = CopySpeed;
       	Time.timeScale = gls_ts;
       	GameController.TimeSpeed = gls_ts; 
       	GameController.TimeScaleHasChanged = true;       	
		
		if(PauseScript.BackHasBeenPressed) { PauseScript.BackHasBeenPressed = false; }
		
	   	// Dropping these references lets the UnloadUnusedAssets call below release the textures;
	   	// its async operation is stored in GameController.FreeAsync.
	   	Intro1Scr = null; 
	   	Intro2Scr = null; 
	   	Intro3Scr = null; 
	   	Intro4Scr = null; 
	   	Intro5Scr = null; 
	   	
	   	Txt1Scr = null; 
	   	Txt2Scr = null; 
	   	Txt3Scr = null; 
	   	Txt4Scr = null; 
	   	Txt5Scr = null; 
		
		GameController.FreeAsync = Resources.UnloadUnusedAssets();
	}
	
	//
	// End of Abordable Zone ! 
	//
	
}
