/*
 * Runs the title screen in three stages that the game loop calls in order. init_title builds a
 * drifting sky sphere, a 2D overlay renderer and a camera-space renderer holding randomly placed
 * planets, then starts the title music. update_title runs each frame: the logo drops in and
 * shakes, then a four-row menu reads joystick and touch input. free_title destroys what init built
 * and, for rows 0 and 1, starts a game. The static fields carry animation and menu state between
 * these calls, and TitleChoix set during updates decides what free_title does.
 */
using UnityEngine;

public static class TitleScript{
	static GameObject SkySphere;
	/// <summary>
	/// Offset of the material's "_BlendTex" texture, scrolled a little each frame to make the sky
	/// drift.
	/// </summary>
	static Vector2 SkySphereUV;
	/// <summary>
	/// Sky tint. It is set to white*4 for a flash when the logo lands and eases back to the base
	/// blue every frame.
	/// </summary>
	static Color SkySphereAjoutColor;
	
	static Color SkyColor=new Color(Color.black.r,Color.black.g,Color.black.b,0f);
	static Color SkyColorDest=new Color(4.5176468f/15f,07.451372f/15f,14.470589f/15f,1f);
	
	/// <summary>
	/// Rises from 0 to 1 to fade in the logo and shrink it from scale 5 to 1.
	/// </summary>
	static float TitleAlpha=0f;
	/// <summary>
	/// Set to 1 when the logo lands and decays to 0; it scales the ±8 pixel vertical jitter.
	/// </summary>
	static float TitleShake=0f;
	static float TitleWordAlpha=0f;
	
	/// <summary>
	/// Highlighted menu row, 0 to 3.
	/// </summary>
	static int TitleLine=0;
	/// <summary>
	/// While true, touch input is ignored. It is cleared only when no touch is on the screen, so
	/// each touch selection needs a release first.
	/// </summary>
	static bool TitleRebond=true;
	/// <summary>
	/// -1 until a row is confirmed, then the confirmed row.
	/// </summary>
	public static int TitleChoix=-1;
	/// <summary>
	/// Frames counted since the confirmation. It drives the blink cutoff at 30 and the exit after
	/// 45.
	/// </summary>
	static int TitleChoixCpt=0;
	
	static SpriteRenderer SpritePlanet;
	static SpriteRenderer SpriteTitle;
	
	/// <summary>
	/// True when DataOption.J_Level is 0 or more. Otherwise row 0 is dimmed and cannot be
	/// confirmed.
	/// </summary>
	static bool HaveContinue;
	
	static Texture2D titletex0;
	
	/// <summary>
	/// Set when a row is confirmed with the fire button. free_title then sets ControlType to 2.
	/// </summary>
	static bool GameByJoystick; 
	
	//--------------------------------------------------------
	
	static void title_gouraud_bar(float x,float y,float tx,float ty,float c1,float c2){
		Vector3[] PosList=new Vector3[4];
		Color[] ColorList=new Color[4];
		
		PosList[2].x=x; PosList[2].y=y; PosList[2].z=0f;
		PosList[3].x=x+tx; PosList[3].y=y; PosList[3].z=0f;
		PosList[0].x=x; PosList[0].y=y+ty; PosList[0].z=0f;
		PosList[1].x=x+tx; PosList[1].y=y+ty; PosList[1].z=0f;
		
		ColorList[2].r=0f; ColorList[2].g=0f; ColorList[2].b=0f; ColorList[2].a=c1;
		ColorList[3]=ColorList[2];
		ColorList[0]=ColorList[2]; ColorList[0].a=c2;
		ColorList[1]=ColorList[0];
		
		SpriteTitle.SetRenderingParametersIndex(2);
		SpriteTitle.Insert2DBox(PosList,ColorList);
	}
	
