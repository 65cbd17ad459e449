/*
 * Drives a loading screen. Each frame it polls a native OBB download task and shows either a Pong
 * mini-game with a four-digit LED readout or a layered progress bar. Once the task reports -1, it
 * asks the Java side whether the OBB was just installed. If so, it shows a message sprite and
 * waits for Escape to quit; otherwise it shows a rotating emblem and loads scene 1 asynchronously.
 * All drawing goes through SpriteRenderer, where a rendering-parameter index is selected before
 * each insert. Wish_Exit carries the native task state from frame to frame.
 */
using UnityEngine;
using System.Collections;

public class PongScript : MonoBehaviour
{
	public Shader blendingNoneShader ;
	public Shader blendingAdditiveShader ;
	public Shader blendingSubtractiveShader ;
	public Shader blendingAlphaShader ;
	public Shader blendingNoTextureAdditiveShader ;
	public Shader blendingNoTextureAlphaShader ;	
	public GameObject emblemPrefab ;
	
	public AudioClip blip ;
	public AudioClip plop ;
	AudioSource audioSource ;
	
	Color		myWhite 			= new Color( 1.0f,1.0f,1.0f,1.0f);
	Color		myGray1				= new Color( 0.8f,0.8f,0.8f,1.0f);
	Color		myGray2				= new Color( 0.3f,0.3f,0.3f,1.0f);
	Color		myBlack				= new Color( 0.0f,0.0f,0.0f,1.0f);
	Color		myRed				= new Color( 1.0f,0.0f,0.0f,1.0f);

	Vector3		progressBarPos				= new Vector3( 345.0f,332.0f+45.0f,1.0f) ;
	Vector3		progressBarWithEmblemPos	= new Vector3( 345.0f,635.0f,1.0f) ;	
	
	/// <summary>
	/// Sprite index 0, or 1 on a Japanese system; the wait-exit picture uses this value plus 2, so
	/// each language gets its own pair.
	/// </summary>
	int							LoaderSprite;
	/// <summary>
	/// Seconds timer that drives the blinking loader sprite.
	/// </summary>
	float						CptLoader;
		
	/// <summary>
	/// CarloLoader is set once the level load has started, so the coroutine starts only once.
	/// CarloWaitExit freezes the screen on the install message. HardExit stops all updating after
	/// Quit is called.
	/// </summary>
	bool						CarloLoader;
	bool						CarloWaitExit;
	bool						HardExit;
	
	public Texture2D			LoaderTexture;
	
	
	/// <summary>
	/// Held as a struct field, so init must be called on pongVariables itself; calling it on a copy
	/// would drop the new arrays.
	/// </summary>
	struct PONGVARS
	{
		public int[]			playerScore;
		public Vector3[]		paddlePosition;
		public float			PosTYPong;
		public Vector3			ballPosition;
		public float			PongDifficulty;
		public int				PongBallDir;
		public int				UseHumainCpt;
		
		public void init()
		{
			playerScore = new int[2];
			paddlePosition = new Vector3[2];
		}
	} ;
	
	PONGVARS pongVariables ;
	/// <summary>
	/// Virtual-space y of the most recent touch, kept so the paddle keeps easing toward it after
	/// the finger lifts.
	/// </summary>
	float		LastTouchY ;
	
	SpriteRenderer spriteRenderer ;
	
	/// <summary>
	/// Native task state: 0 at start, replaced each frame by ObbDownloadTaskFcn's return value.
	/// Once it is -1, polling stops for good.
	/// </summary>
	int Wish_Exit ;
	/// <summary>
	/// Per-frame fade step and current fade amount. Awake sets the step to zero, so gere_fade draws
	/// nothing unless the step is changed.
	/// </summary>
	float		Pas_Fade ;
	float		Current_Fade ;
	
