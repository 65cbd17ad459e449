/*
 * Runs the in-game pause menu as static state that other scripts read. StartPause freezes sound,
 * remembers the camera position and resets the menu; ManagePause must then be called every frame
 * with the frame time to bob the camera, animate the backdrop, draw the current page and act on
 * joystick bits or touches. Page 0 offers resume or a second page; that page either returns to
 * page 0 or flags the game for exit and parks the state at 3. Any sound for the frame is chosen
 * during the call and played once at its end.
 */
using UnityEngine;

public static class PauseScript
{
	public static bool	CanPause=false;
	
	public static bool	BackIsExit=false;
	public static bool	BackHasBeenPressed=false;
	
	
	
	/// <summary>
	/// Pause state: 0 running, 1 just paused, 2 menu active, 3 exit requested; RayStrickScript
	/// skips its Update while this is above 0.
	/// </summary>
	public static int	PauseStatus=0;
	
	static SpriteRenderer sp=null;
	
	/// <summary>
	/// Current page (0 or 1); PauseMenuLigne is the highlighted line (0 or 1) and
	/// PauseMenuValidation is raised by the confirm button or by touching the already highlighted
	/// line.
	/// </summary>
	static int PauseMenu=0;
	static int PauseMenuLigne=0;
	static int	PauseMenuValidation=0;
	
	/// <summary>
	/// Twelve backdrop channels in four groups of three, each bouncing between 0 and 1 by its own
	/// step in BackAjout.
	/// </summary>
	static float [] BackColor=new float [4*3];
	static float [] BackAjout=new float[4*3];
	/// <summary>
	/// Sound to play at the end of ManagePause: 0 none, 1 move, 2 confirm; cleared at the start of
	/// every call.
	/// </summary>
	static int	PauseSound=0;
	
	/// <summary>
	/// Counts the states of an animation, never returning less than 1, so the result can size the
	/// array passed to PauseAnimation; an animation with no states still gets a one-slot array.
	/// </summary>
	public static int	PauseAnimationGetNb(Animation anime)
	{
		int	a=0;
		foreach (AnimationState state in anime)
		{
			a++;
		}
		if (a<1) a=1;
		return(a);
	}
	
	/// <summary>
	/// Saves each state's speed into copy in enumeration order and sets it to 0; copy needs one
	/// slot per state, and UnPauseAnimation restores by the same order, so the states must not
	/// change in between.
	/// </summary>
	public static void	PauseAnimation(Animation anime,ref float [] copy)
	{
		int	a=0;
		foreach (AnimationState state in anime)
		{
			copy[a++]=state.speed;
			state.speed=0;
		}
	}
	public static void	UnPauseAnimation(Animation anime,ref float [] copy)
	{
		int	a=0;
		foreach (AnimationState state in anime)
		{
			state.speed=copy[a++];
		}
	}
	
	static uint	Joy=0;

	static Vector3	OriginalPosCam;
	static Vector3	DestPosCam;
	static Vector3	PreviousPosCam;
	static float	Mover;

	public static void	StartPause()
	{
		PauseStatus=1;
		sp=GameController.SpriteOverlay;
		
		BackColor[0]=0.0f;
		BackColor[1]=0.2f;
		BackColor[2]=0.4f;
		BackColor[3]=0.2f;

		BackColor[4]=0.4f;
		BackColor[5]=0.8f;
		BackColor[6]=0.4f;
		BackColor[7]=0.8f;

		BackColor[8]=0.0f;
		BackColor[9]=0.8f;
		BackColor[10]=0.0f;
		BackColor[11]=0.2f;


		BackAjout[0]=0.01f;
		BackAjout[1]=-0.013f;
		BackAjout[2]=0.03f;
		BackAjout[3]=-0.015f;

		BackAjout[4]=0.01f;
		BackAjout[5]=-0.013f;
		BackAjout[6]=0.03f;
		BackAjout[7]=-0.015f;

		BackAjout[8]=0.01f;
		BackAjout[9]=-0.013f;
		BackAjout[10]=0.03f;
		BackAjout[11]=-0.015f;
		
		PauseMenu=0;
		PauseMenuLigne=0;
		PauseSound=0;
		PauseMenuValidation=0;
		
		GameController.Joy=0;
		// Every bit of JoyRebond is set, as on resume; ManagePause ORs single bits into the same
		// mask after handling each press.
		GameController.JoyRebond=0xffffffff;
		BackHasBeenPressed=false;
		GameController.StopComment();
		GameController.PauseUnpauseSFX(true);
		GameController.PauseUnpauseMUSIC(true);
		// The bob in ManagePause oscillates around this position, and resuming puts the camera
		// back on it.
		PreviousPosCam=OriginalPosCam=GameController.TheCamera.transform.position;
		Mover=0;
		
		// The system sleep timeout applies while paused; both resume and exit set NeverSleep
		// again.
		Screen.sleepTimeout=SleepTimeout.SystemSetting;
		// Offsets all menu sprite indices by ten per language: language 2 gives 20, so the
		// first-page title uses sprite 99.
		Ajl=GameController.DataOption.Language*10;
	}
	