	/// <summary>
	/// Draws a red highlight bar as two quads that meet at x=640 and span 2*tx wide and 2*ty tall
	/// around y. Alpha is c1 at the centre line and 0 at both outer ends, so the bar fades
	/// horizontally. The second quad reuses parameter set 2 selected for the first.
	/// </summary>
	static void title_option_bar(float y,float tx,float ty,float c1){
		Vector3[] PosList=new Vector3[4];
		Color[] ColorList=new Color[4];
		
		PosList[2].x=640-tx; PosList[2].y=y-ty; PosList[2].z=0f;
		PosList[3].x=640; PosList[3].y=y-ty; PosList[3].z=0f;
		PosList[0].x=640-tx; PosList[0].y=y+ty; PosList[0].z=0f;
		PosList[1].x=640; PosList[1].y=y+ty; PosList[1].z=0f;
		
		ColorList[2].r=1f; ColorList[2].g=0f; ColorList[2].b=0f; ColorList[2].a=0f;
		ColorList[3]=ColorList[2];
		ColorList[0]=ColorList[2];
		ColorList[1]=ColorList[2];
		ColorList[3].a=c1; ColorList[1].a=c1;
		
		SpriteTitle.SetRenderingParametersIndex(2);
		SpriteTitle.Insert2DBox(PosList,ColorList);
		
		PosList[2].x=640; PosList[2].y=y-ty;	PosList[2].z=0f;
		PosList[3].x=640+tx; PosList[3].y=y-ty; PosList[3].z=0f;
		PosList[0].x=640; PosList[0].y=y+ty;	PosList[0].z=0f;
		PosList[1].x=640+tx; PosList[1].y=y+ty; PosList[1].z=0f;
		
		ColorList[2].r=1f; ColorList[2].g=0f; ColorList[2].b=0f; ColorList[2].a=c1;
		ColorList[3]=ColorList[2];
		ColorList[0]=ColorList[2];
		ColorList[1]=ColorList[2];
		ColorList[3].a=0f; ColorList[1].a=0f;
		
		SpriteTitle.Insert2DBox(PosList,ColorList);
	}
	