	void Awake()
	{
		// Keeps the display awake during a possibly long download.
		Screen.sleepTimeout = SleepTimeout.NeverSleep ;
		
		// Must run before the first Update, which reads the score and paddle arrays that init_pong
		// allocates.
		init_pong() ;
		init_pong_partie() ;
		
		Wish_Exit = 0 ;
		Pas_Fade = 0.0f ;
		Current_Fade = 0.0f ;
		
		modePong = true;
		colors = new Color[4];
		asyncLoad = null;
		www = null;
		for (int i = 0; i < 4; ++i)
			colors[i] = Color.white;
	
		if (Application.systemLanguage == SystemLanguage.Japanese)
			LoaderSprite = 1 ;
		else
			LoaderSprite = 0 ;
		
		CptLoader = 0.0f ;
		
		// Nine layers with increasing render queues 4000 to 4008, so higher indices draw on top.
		// Only index 5 is textured alpha, which the loader sprites need.
		SpriteRenderer.RenderingParameters[] 	renderingParameters	 = new SpriteRenderer.RenderingParameters[9];
		renderingParameters[0].blending = SpriteRenderer.Blending.NoTextureAlpha; renderingParameters[0].renderQueue = 4000; renderingParameters[0].autoResetList = true;
		renderingParameters[1].blending = SpriteRenderer.Blending.NoTextureAlpha; renderingParameters[1].renderQueue = 4001; renderingParameters[1].autoResetList = true;
		renderingParameters[2].blending = SpriteRenderer.Blending.NoTextureAlpha; renderingParameters[2].renderQueue = 4002; renderingParameters[2].autoResetList = true;
		renderingParameters[3].blending = SpriteRenderer.Blending.NoTextureAlpha; renderingParameters[3].renderQueue = 4003; renderingParameters[3].autoResetList = true;
		renderingParameters[4].blending = SpriteRenderer.Blending.NoTextureAlpha; renderingParameters[4].renderQueue = 4004; renderingParameters[4].autoResetList = true;
		renderingParameters[5].blending = SpriteRenderer.Blending.Alpha; renderingParameters[5].renderQueue = 4005; renderingParameters[5].autoResetList = true;
		renderingParameters[6].blending = SpriteRenderer.Blending.NoTextureAlpha; renderingParameters[6].renderQueue = 4006; renderingParameters[6].autoResetList = true;
		renderingParameters[7].blending = SpriteRenderer.Blending.NoTextureAlpha; renderingParameters[7].renderQueue = 4007; renderingParameters[7].autoResetList = true;
		renderingParameters[8].blending = SpriteRenderer.Blending.NoTextureAdditive; renderingParameters[8].renderQueue = 4008; renderingParameters[8].autoResetList = true;
		
		
		spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
		spriteRenderer.Initialize(SpriteRenderer.CameraType.CameraType2D,1024,renderingParameters,2);
		// The first AddInfo registers the loader sprite set with LoaderTexture; Insert2DSprite
		// indices refer to it.
		spriteRenderer.AddInfo(loadersprSpriteInfo.spriteInfo,new Texture2D[1]{LoaderTexture});
		spriteRenderer.AddInfo();
		spriteRenderer.AddInfo();
		spriteRenderer.AddInfo();
		spriteRenderer.AddInfo();
		spriteRenderer.AddInfo();
		spriteRenderer.AddInfo();
		spriteRenderer.AddInfo();
		spriteRenderer.AddInfo();
		
		// The emblem is created at the origin and stays hidden until the level load begins.
		emblemObject = (GameObject)Instantiate(
            emblemPrefab,
            new Vector3(0.0f, 0.0f, 0.0f),
            Quaternion.identity);
  
		emblemObjectRenderer = emblemObject.GetComponent<MeshRenderer>();
		emblemObjectRenderer.enabled = false;
		
		// Listening starts and the install flag is cleared before Update first reads it.
		GooglePlayDownloader.StartListening() ;
		GooglePlayDownloader.ResetObbWasJustInstalled() ;
		
		audioSource = gameObject.AddComponent<AudioSource>();
	
		CarloLoader = false ;
		CarloWaitExit = false ;
		HardExit = false ;
	}
	
	/// <summary>
	/// Loads the scene at build index 1 and waits in the coroutine until the operation finishes.
	/// </summary>
	protected IEnumerator CoroutineLoadLevel()
	{
		AsyncOperation toto =
        Application.LoadLevelAsync(1);

		yield return toto;
    }
	