	/// <summary>
	/// Draws the backdrop: a full-screen box at 0.65 alpha tinted by the first four colour groups,
	/// faint four-unit stripes every 30 units, and black fades over the top and bottom edges.
	/// </summary>
	static void	affiche_background()
	{
		Vector3	[]Points=new Vector3[4];
		Color [] cols=new Color[4];
		int	cptj;
		int	i;
		
		Points[2].x=-16;
		Points[2].y=-16;
		Points[2].z=0;
		
		Points[3].x=1280;
		Points[3].y=-16;
		Points[3].z=0;

		Points[0].x=-16;
		Points[0].y=816;
		Points[0].z=0;

		Points[1].x=1280;
		Points[1].y=816;
		Points[1].z=0;
		
		cptj=0;
		// i takes 0, 3, 6 and 9, one colour per corner; green maps its channel from 0..1 to 0.5..1
		// and red stays at 1.
		for (i=0;i<4*3;i+=3)
		{
			cols[cptj].r=1;
			cols[cptj].g=0.5f+BackColor[i+1]*0.5f;
			cols[cptj].b=BackColor[i+2]*0;
			cols[cptj].a=0.65f;
		
			cptj++;
		}
		
		sp.SetRenderingParametersIndex(3);
		
		sp.Insert2DBox(Points,cols);
		
		
		cols[0].r=0;
		cols[0].g=0;
		cols[0].b=0;
		cols[0].a=0.1f;
		cols[1]=cols[0];
		cols[2]=cols[0];
		cols[3]=cols[0];
		
		cols[0].a=0.1f;
		cols[1].a=0.1f;
		for (i=0;i<800;i+=30)
		{
			float	f;
			
			// Stripe alpha peaks at mid-screen: i=390 gives f=0.025, so 0.975*0.05≈0.049, while
			// i=0 gives 0.
			f=Mathf.Abs(400-i);
			f/=400.0f;
			
			if (f>1.0f) f=1.0f;
			f=1.0f-f;
			
			f*=0.05f;
			
			cols[0].a=cols[1].a=cols[2].a=cols[3].a=f;
			
			
			Points[2].x=-16;
			Points[2].y=i;
			Points[2].z=0;
			
			Points[3].x=1280;
			Points[3].y=i;
			Points[3].z=0;

			Points[0].x=-16;
			Points[0].y=i+4;
			Points[0].z=0;

			Points[1].x=1280;
			Points[1].y=i+4;
			Points[1].z=0;
			
			sp.Insert2DBox(Points,cols);			
		}
		
		Points[2].x=-16;
		Points[2].y=-16;
		Points[2].z=0;
		
		Points[3].x=1280;
		Points[3].y=-16;
		Points[3].z=0;

		Points[0].x=-16;
		Points[0].y=16+96;
		Points[0].z=0;

		Points[1].x=1280;
		Points[1].y=16+96;
		Points[1].z=0;
		
		
		cols[0].r=0;
		cols[0].g=0;
		cols[0].b=0;
		cols[0].a=1;
		cols[1]=cols[0];
		cols[2]=cols[0];
		cols[3]=cols[0];
		// Corners 0 and 1 lie at y=112, so this band is opaque at the top edge and fades to clear;
		// the bottom band clears corners 2 and 3 to fade the other way.
		cols[0].a=0;
		cols[1].a=0;
		
		
		sp.Insert2DBox(Points,cols);			

		Points[2].x=-16;
		Points[2].y=768-96;
		Points[2].z=0;
		
		Points[3].x=1280;
		Points[3].y=768-96;
		Points[3].z=0;

		Points[0].x=-16;
		Points[0].y=768+48;
		Points[0].z=0;

		Points[1].x=1280;
		Points[1].y=768+48;
		Points[1].z=0;
		
		cols[0].r=0;
		cols[0].g=0;
		cols[0].b=0;
		cols[0].a=1;
		cols[1]=cols[0];
		cols[2]=cols[0];
		cols[3]=cols[0];
		
		cols[2].a=0;
		cols[3].a=0;
		
		
		sp.Insert2DBox(Points,cols);			
		
	}