	//--------------------------------------------------------
	
	
	public static void init_title(){
		PauseScript.BackHasBeenPressed=false;
		PauseScript.BackIsExit=true;
	
		GameController.VblCounter_Display=0;
		GameController.VblCounterFloat=0f;
		
		// init_title sets a negative fade speed, while every exit path below sets it to 1.
		GameController.SpeedFade=-0.8f;
		
		MaterialManager.ResetMaterialManager();
		
		GameController.TheCamera.transform.position=Vector3.zero;
		GameController.TheCamera.transform.rotation=Quaternion.Euler(0f,50f,0f);
		
		GameController.TheCamera.camera.clearFlags=CameraClearFlags.Skybox;
		
		titletex0=(Texture2D)Resources.Load("titleTexture0",typeof(Texture2D));
		
		SkySphere=((GameObject)Object.Instantiate(GameController.GCO.SkySphereLevel0Prefab, new Vector3(0f,0f,0f), Quaternion.identity));
		
		SkySphereUV=SkySphere.renderer.material.GetTextureOffset("_BlendTex");
		Color AmbientColor=new Color(97f/255f,152f/255f,245f/255f,1f);
		SkySphere.renderer.material.color=AmbientColor;
		SkySphereAjoutColor=AmbientColor;
		
		// Set 0 is for textured sprites and set 2 for the untextured bars. update_title re-inserts
		// every SpriteTitle entry each frame.
		SpriteRenderer.RenderingParameters[] tabRenderingParameters=new SpriteRenderer.RenderingParameters[3];
		tabRenderingParameters[0].blending=SpriteRenderer.Blending.Alpha; tabRenderingParameters[0].renderQueue=4000; tabRenderingParameters[0].autoResetList=true;
		tabRenderingParameters[1].blending=SpriteRenderer.Blending.NoTextureAlpha; tabRenderingParameters[1].renderQueue=4001; tabRenderingParameters[1].autoResetList=true;
		tabRenderingParameters[2].blending=SpriteRenderer.Blending.NoTextureAlpha; tabRenderingParameters[2].renderQueue=3999; tabRenderingParameters[2].autoResetList=true;
		SpriteTitle=GameController.TheCamera2D.AddComponent<SpriteRenderer>();
		SpriteTitle.Initialize(SpriteRenderer.CameraType.CameraType2D,128,tabRenderingParameters,2);
		SpriteTitle.AddInfo(titleSpriteInfo.spriteInfo,new Texture2D[1]{titletex0});
		
		
		if(GameController.LensFlareLight!=null){
			GameController.LensFlareLight.light.enabled=true;
			GameController.LensFlareLight.active=true;
		}
		
		// The planets are inserted only once, below, so this list is not auto-reset, unlike
		// SpriteTitle's.
		SpriteRenderer.RenderingParameters[] tabRenderingParameters2=new SpriteRenderer.RenderingParameters[1];
		tabRenderingParameters2[0].blending=SpriteRenderer.Blending.Alpha; tabRenderingParameters2[0].renderQueue=2002; tabRenderingParameters2[0].autoResetList=false;
		SpritePlanet = GameController.TheCamera.AddComponent<SpriteRenderer>();
		SpritePlanet.Initialize(SpriteRenderer.CameraType.CameraType3DCameraSpace, 8, tabRenderingParameters2, 2);
		SpritePlanet.AddInfo(planets0SpriteInfo.spriteInfo, new Texture2D[1]{GameController.GCO.planetlevel0});
		
		float Angle=30f;
		
		SpritePlanet.SetRenderingParametersIndex(0);
		
		Quaternion TheQuat;
		Vector3 TheDir;
		float TheEchelle;
		int phase;
		
		// Places 7 planets on a fan around the camera. Yaw starts at 30° and grows by 20–40° each
		// step. Height is random in [-0.5,0.5) and pushed 0.2 away from zero before normalising.
		// Distance is 7500–15000. The sprite index 1+(phase&2) gives 1,1,3,3,1,1,3 for phases 0–6.
		for(phase=0;phase<7;phase++){
			TheQuat=Quaternion.AngleAxis(Angle,Vector3.up);
			TheDir=TheQuat*Vector3.forward;
			TheDir.y=UnityEngine.Random.value-0.5f;
			if(TheDir.y>0f){ TheDir.y=TheDir.y+0.2f; }
			if(TheDir.y<0f){ TheDir.y=TheDir.y-0.2f; }
			TheDir.Normalize();
			
			TheEchelle=UnityEngine.Random.value;
			TheEchelle=0.5f+TheEchelle*0.5f;
			TheEchelle=TheEchelle*15000f;
			TheDir=TheDir*TheEchelle;
			
			Angle=Angle+20f+20f*UnityEngine.Random.value;
			
			SpritePlanet.Insert3DSpriteCameraSpace(TheDir,new Vector3(8f,8f,1f),1+(phase&2));
		}

		// Sprite 0 sits at yaw 10°, slightly below the horizon, 12000 away. The lens flare is
		// anchored at 0.9 of that vector, 10800 away, and its light is repositioned from this
		// every update.
		Angle=10f;
		TheQuat=Quaternion.AngleAxis(Angle,Vector3.up);
		TheDir=TheQuat*Vector3.forward;
		TheDir.y=-UnityEngine.Random.value*0.2f;
		TheDir.Normalize();
		
		TheDir=TheDir*12000f;
		
		SpritePlanet.Insert3DSpriteCameraSpace(TheDir,new Vector3(8f,8f,1f),0);
		GameController.LensFlarePosition=TheDir*0.9f;
		
		
		if(GameController.LensFlareLight!=null){
			GameController.LensFlareLight.light.enabled=true;
			GameController.LensFlareLight.active=true;
		}
		
		GameController.PlayMusic(GameController.MUSIC.MUSIC_title,false);
		
		TitleAlpha=0f; TitleShake=0f; TitleWordAlpha=0f; TitleLine=0; TitleRebond=true;
		TitleChoixCpt=0;
		
		// With no saved level, the highlight starts on row 1, because row 0 cannot be confirmed.
		if(GameController.DataOption.J_Level<0){
			TitleLine=1; HaveContinue=false;
		}else{
			HaveContinue=true;
		}
		TitleChoix=-1;
		GameController.PlayExtra2D(0,GameController.GCO.SOUND_missile,0.5f,1f);
		// Sets every bit of JoyRebond, the same mask that update_title ORs each handled button
		// into.
		GameController.Joy=0; GameController.JoyRebond=uint.MaxValue;
		GameController.InitPhaseGameDone=true;
		
		// This clears GameController.J_Level only. The DataOption.J_Level tested above is left
		// unchanged.
		GameController.J_Level=-1;
		
		GameByJoystick=false; 
	}
	