	void Update () 
	{
		float PercentLoading = 0.0f ;
		
		// Every frame starts on layer 0, because drawing helpers switch layers and the early
		// returns below skip any switch back.
		spriteRenderer.SetRenderingParametersIndex(0) ;
		
		if( HardExit )
			return ;
		
		// Spins the emblem about its Y axis at 30 degrees per second.
		if( emblemObjectRenderer.enabled )
			emblemObjectRenderer.transform.Rotate(new Vector3(0,30f*Time.deltaTime,0));	
		
		if( Wish_Exit != -1 )
			Wish_Exit = NativeCalls.ObbDownloadTaskFcn(Wish_Exit) ;
	
		if( Wish_Exit != -1 )
		{
			// Bit 0x40000000 of the task state chooses Pong mode over the plain progress bar.
			modePong = (Wish_Exit&0x40000000)!=0 ;
			
			// The low 16 bits hold progress in units of 1/10000. For example, 5000 gives 0.5.
			int perc = Wish_Exit & 65535 ;
			
			PercentLoading = perc/10000f;
		}
		else
		{
			modePong = false ;
			
			if( www != null )
				PercentLoading = www.progress ;
			
			// When both are set, asyncLoad's progress wins because it is assigned last.
			if( asyncLoad != null )
				PercentLoading = asyncLoad.progress ;
		}		
		
		if( modePong )
		{
			// Scales to a four-digit value: 0.5 gives (int)4999.5 = 4999. The clamp matters
			// because 16 bits allow up to 6.5535, which would index past the ten LED digits.
			int GroLoading = (int)(PercentLoading*9999) ;
			
			if( GroLoading > 9999 )
				GroLoading = 9999 ;
			if( GroLoading < 0 )
				GroLoading = 0 ;			
			
			draw_led_number(1000.0f,133.0f,GroLoading,40.0f,myRed) ;
			gere_pong() ;
			
			
			spriteRenderer.SetRenderingParametersIndex(5) ;			
			
			// Wraps the timer into [0, 1). The sprite shows while it is at or above 0.4, so it is
			// visible 60% of each second.
			CptLoader+=(Time.deltaTime) ;
			if( CptLoader >= 1.0f )
				CptLoader-=1.0f ;
			
			if( CptLoader >= 0.4f )
				spriteRenderer.Insert2DSprite(new Vector3(100,40,0),LoaderSprite) ;
			
			spriteRenderer.SetRenderingParametersIndex(0) ;			
		}
		else
		{		
			if( !CarloLoader && !CarloWaitExit )
			{
				// The emblem position is used only in the frame where the task first reports -1.
				// After that, CarloLoader or CarloWaitExit stops the bar.
				if( Wish_Exit != -1 )
					DrawProgressBar(progressBarPos,myWhite,PercentLoading) ;
				else
					DrawProgressBar(progressBarWithEmblemPos,myWhite,PercentLoading) ;
			}
		}
		
		gere_fade() ;
		
		
		// Draws the install message, and the early return keeps the load decision below from
		// running again.
		if( CarloWaitExit )
		{
			spriteRenderer.SetRenderingParametersIndex(5) ;			
			
			CptLoader+=(Time.deltaTime) ;			
		
			spriteRenderer.Insert2DSprite(new Vector3(640,400,0),LoaderSprite+2) ;
			
			spriteRenderer.SetRenderingParametersIndex(0) ;
			
			// On Android, Unity reports the back button as KeyCode.Escape. HardExit keeps Quit
			// from being called twice.
			if( Input.GetKey(KeyCode.Escape) && !HardExit )
			{
				HardExit = true ;
				Application.Quit() ;
			}
			
			return ;
		}
		
		if( Wish_Exit == -1 )
		{
			// Off Android this is always 0, so the level-load branch is taken.
			if( GooglePlayDownloader.GetObbWasJustInstalled() == 1 )
			{
				CarloWaitExit = true ;
				
				GooglePlayDownloader.StopListening() ;

				emblemObjectRenderer.enabled = false ;
			}			
			else
			{
				emblemObjectRenderer.enabled = true ;			
				
				// The CarloLoader guard makes StopListening and the coroutine run on just the
				// first frame after -1.
				if( !CarloLoader )
				{
					GooglePlayDownloader.StopListening() ;
					string	filePath = GooglePlayDownloader.GetMainOBBPath() ;
					
					CarloLoader = true ;
					StartCoroutine(CoroutineLoadLevel());
				}
			}
		}
	}
	
	/// <summary>
	/// Seven-segment masks for digits 0 to 9, read by draw_led. Bit 0 is the top bar, bits 1 and 2
	/// the upper left and right sides, bit 3 the middle bar, bits 4 and 5 the lower sides and bit 6
	/// the bottom bar. For example, 0x24 sets bits 2 and 5, lighting both right sides to form a 1.
	/// </summary>
	static byte[] led_data = new byte[] { 
		0x77,  // 0 1110111
		0x24,  // 1 0100100
		0x5D,  // 2 1011101
		0x6D,  // 3 1101101
		0x2E,  // 4 0101110
		0x6B,  // 5 1101011
		0x7B,  // 6 1111011
		0x25,  // 7 0100101
		0x7F,  // 8 1111111
		0x6F   // 9 1101111
	} ;
	
	void PlayPlop()
	{
	}	

	void PlayBlip()
	{
	}	
	