	/// <summary>
	/// Fills a box from (x,y) of size tx by ty, with the four colours at bottom-left, top-left,
	/// bottom-right and top-right in that order.
	/// </summary>
	static	void	insert_boxg_real(float x,float y,float z,float tx,float ty,float r1,float g1, float b1, float a1,float r2,float g2, float b2, float a2,float r3,float g3, float b3, float a3,float r4,float g4, float b4, float a4)
	{
		Vector3	[]Points=new Vector3[4];
		Color [] cols=new Color[4];
		
		sp.SetRenderingParametersIndex(3);
		
		
		Points[2].x=x;
		Points[2].y=y;
		Points[2].z=z;
		
		Points[3].x=x+tx;
		Points[3].y=y;
		Points[3].z=z;

		Points[0].x=x;
		Points[0].y=y+ty;
		Points[0].z=z;

		Points[1].x=x+tx;
		Points[1].y=y+ty;
		Points[1].z=z;
		
		cols[2].r=r1;
		cols[2].g=g1;
		cols[2].b=b1;
		cols[2].a=a1;

		cols[0].r=r2;
		cols[0].g=g2;
		cols[0].b=b2;
		cols[0].a=a2;
		
		cols[3].r=r3;
		cols[3].g=g3;
		cols[3].b=b3;
		cols[3].a=a3;

		cols[1].r=r4;
		cols[1].g=g4;
		cols[1].b=b4;
		cols[1].a=a4;
		
		sp.Insert2DBox(Points,cols);
	}
	


	/// <summary>
	/// Draws the page title with a half-transparent black copy at (648,104) and the white copy 8
	/// units up and left.
	/// </summary>
	static	void	Pause_Title(int spr)
	{
		int	w,h;
		Vector3 pos;
		
		w=(int)interfaceSpriteInfo.spriteInfo[spr].width;
		
		
		
		pos.x=648;
		pos.y=8+96;
		pos.z=1;
		
		
		sp.SetRenderingParametersIndex(1);
		
				
		sp.Insert2DSprite(pos,new Color(0,0,0,0.5f),spr);
		pos.x-=8;
		pos.y-=8;
		sp.Insert2DSprite(pos,new Color(1,1,1,1),spr);
		
	}

	/// <summary>
	/// Draws one menu line centred on (x,y), grey unless it is highlighted, and turns touches
	/// inside its padded box into selection or confirmation.
	/// </summary>
	static	void	Pause_Ligne(int x,int y,int spr,int num,int offsety)
	{
		int	w,h;
		Vector3 pos;
		float a=0.5f,b=0.5f,c=0.5f;
		
		c=b=a=0.5f;
		w=(int)interfaceSpriteInfo.spriteInfo[spr].width+32;
		h=(int)interfaceSpriteInfo.spriteInfo[spr].height+16;
		
		
		
		if (PauseMenuLigne==num)
		{
			float	d=1;
			a=d;
			b=d;
			c=d;
			
			
			float	ad;
			// Pulse from a triangle wave of the display counter: a count of 40 folds to 23, so
			// alpha≈0.72; the two half-width boxes fade from clear at the outer edges to this
			// alpha at x.
			ad=GameController.VblCounter_Display & 63;
			if (ad>31) ad=(63-ad);
			ad/=32.0f;
			
			insert_boxg_real(x-((float)w/2.0f),y-(h/2),1,((float)w/2.0f),(float)h,1,0,0,0,	1,0,0,0,	1,0,0,ad,	1,0,0,ad);
			insert_boxg_real((float)x,y-(h/2),1,((float)w/2.0f),(float)h,1,0,0,ad,	1,0,0,ad,	1,0,0,0,	1,0,0,0);
			
			
		}
		

		
		pos.x=x+4;
		pos.y=y+4;
		pos.z=1;
				
		
		sp.SetRenderingParametersIndex(1);
		
				
		sp.Insert2DSprite(pos,new Color(0,0,0,0.5f),spr);
		pos.x-=4;
		pos.y-=4;
		sp.Insert2DSprite(pos,new Color(c,b,a,1),spr);
		

		// A first touch on another line only moves the highlight; touching the highlighted line
		// confirms it.
		if (TheJoyScript.TouchZone(x-w/2,y-h/2,w,h)==true)
		{
			TheJoyScript.TouchRebond=true; // to prevent BACK activation when touching words
			if (PauseMenuLigne!=num)
			{
				PauseMenuLigne=num;
				PauseSound=1;
			}
			else
			{			
				PauseMenuValidation=1;
				PauseSound=2;
			}
		}
	}
	
	static int	Ajl;	
	