	public static void update_title(){
		
		float DeltaTimeFloat=GameController.DeltaTimeFloat;
		
		uint Joy=GameController.runjoy();
		
		GameController.TheCamera.transform.RotateAround(Vector3.up,-0.015f*DeltaTimeFloat);
		SkySphere.transform.RotateAround(Vector3.up,0.007f*DeltaTimeFloat);
		
		SkySphereAjoutColor=Color.Lerp(SkySphereAjoutColor,new Color(97f/255f,152f/255f,245f/255f,1f),DeltaTimeFloat*2.5f);
		
		// The offset from the previous frame is applied before it is advanced below.
		SkySphere.renderer.material.SetTextureOffset("_BlendTex",SkySphereUV);
		SkySphere.renderer.material.color=SkySphereAjoutColor;
		
		
		SkySphereUV.x=SkySphereUV.x-DeltaTimeFloat*0.003f;
		// Wraps the scroll so the offset stays above -1. For example, -1.002 becomes -0.002.
		while(SkySphereUV.x<=-1f){ SkySphereUV.x=SkySphereUV.x+1f; }
		
		// At TitleAlpha 0 the logo is drawn at scale 5 and its shadow 336 pixels away (16+320).
		// Both converge to scale 1 with a 16 pixel shadow offset as TitleAlpha reaches 1.
		float TheScale=1f+(1f-TitleAlpha)*4f;
		float tick=(1f-TitleAlpha);
		
		float stick;
		// The jitter flips sign on alternate display frames, so the logo shakes ±8*TitleShake
		// pixels.
		if((GameController.VblCounter_Display&1)>0){
			stick=TitleShake*8f;
		}else{
			stick=-TitleShake*8f;
		}
		
		// Dark fades along the top and bottom edges: opaque at y=-10 fading out by y=80, and clear
		// at y=720 growing opaque by y=810.
		title_gouraud_bar(-10f,  -10f,1300f, 90f,1f,0f);
		title_gouraud_bar(-10f,720f,1300f,90f,0f,1f);
		
		SpriteTitle.SetRenderingParametersIndex(0);
			SpriteTitle.Insert2DSprite(new Vector3(640f+16+tick*320f,200f+stick+16+tick*320f,0f),new Vector3(TheScale,TheScale,1f),new Color(0f,0f,0f,0.5f*TitleAlpha),0);
			
			SpriteTitle.Insert2DSprite(new Vector3(640f,200f+stick,0f),new Vector3(TheScale,TheScale,1f),new Color(1f,1f,1f,TitleAlpha),0);
			// Landing happens at most once per init_title, because it is guarded by TitleAlpha<1.
			// At 1.2 per second the fade-in takes about 0.83 s, and at 2 per second the shake then
			// lasts 0.5 s.
			if(TitleAlpha<1f){
				TitleAlpha=TitleAlpha+1.2f*DeltaTimeFloat;
				if(TitleAlpha>=1f){
					TitleAlpha=1f;
					
					TitleShake=1f;
					
					SkySphereAjoutColor=Color.white*4f;
					
					GameController.PlayExtra2D(0,GameController.GCO.SOUND_explo,0.5f,1f);
				}
			}
			if(TitleShake>0f){
				TitleShake=TitleShake-DeltaTimeFloat*2f;
				if(TitleShake<=0f){
					TitleShake=0f;
					
				}
			}
			
			// The menu appears and accepts input only after the logo has landed and stopped
			// shaking.
			if((TitleAlpha>=1f)&&(TitleShake<=0f)){
				
				SpriteTitle.SetRenderingParametersIndex(0);
				SpriteTitle.Insert2DSprite(new Vector3(640f,750f,0f),new Color(1f,1f,1f,TitleWordAlpha),9);
				
				TitleWordAlpha=TitleWordAlpha+DeltaTimeFloat;
				if(TitleWordAlpha>1f){ TitleWordAlpha=1f; }
				
				// Triangle wave with period 1.4 and range 0..1. For example, a counter of 2.5
				// gives 2.5%1.4=1.1, folded to 0.3, divided by 0.7 to get about 0.43. It pulses
				// the highlight bar's alpha.
				float YRatio=(GameController.VblCounterFloat%1.4f);
				if(YRatio>0.7f){ YRatio=1.4f-YRatio; }
				YRatio=YRatio/0.7f;
				
				
				if((TitleRebond)&&(!TheJoyScript.TouchZone(0,0,1280,800))){ TitleRebond=false; }
				
				// Each row is drawn with an (8,8) shadow at half alpha. The sprite index pairs two
				// entries per row selected by Language; for example, row 2 with Language 1 uses
				// index 6.
				for(int phase=0;phase<4;phase++){
					SpriteTitle.SetRenderingParametersIndex(0);
					float ticky=1f;
					if((phase==0)&&(!HaveContinue)){ ticky=0.5f; }
						
					// Before a choice, every row shows. After a choice, only the chosen row shows,
					// blinking on odd frames, and it disappears once TitleChoixCpt reaches 30.
					if((TitleChoix<0)||((phase==TitleChoix)&&((GameController.VblCounter_Display&1)>0)&&(TitleChoixCpt<30))){
						SpriteTitle.Insert2DSprite(new Vector3(640+8,408+80*phase,0f),new Color(0f,0f,0f,TitleWordAlpha*0.5f),(phase*2)+(int)(GameController.DataOption.Language)+1);
						SpriteTitle.Insert2DSprite(new Vector3(640,400+80*phase,0f),new Color(ticky,ticky,ticky,TitleWordAlpha),(phase*2)+(int)(GameController.DataOption.Language)+1);
					}
					
					if((phase==TitleLine)&&(TitleChoix<0)){ title_option_bar(400+80*phase,200,30,YRatio); }
				}
				
				
				int newTitleLine=-1;
				
				float MinDistTouch=4000.0f;
				
				if(TitleChoix<0){
					
					// If down and up are both pressed, up wins because it is tested last. Fire
					// sets the new line to the current one, which the code below treats as a
					// confirmation.
					if((Joy&(uint)Joy_Code.JOY_s_BAS)!=0){
						GameController.JoyRebond|=(uint)Joy_Code.JOY_s_BAS;
						if(TitleLine<3){ newTitleLine=TitleLine+1; }
					}
					if((Joy&(uint)Joy_Code.JOY_s_HAUT)!=0){
						GameController.JoyRebond|=(uint)Joy_Code.JOY_s_HAUT;
						if(TitleLine>0){ newTitleLine=TitleLine-1; }
					}
					
					if((Joy&(uint)Joy_Code.JOY_s_FIRE) !=0){
						GameController.JoyRebond|=(uint)Joy_Code.JOY_s_FIRE;
						newTitleLine=TitleLine;
						// Row 3 is never flagged as a joystick choice.
						if((TitleLine==0)&&(HaveContinue)){ GameByJoystick=true; }
						else if((TitleLine==1)||(TitleLine==2)){ GameByJoystick=true; }
					}
				}
				
				// Picks the row whose 400x80 box centred at (640, 400+80*row) gives the smallest
				// non-negative distance. A touch result overrides any joystick result from this
				// frame.
				if((TitleRebond==false)&&(TitleChoix<0)){
					for(int phase=0;phase<4;phase++){
						
						float dist=TheJoyScript.TouchZoneY(640-200,400+(80*phase)-40,400,80);
						
						if((dist>=0f)&&(dist<MinDistTouch)){ MinDistTouch=dist; newTitleLine=phase; }
					}
				}
				
				// Choosing a different row only moves the highlight and restarts the pulse at its
				// peak (0.7 gives YRatio 1). Choosing the current row again confirms it, unless it
				// is row 0 without a continue.
				if(newTitleLine>=0){
					TitleRebond=true;
					if(newTitleLine!=TitleLine){
						TitleLine=newTitleLine;
						GameController.PlayExtra2D(0,GameController.GCO.SOUND_button,1f,1f);
						GameController.VblCounterFloat=0.7f;
					}else{
						if((TitleLine>=1)||((TitleLine==0)&&(HaveContinue))){
							GameController.PlayExtra2D(0,GameController.GCO.SOUND_get_bonus2,2f,1f);
							GameController.PlayExtra2D(1,GameController.GCO.SOUND_get_bonus2,2f,0.7f);
							TitleChoix=TitleLine;
							
							GameController.PlayMusic(GameController.MUSIC.MUSIC_none,false);
						}
					}
				}
			}
			
		if(GameController.LensFlareLight!=null){
			// Keeps the flare light at the sun sprite's camera-relative position, adding the
			// renderer's offset.
			GameController.LensFlareLight.transform.position=GameController.TheCamera.camera.transform.position+GameController.LensFlarePosition+SpritePlanet.RelCameraPosOffset;
		}
		
		
		if(TitleChoix>=0){ TitleChoixCpt++; }
		
		// The screen exits when the music is no longer playing or on the 46th frame after a
		// choice. The WantExit test ensures the exit is requested only once.
		if((GameController.IsMusicPlaying()==false)&&(GameController.WantExit==false)){
			GameController.WantExit=true;
			GameController.SpeedFade=1f;
		}
		
		if((TitleChoixCpt>45)&&(GameController.WantExit==false)){
			GameController.WantExit=true;
			GameController.SpeedFade=1f;
		}
	}	
	