	/// <summary>
	/// Draws four stacked boxes on layers 1 to 4 so each sits above the one before: a black shadow
	/// offset by 3, a 600x46 grey frame, a 590x36 black well inset by 5, and a fill whose width is
	/// 590 times perc. Every colour is tinted by withColor.
	/// </summary>
	void DrawProgressBar(Vector3 atPosition, Color withColor, float perc)
	{
		spriteRenderer.SetRenderingParametersIndex(1) ;		
		
		
		atPosition.x+=3.0f ;
		atPosition.y+=3.0f ;
		colors[0].r=colors[0].g=colors[0].b=0.0f ;
		colors[0].a = 1.0f ;
		colors[0] *= withColor ;		
		spriteRenderer.Insert2DBox(atPosition.x,atPosition.y,atPosition.z,600.0f,46.0f,colors[0]);
		atPosition.x-=3.0f ;
		atPosition.y-=3.0f ;
		
		
		// The frame is drawn at the original position, so the shadow shows 3 units below and to
		// the right.
		spriteRenderer.SetRenderingParametersIndex(2) ;		
		colors[0].r=colors[0].g=colors[0].b=0.627451f ;
		colors[0].a = 1.0f ;		
		colors[0] *= withColor ;		
		spriteRenderer.Insert2DBox(atPosition.x,atPosition.y,atPosition.z,600.0f,46.0f,colors[0]);
		
		
		spriteRenderer.SetRenderingParametersIndex(3) ;		
		atPosition.x+=5.0f ;
		atPosition.y+=5.0f ;
		colors[0].r=colors[0].g=colors[0].b=0.0f ;
		colors[0].a = 1.0f ;
		colors[0] *= withColor ;		
		spriteRenderer.Insert2DBox(atPosition.x,atPosition.y,atPosition.z,590.0f,36.0f,colors[0]);
		atPosition.x-=5.0f ;
		atPosition.y-=5.0f ;		
		
		spriteRenderer.SetRenderingParametersIndex(4) ;		
		atPosition.x+=5.0f ;
		atPosition.y+=5.0f ;		
		// At zero progress no fill box is drawn at all.
		float PosX = 590.0f*perc ;
		if( PosX > 0.0f )
		{
			colors[0].r=0.0f ; colors[0].g=0.0f ; colors[0].b=1.0f ;			
			colors[0].a = 1.0f ;	
			
			// Per-vertex colours: two stay blue, and two gain green in proportion to the fill
			// fraction. At 50% their green is 0.5, so the gradient brightens as the bar grows.
			colors[1].r=0.0f* PosX/590.0f ; colors[1].g=1.0f * PosX/590.0f; colors[1].b=1.0f ;			
			colors[1].a = 1.0f ;			
			
			colors[2].r=0.0f ; colors[2].g=0.0f ; colors[2].b=1.0f ;			
			colors[2].a = 1.0f ;	
			
			colors[3].r=0.0f* PosX/590.0f ; colors[3].g=1.0f * PosX/590.0f; colors[3].b=1.0f ;			
			colors[3].a = 1.0f ;			
			
			colors[0] *= withColor ;
			colors[1] *= withColor ;
			colors[2] *= withColor ;
			colors[3] *= withColor ;
			
			spriteRenderer.Insert2DBox(atPosition.x,atPosition.y,atPosition.z,PosX,36.0f,colors);
		}
		atPosition.x-=5.0f ;
		atPosition.y-=5.0f ;		
	}

	/// <summary>
	/// The ball leaving past x 0 scores for the right player. Scores are capped at 99 to fit two
	/// LED digits, and the ball is served again.
	/// </summary>
	void check_point_left()
	{
		if( pongVariables.ballPosition.x < 0.0f )
		{
			
			pongVariables.playerScore[1]++ ;
			PlayPlop();
			if( pongVariables.playerScore[1] > 99 )
				pongVariables.playerScore[1] = 99 ;
			init_pong_partie() ;
		}
	}
	
	void check_point_right()
	{
		// The field is 1280 units wide; passing the right edge scores for the left player.
		if( pongVariables.ballPosition.x > 1280.0f )
		{
			pongVariables.playerScore[0]++ ;
			PlayPlop();
			if( pongVariables.playerScore[0] > 99 )
				pongVariables.playerScore[0] = 99 ;
			init_pong_partie() ;
		}
	}
	