	/// <summary>
	/// tfr scales the backdrop and bob speed; the camera swings ±2 units vertically around the
	/// saved position.
	/// </summary>
	public static void	ManagePause(float tfr)
	{
		Joy=GameController.runjoy();
		PauseSound=0;
		Mover+=tfr*0.5f;
		DestPosCam=OriginalPosCam+new Vector3(0.0f,2.0f*Mathf.Sin(Mover),0.0f);
		GameController.TheCamera.transform.position=DestPosCam;
		
		switch(PauseStatus)
		{
			case 0:
				break;
			case 1:	
				// Status 1 only advances, so drawing and input start on the next call.
				PauseStatus=2;
				break;
			case 2:
				int	i;
				for (i=0;i<4*3;i++)
				{
					// Example: channel 2 at 0.4 with step 0.03 and tfr=1 rises by 0.45 to 0.85;
					// overshooting a bound clamps and reverses its step.
					BackColor[i]+=BackAjout[i]*tfr*15.0f;
				
					if (BackColor[i]<(0))
					{
						BackColor[i]=(0);
						BackAjout[i]=-BackAjout[i];
					}
				
					if (BackColor[i]>(1))
					{
						BackColor[i]=(1);
						BackAjout[i]=-BackAjout[i];
					}
				
				}
				affiche_background();
				
				if (PauseMenu==0)
				{
					Pause_Title(79+Ajl);
					Pause_Ligne(640,400,80+Ajl,0,0);
					Pause_Ligne(640,600,81+Ajl,1,0);
					
					
					// up
					if ((Joy & 1) != 0)
					{
						// With two lines, moving past either end wraps to the other.
						if (PauseMenuLigne>0) PauseMenuLigne--; else PauseMenuLigne=1;
						PauseSound=1;
						GameController.JoyRebond|=((uint)1);
					}
					
					// down
					if ((Joy & 2) != 0)
					{
						if (PauseMenuLigne<1) PauseMenuLigne++; else PauseMenuLigne=0;
						PauseSound=1;
						GameController.JoyRebond|=((uint)2);
					}
				
					if ((Joy & 16) != 0)
					{
						GameController.JoyRebond|=((uint)16);

						PauseSound=2;
						
						PauseMenuValidation=1;
						// Clearing Joy keeps the same press from being handled again by the second
						// page, which can open within this call.
						Joy=0;
					}			
					
					
					if (PauseMenuValidation!=0)
					{
						PauseMenuValidation=0;
						if (PauseMenuLigne==0)
						{
							GameController.TheCamera.transform.position=OriginalPosCam;
							PauseStatus=0;
							GameController.JoyRebond=0xffffffff;
							GameController.PauseUnpauseSFX(false);
							GameController.PauseUnpauseMUSIC(false);
							Screen.sleepTimeout=SleepTimeout.NeverSleep;
						}
						if (PauseMenuLigne==1)
						{
							PauseMenu=1;
							PauseMenuLigne=1;
						}
					}
					
				}
				
				
				
				if (PauseMenu==1)
				{
					Pause_Title(81+Ajl);
					Pause_Ligne(640,400,82+Ajl,0,4);
					Pause_Ligne(640,600,83+Ajl,1,4);
					
					
					// up
					if ((Joy & 1) != 0)
					{
						if (PauseMenuLigne>0) PauseMenuLigne--; else PauseMenuLigne=1;
						PauseSound=1;

						GameController.JoyRebond|=((uint)1);
					}
					
					// down
					if ((Joy & 2) != 0)
					{
						if (PauseMenuLigne<1) PauseMenuLigne++; else PauseMenuLigne=0;
						PauseSound=1;
						GameController.JoyRebond|=((uint)2);
					}
					
					if ((Joy & 16) != 0)
					{
						GameController.JoyRebond|=((uint)16);
						PauseSound=2;
						
						PauseMenuValidation=1;
						Joy=0;
					}			
					if (PauseMenuValidation!=0)
					{
						PauseMenuValidation=0;
						if (PauseMenuLigne==1)
						{
							PauseMenu=0;
							PauseMenuLigne=0;
						}
						else
						{
							// WantExit ensures exit flags and fade speed are set only once; state
							// 3 then draws nothing.
							if (!GameController.WantExit)
							{
								
								
								Screen.sleepTimeout=SleepTimeout.NeverSleep;
								GameController.WantExit=true;
								
								GameController.SpeedFade=1.0f;
								PauseStatus=3;
								GameController.QuittedGame=true;
							}
						}
					}
					
					
				}				
				
				break;
			case 3:
				break;
		}
		// PauseSound holds a single value, so at most one UI sound plays per frame.
		if (PauseSound==1) GameController.PlayUISound(GameController.GCO.SOUND_button,0.5f,1.0f);
		if (PauseSound==2) GameController.PlayUISound(GameController.GCO.SOUND_get_bonus2,1.0f,1.0f);

		
	}
	
}