	public static void free_title(){
		
		PauseScript.BackHasBeenPressed=false;
		PauseScript.BackIsExit=false;
		
		GameController.TheCamera.camera.clearFlags=CameraClearFlags.SolidColor;
		
		// Both SpriteRenderer components are removed here; only the components are destroyed, not
		// the cameras.
		Object.DestroyImmediate(SkySphere);
		SkySphere=null;
		
		GameController.StopMusicNow();
		
		Object.DestroyImmediate(SpriteTitle);
		SpriteTitle=null;
		Object.DestroyImmediate(SpritePlanet);
		SpritePlanet=null;
		
		if(GameController.LensFlareLight!=null){
			GameController.LensFlareLight.light.enabled=false;
			GameController.LensFlareLight.active=false;
		}
		
		if(GameByJoystick){
			GameByJoystick=false;
			GameController.DataOption.ControlType=2;
		}
		
		// Rows 0 and 1 start a game, with true for row 0 and false for row 1. Rows 2 and 3 start
		// nothing here.
		if(TitleChoix==0){
			GameController.Init_Debut_Game(true);
		}
		
		if(TitleChoix==1){
			GameController.Init_Debut_Game(false);
		}
		
		// The texture reference is dropped first so that the unload below can release it. The
		// returned operation is kept in FreeAsync.
		titletex0=null;
		
		GameController.FreeAsync=Resources.UnloadUnusedAssets();
	}
	
}