	/// <summary>
	/// Both paddles move first, the ball moves second, and everything is drawn last, all on layer
	/// 0. The left paddle's AI yields to touch control.
	/// </summary>
	void gere_pong()
	{
		gere_pong_humain();
		gere_pong_computer2();
		gere_pong_computer();
		
		move_ball_pong() ;
		
		draw_pong_score(528.0f,133.0f,pongVariables.playerScore[0],40,myWhite) ;
		draw_pong_score(704.0f,133.0f,pongVariables.playerScore[1],40,myWhite) ;
		
		spriteRenderer.SetRenderingParametersIndex(0) ;
	
		// Centre net, then the top and bottom walls at y 150 and 783, which match the paddle
		// clamps.
		spriteRenderer.Insert2DBox(637.0f,0.0f,1.0f, 6.0f,783.0f,myGray2) ;
		
		spriteRenderer.Insert2DBox(25.0f,150.0f,1.0f, 1229.0f, 13.0f, myGray1) ;
		spriteRenderer.Insert2DBox(25.0f,783.0f,1.0f, 1229.0f, 13.0f, myGray1) ;
		
		// The ball is a 14x14 box, offset so its position sits inside it.
		spriteRenderer.Insert2DBox(pongVariables.ballPosition.x-6.0f, pongVariables.ballPosition.y-4.0f, 1.0f, 14.0f, 14.0f, myWhite) ;		

		spriteRenderer.Insert2DBox(pongVariables.paddlePosition[0].x,pongVariables.paddlePosition[0].y-pongVariables.PosTYPong,1.0f, 13.0f, pongVariables.PosTYPong*2.0f, myWhite ) ;
		
		// The left paddle extends right from its x and the right paddle extends left from its x.
		// Each is 13 wide and twice PosTYPong tall.
		spriteRenderer.Insert2DBox(pongVariables.paddlePosition[1].x-13.0f, pongVariables.paddlePosition[1].y-pongVariables.PosTYPong, 1.0f, 13.0f, pongVariables.PosTYPong*2.0f, myWhite) ;
	}
	
	/// <summary>
	/// Darkens the whole screen on layer 7, above the game layers. For example, with a step of 0.25
	/// the fade runs 0.25, 0.5, 0.75, 1.0; at 1.25 it passes 1.1, is pinned to 1 and the step
	/// stops.
	/// </summary>
	void gere_fade()
	{
		if( Pas_Fade != 0.0f )
		{
			Current_Fade+=Pas_Fade ;
			
			// A negative step that runs below zero ends the fade fully transparent.
			if( Current_Fade < 0.0f )
				Current_Fade = Pas_Fade = 0.0f ;
			
			if( Current_Fade >= 1.1f )
			{
				Current_Fade = 1.0f ;
				Pas_Fade = 0.0f ;
			}
			
			// Drawn alpha is capped at 1, though the stored value can briefly exceed it.
			float Fade = Current_Fade ;
			if( Fade > 1.0f )
				Fade = 1.0f ;
			
			Color col = myBlack ;
			col.a = Fade ;
			spriteRenderer.SetRenderingParametersIndex(7) ;			
			spriteRenderer.Insert2DBox(-10.0f,-10.0f,1.0f,1300.0f,820.0f,col) ;
		}	
	}

	/// <summary>
	/// Resets both scores and centres both paddles at y 475, with x 211 on the left and 1069 on the
	/// right. PosTYPong is the paddle half-height, 67.
	/// </summary>
	void init_pong()
	{
		pongVariables = new PONGVARS() ;
		
		pongVariables.init() ;
		pongVariables.UseHumainCpt = 0 ;
		pongVariables.playerScore[0]=0;
		pongVariables.playerScore[1]=0;
		pongVariables.paddlePosition[0].y = pongVariables.paddlePosition[1].y = 475.0f ;
		pongVariables.paddlePosition[0].x = 180.0f+31 ;
		pongVariables.paddlePosition[1].x = 180.0f+889 ;
		pongVariables.paddlePosition[0].z = pongVariables.paddlePosition[1].z = 1.0f ;
		pongVariables.PosTYPong = 67.0f ;		
		pongVariables.PongDifficulty = 4.0f;
	}
	
	/// <summary>
	/// Serves from (640, 315) and resets the speed to 4 units per frame.
	/// </summary>
	void init_pong_partie()
	{
		pongVariables.ballPosition.x = 320.0f+320.0f;
		pongVariables.ballPosition.y = 315.0f;
		pongVariables.PongBallDir = Random.Range(0,32767);
		// A random value mod 3 gives 0 to 2. An odd second roll shifts it to 1 to 3, which moves
		// rightward; an even roll maps it to 7 to 5, which moves leftward.
		pongVariables.PongBallDir%=3;
		
		int rndr = Random.Range(0,32767);
		
		if( (rndr&1)!=0 ) pongVariables.PongBallDir++;
		else pongVariables.PongBallDir = 7 - pongVariables.PongBallDir ;
	
		pongVariables.PongDifficulty = 4.0f;
	
	}
	
	/// <summary>
	/// n 0 tests the left paddle and any other n tests the right. The hit window is 16 wide, wider
	/// than the 8-unit top speed, so the ball cannot step past it in one frame. It spans the paddle
	/// height plus 7 each way.
	/// </summary>
	void check_pong(int n)
	{	
		if( n == 0 )
		{		
			if( pongVariables.ballPosition.x <= pongVariables.paddlePosition[0].x+16 && pongVariables.ballPosition.x >= pongVariables.paddlePosition[0].x 
			    		&& pongVariables.ballPosition.y >= pongVariables.paddlePosition[0].y-pongVariables.PosTYPong-7 && pongVariables.ballPosition.y <= pongVariables.paddlePosition[0].y+pongVariables.PosTYPong+7 )
			{
				// Snaps the ball to the paddle face so it cannot register a second hit, then picks
				// a random rightward direction from 1 to 3.
				pongVariables.ballPosition.x = pongVariables.paddlePosition[0].x+13 ;
				pongVariables.PongBallDir = Random.Range(0,32767);
				
				pongVariables.PongBallDir%=3;
				pongVariables.PongBallDir++;
				
				PlayBlip();
				
				// Left paddle hits add 0.05 to the speed and right paddle hits add 0.1, both
				// capped at 8.
				pongVariables.PongDifficulty += 0.05f ;
				if( pongVariables.PongDifficulty > 8.0f )
					pongVariables.PongDifficulty = 8.0f ;
			}
		}
		else
		{
			if( pongVariables.ballPosition.x >= pongVariables.paddlePosition[1].x-16 && pongVariables.ballPosition.x <= pongVariables.paddlePosition[1].x 
			    		&& pongVariables.ballPosition.y >= pongVariables.paddlePosition[1].y-pongVariables.PosTYPong-7 && pongVariables.ballPosition.y <= pongVariables.paddlePosition[1].y+pongVariables.PosTYPong+7 )
			{
				// 7 minus 0 to 2 gives a leftward direction from 5 to 7.
				pongVariables.ballPosition.x = pongVariables.paddlePosition[1].x-13 ;
				pongVariables.PongBallDir = Random.Range(0,32767);
				
				pongVariables.PongBallDir%=3;
				pongVariables.PongBallDir = 7 - pongVariables.PongBallDir ;
				
				PlayBlip();
				
				pongVariables.PongDifficulty += 0.1f ;
				if( pongVariables.PongDifficulty > 8.0f )
					pongVariables.PongDifficulty = 8.0f ;
			}
		}	
	}
	
	/// <summary>
	/// Directions 1 to 3 move right and 5 to 7 move left, with 1 and 7 lowering y, 3 and 5 raising
	/// it, and 2 and 6 flat. Any other value leaves the ball still.
	/// </summary>
	void move_ball_pong()
	{
		switch (pongVariables.PongBallDir)
		{
			case 1 :
				pongVariables.ballPosition.y-=pongVariables.PongDifficulty ;
				pongVariables.ballPosition.x+=pongVariables.PongDifficulty ;
				// At the top wall, direction 1 flips to 3 and 7 flips to 5; at the bottom, 3 flips
				// to 1 and 5 flips to 7. Only the y component reverses.
				if( pongVariables.ballPosition.y < 166.0f )
				{
					pongVariables.ballPosition.y = 166.0f ;
					pongVariables.PongBallDir = 3 ;
				}
				check_pong(1);
				check_point_right();
				break ;
				
			case 2 :
				pongVariables.ballPosition.x+=pongVariables.PongDifficulty ;
				check_pong(1);
				check_point_right();
				break ;
				
			case 3 :
				pongVariables.ballPosition.y+=pongVariables.PongDifficulty ;
				pongVariables.ballPosition.x+=pongVariables.PongDifficulty ;
				if( pongVariables.ballPosition.y > 783.0f )
				{
					pongVariables.ballPosition.y = 783.0f ;
					pongVariables.PongBallDir = 1 ;
				}
				check_pong(1);
				check_point_right();
				break ;
				
			case 5 :
				pongVariables.ballPosition.y+=pongVariables.PongDifficulty ;
				pongVariables.ballPosition.x-=pongVariables.PongDifficulty ;
				if( pongVariables.ballPosition.y > 783.0f )
				{
					pongVariables.ballPosition.y = 783.0f ;
					pongVariables.PongBallDir = 7 ;
				}
				check_pong(0);
				check_point_left();
				break ;
				
			case 6 :
				pongVariables.ballPosition.x-=pongVariables.PongDifficulty ;
				check_pong(0);
				check_point_left();
				break ;
				
			case 7 :
				pongVariables.ballPosition.y-=pongVariables.PongDifficulty ;
				pongVariables.ballPosition.x-=pongVariables.PongDifficulty ;
				if( pongVariables.ballPosition.y < 166.0f )
				{
					pongVariables.ballPosition.y = 166.0f ;
					pongVariables.PongBallDir = 5 ;
				}
				check_pong(0);
				check_point_left();
				break ;
		
		}
	}
	
	/// <summary>
	/// While any finger is down, the counter is refilled to 90. The paddle then keeps following
	/// LastTouchY for 90 frames after the last touch.
	/// </summary>
	void gere_pong_humain()
	{
		if( Input.touchCount > 0 )
		{
			pongVariables.UseHumainCpt = 90 ;
			LastTouchY = Input.touches[0].position.y ;
			// Converts screen pixels to an 800-unit height and flips it, because touch y grows
			// upward. A touch at a quarter of the screen height gives 800 - 200 = 600.
			LastTouchY/=Screen.height ;
			LastTouchY*=800.0f;
			LastTouchY =  800.0f-LastTouchY ;
		}
		
		if( pongVariables.UseHumainCpt > 0 )
		{
			float y = LastTouchY ;
			
			// Eases 90% of the way to the touch each frame, then clamps so the paddle's centre
			// stays between 217 and 716.
			pongVariables.paddlePosition[0].y = (pongVariables.paddlePosition[0].y)*0.1f + y*0.9f ;
			if( pongVariables.paddlePosition[0].y-pongVariables.PosTYPong < 150.0f )
				pongVariables.paddlePosition[0].y = 150.0f+pongVariables.PosTYPong ;
			if( pongVariables.paddlePosition[0].y+pongVariables.PosTYPong > 783.0f )
				pongVariables.paddlePosition[0].y = 783.0f-pongVariables.PosTYPong ;
		}

		if( pongVariables.UseHumainCpt > 0 )
			pongVariables.UseHumainCpt-- ;
	}
	
	/// <summary>
	/// Moves the right paddle only while the ball heads right and is past the centre at x 640. It
	/// moves 30% toward the midpoint of ball and paddle, 15% of the gap in total. Paddle 475 and
	/// ball 315 give 0.7*475 + 0.3*395 = 451.
	/// </summary>
	void gere_pong_computer()
	{
		if( pongVariables.PongBallDir >= 1 && pongVariables.PongBallDir <= 3 && pongVariables.ballPosition.x > 320.0f+320.0f )
		{
			float y = pongVariables.ballPosition.y ;
			y+=pongVariables.paddlePosition[1].y ;
			y*=0.5f ;
			pongVariables.paddlePosition[1].y = (pongVariables.paddlePosition[1].y )*0.7f + y*0.3f ;
			if( pongVariables.paddlePosition[1].y-pongVariables.PosTYPong < 150.0f )
				pongVariables.paddlePosition[1].y = 150.0f+pongVariables.PosTYPong ;
			if( pongVariables.paddlePosition[1].y+pongVariables.PosTYPong > 783.0f )
				pongVariables.paddlePosition[1].y = 783.0f-pongVariables.PosTYPong ;
			
		}
	}	
	
	/// <summary>
	/// Mirrors gere_pong_computer for the left paddle when the ball heads left in the left half,
	/// and gives way while touch control is active.
	/// </summary>
	void gere_pong_computer2()
	{
		if( pongVariables.UseHumainCpt > 0 )
			return ;
		
		if( pongVariables.PongBallDir >= 5 && pongVariables.PongBallDir <= 7 && pongVariables.ballPosition.x < 320.0f+320.0f )
		{
			float y = pongVariables.ballPosition.y ;
			y+=pongVariables.paddlePosition[0].y ;
			y*=0.5f ;
			pongVariables.paddlePosition[0].y = (pongVariables.paddlePosition[0].y )*0.7f + y*0.3f ;
			if( pongVariables.paddlePosition[0].y-pongVariables.PosTYPong < 150.0f )
				pongVariables.paddlePosition[0].y = 150.0f+pongVariables.PosTYPong ;
			if( pongVariables.paddlePosition[0].y+pongVariables.PosTYPong > 783.0f )
				pongVariables.paddlePosition[0].y = 783.0f-pongVariables.PosTYPong ;			
		}
	}	
	
	
	/// <summary>
	/// Draws one seven-segment digit, with unlit segments in the colour scaled by 0.2. The digit is
	/// 2*size tall and its bottom bar sits at the given y. Segments are size*0.1 thick, and bars
	/// are size minus two pads long: at size 40 that is 4 and 32.
	/// </summary>
	void draw_led(float x, float y, float size, int n, Color color)
	{
		byte t = led_data[n] ;
		float pad = (size*0.1f);

		x-=size*0.5f ;
		y-=size*2.0f ;
		
		if( (t&1) != 0 ) draw_h(x+pad,y,size-pad-pad,pad,color);
		else draw_h(x+pad,y,size-pad-pad,pad,color*0.2f) ;
		
		if( (t&2) != 0 ) draw_v(x,y+pad,size-pad-pad,pad,color);
		else draw_v(x,y+pad,size-pad-pad,pad,color*0.2f) ;

		if( (t&4) != 0 ) draw_v(x+size-pad,y+pad,size-pad-pad,pad,color);
		else draw_v(x+size-pad,y+pad,size-pad-pad,pad,color*0.2f) ;
		
		y+=size ;
		
		if( (t&8) != 0 ) draw_h(x+pad,y,size-pad-pad,pad,color);
		else draw_h(x+pad,y,size-pad-pad,pad,color*0.2f) ;
		
		if( (t&16) != 0 ) draw_v(x,y+pad,size-pad-pad,pad,color);
		else draw_v(x,y+pad,size-pad-pad,pad,color*0.2f) ;

		if( (t&32) != 0 ) draw_v(x+size-pad,y+pad,size-pad-pad,pad,color);
		else draw_v(x+size-pad,y+pad,size-pad-pad,pad,color*0.2f) ;
		
		y+=size ;		
		
		if( (t&64) != 0 ) draw_h(x+pad,y,size-pad-pad,pad,color);
		else draw_h(x+pad,y,size-pad-pad,pad,color*0.2f) ;
	}
	
	/// <summary>
	/// Prints four digits from the thousands down, advancing size*1.1 each time. fz starts at 1 and
	/// is never cleared, so leading zeros light like other digits: 42 shows 0042.
	/// </summary>
	void draw_led_number(float x, float y, int n, float size, Color color)
	{
		int r=1000;
		int fz=1;
		int part ;
		
		for( int t=0; t < 4; t++ )
		{
			part = n/r;
			n-=part*r;
			r/=10;
			
			if( part == 0 && fz == 0 && t < 3 )
				draw_led(x,y,size,0,color*0.2f);
			else
			{
				fz = 1 ;
				draw_led(x,y,size,part,color);
			}
			x+=size*1.1f;			
		}
	}
	
	/// <summary>
	/// Two-digit variant for scores, so 7 shows 07. Values above 99 would index past led_data,
	/// which the score cap prevents.
	/// </summary>
	void draw_pong_score(float x, float y, int n, float size, Color color)
	{
		int r=10;
		int fz=1;
		int part ;
		
		for( int t=0; t < 2; t++ )
		{
			part = n/r;
			n-=part*r;
			r/=10;
			
			if( part == 0 && fz == 0 && t < 1 )
				draw_led(x,y,size,0,color*0.2f);
			else
			{
				fz = 1 ;
				draw_led(x,y,size,part,color);
			}
			x+=size*1.1f;			
		}
	}
	
	/// <summary>
	/// Horizontal and vertical segment boxes, both forced onto layer 0.
	/// </summary>
	void draw_h(float x, float y, float tx, float pad, Color color)
	{
		spriteRenderer.SetRenderingParametersIndex(0) ;		
		spriteRenderer.Insert2DBox(x,y,1.0f,tx,pad, color) ;
	}

	void draw_v(float x, float y, float ty, float pad, Color color)
	{
		spriteRenderer.SetRenderingParametersIndex(0) ;		
		spriteRenderer.Insert2DBox(x,y,1.0f,pad,ty, color) ;
	}	

	bool modePong;
	AsyncOperation asyncLoad;
	GameObject emblemObject ;
	MeshRenderer emblemObjectRenderer;
	WWW www = null;
	/// <summary>
	/// Four-entry scratch array reused by DrawProgressBar for single and per-vertex colours.
	/// </summary>
	Color [] colors;	
}
