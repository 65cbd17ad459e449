/*
 * Draws the game's heads-up display each frame by queuing 2D sprites into SpriteOverlay, and
 * advances several HUD timers as it goes. Affiche_Overlay takes the frame time tf and lowers
 * Heros_TimeLeft, eases BossEnergieDisplay, counts down WarningMissile, CptGO and
 * DisplayCheckpointCpt, and moves Heros_Arrow_Cpt. Blinking is driven by masking bits of
 * VblCounter_Display. Each SetRenderingParametersIndex call applies to the sprites inserted after
 * it, so the order of the groups decides their mode. Numbers are split into digit arrays and each
 * digit is drawn as a sprite index offset from a base.
 */
using UnityEngine;



public partial class GameController : MonoBehaviour
{

/// <summary>
/// tf is taken in seconds, since the countdown subtracts tf*1000 from a millisecond count.
/// </summary>
void Affiche_Overlay(float tf)
{
	// Index 0 is set first, because the previous frame ends with index 1 or 6 still selected.
	SpriteOverlay.SetRenderingParametersIndex(0);

	int i;

	//*********************************
	//Highscore & Champion
	if(!DataOption.LocalPlay)
	{
		Vector3 P;
		Vector3 S;
		int letter;
		int code;
		Color couleur;
		
		S = new Vector3(0.8f,0.8f,1f);
		SpriteOverlay.Insert2DSprite(new Vector3(250f,16f,1f),119);
		 //name et country
		if((VblCounter_Display & 63)>8)
		{
			// This block is hidden for counter values 0 to 8 of each 64-frame cycle and shown for
			// 9 to 63.
			float baseX = 190f;
			P = new Vector3(baseX,44,1);
			for(i=0;i<6;i++)
			{
				 letter = (int) ( DataHighscore[0].Name[i]);
				 // 'A' (65) maps to code 33, so 'C' gives 35 and sprite 184. Digits '0' to '9' map
				 // to 16 to 25. A space draws nothing but still advances P.x by 20.
				 code = 33+(letter-65);
				if(letter>=48 && letter<=57)
					code = 16+ (letter-48);
				if(letter!=32)
					SpriteOverlay.Insert2DSprite(P,S,149+code);
				P.x+=20;
				}
			
				// After six letters P.x is 310, so the country sprite follows the name, offset by
				// 24 in y.
				P.y-=24;
				SpriteOverlay.Insert2DSprite(P,245+DataHighscore[0].Country);
		}



		//rank
		SpriteOverlay.Insert2DSprite(new Vector3(430f,16f,1f),118);
		P = new Vector3(438f,44,1);
		couleur = new Color(0,1,0,1);

		// The live rank climbs at most one place every 4 frames, and only while the score beats
		// the entry just above. LiveRankingPos is zero-based: at 5, beating DataHighscore[4].Score
		// moves it to 4.
		if(((VblCounter_Display & 3)==0) && (LiveRankingPos>0))
		{
			 if(Heros_Score>DataHighscore[LiveRankingPos-1].Score)
			 	LiveRankingPos--;
		}

		// The displayed rank i is the position plus one. Digit sprites are 165 plus the digit, so
		// 100 is drawn as 166,165,165. 42 is drawn as 169 then 167, starting 20 px left to stay
		// centred. A single digit starts 10 px left. Positions of 100 or more blink sprite 163
		// twice.
		if(LiveRankingPos<100)
		{
			i = LiveRankingPos+1;
			if(i==100)
			{
				P.x-=30;
				SpriteOverlay.Insert2DSprite(P,S,couleur,166);
				P.x+=20;
				SpriteOverlay.Insert2DSprite(P,S,couleur,165);
				P.x+=20;
				SpriteOverlay.Insert2DSprite(P,S,couleur,165);
			}
			else
			if(i>9)
			{
				P.x-=20;
				int b10 = i/10;
				int b1 = i - b10*10;
				SpriteOverlay.Insert2DSprite(P,S,couleur,165+b10);
				P.x+=20;
				SpriteOverlay.Insert2DSprite(P,S,couleur,165+b1);
			}
			else
			{
				P.x-=10;
				SpriteOverlay.Insert2DSprite(P,S,couleur,165+i);
			}
		}
		else
		if((VblCounter_Display & 63)>8)
		{
				P.x-=20;
				SpriteOverlay.Insert2DSprite(P,S,couleur,163);
				P.x+=20;
				SpriteOverlay.Insert2DSprite(P,S,couleur,163);
		}
	}
	//*****************************

	Vector3 Pos_Pad;
	float scpad;
	if(TheJoyScript.TypeController==1)
	{
		// ControllerArrival slides the pad in: at 0 it sits 200 px left of x=170, at 1 exactly at
		// 170.
		Pos_Pad = new Vector3(170f-200f*(1f-TheJoyScript.ControllerArrival),600,0);
		// Each of the four directions reuses sprite 106, rotated 0, 90, 180 and 270. It is opaque
		// when its JoyButton bit (4, 1, 8, 2) is set and half transparent otherwise.
		if((TheJoyScript.JoyButton & 4)!=0)
			scpad = 1f;
		else
			scpad = 0.5f;
		SpriteOverlay.Insert2DSprite(Pos_Pad,Vector3.one,new Color(1,1,1,scpad),0, 106);
		if((TheJoyScript.JoyButton & 1)!=0)
			scpad = 1f;
		else
			scpad = 0.5f;
		SpriteOverlay.Insert2DSprite(Pos_Pad,Vector3.one,new Color(1,1,1,scpad),90, 106);
		if((TheJoyScript.JoyButton & 8)!=0)
			scpad = 1f;
		else
			scpad = 0.5f;
		SpriteOverlay.Insert2DSprite(Pos_Pad,Vector3.one,new Color(1,1,1,scpad),180, 106);
		if((TheJoyScript.JoyButton & 2)!=0)
			scpad = 1f;
		else
			scpad = 0.5f;
		SpriteOverlay.Insert2DSprite(Pos_Pad,Vector3.one,new Color(1,1,1,scpad),270, 106);

		scpad = 0.5f;
		Pos_Pad = new Vector3(1000f+300f*(1f-TheJoyScript.ControllerArrival),650f,0);
		Vector3 P2 = new Vector3(1150f+300f*(1f-TheJoyScript.ControllerArrival),500f,0);
		// Bits 16 and 32 light sprites 96 and 95 the same way.
		if((TheJoyScript.JoyButton & 16)!=0)
			scpad = 1f;
		else
			scpad = 0.5f;
		SpriteOverlay.Insert2DSprite(Pos_Pad,Vector3.one,new Color(1,1,1,scpad),96);
		if((TheJoyScript.JoyButton & 32)!=0)
			scpad = 1f;
		else
			scpad = 0.5f;
		SpriteOverlay.Insert2DSprite(P2,Vector3.one,new Color(1,1,1,scpad),95);
	}
		// These three sprites are drawn whatever the controller type.
		SpriteOverlay.Insert2DSprite(new Vector3(16,16,0),94);
		SpriteOverlay.Insert2DSprite(new Vector3(750,16,0),23);
		SpriteOverlay.Insert2DSprite(new Vector3(1080,16,0),24);
		//**************************************
		int[] n = new int[8];
		int puis10 = 10000000;
		int v = Heros_Score_Display;
		// The score is capped at eight digits to fit the eight-slot array n.
		if(v>99999999)
			v=99999999;

		ushort nb_chiffre = conv_number(ref n,0,v,10000000,false);
		// When no digits come back, a single 0 is written so the score still shows.
		if(nb_chiffre==0)
			n[nb_chiffre++]=0;
		
		// The score is centred on x=1100 at 38 px per digit. Five digits are 190 wide and start at
		// 1005.
		float longueur = 38*nb_chiffre;
		Vector3 Pos = Vector3.zero;
		Vector3 Scale = Vector3.one;
		Color Col = Color.white;

		Pos.x = 1100f - longueur*0.5f;
		Col.a = 0.8f;
		for(i=0;i<nb_chiffre;i++)
		{
			Pos.y = 90f;
			Pos.z =  0;
			SpriteOverlay.Insert2DSprite(Pos,Scale,Col,n[i]+13);
			Pos.x += 38f;
		}
		//*****************

		if(Heros_Time_Is_On)
		{
			// The countdown is in milliseconds, runs only while Heros_Time_Is_On and stops at 0.
			Heros_TimeLeft -= (int)(tf*1000f);
			if(Heros_TimeLeft<0)
				Heros_TimeLeft=0;
		}

		v = Heros_TimeLeft;


		n[0] = 0;
		n[1] = 0;
				
		// The milliseconds are split into mm:ss:cc, with 10 as the separator sprite. For 754320:
		// n0=1, n1=2, then 34320 gives n3=3 and n4=4, and the last 320 becomes 32, giving n6=3 and
		// n7=2.
		int puis = v/(10*60*1000);
		n[0] = 0+puis;
		v -= puis*(10*60*1000);
				
		puis = v/(60*1000);
		n[1] = 0+puis;
		v -= puis*(60*1000);
				
		n[2] = 10;
		
		puis = v/(10*1000);
		n[3] = 0+puis;
		v -= puis*(10*1000);
				
		puis = v/1000;	
		n[4] = 0+puis;
		v -= puis*(1*1000);	
				
		n[5] = 10;
				
		v/=10;
		puis = v/10;
		n[6] = 0+puis;
		v-=puis*10;
		n[7] = 0+v;
		
		Scale.x=0.8f;

		// 217.6 is the sum of the seven advances (3×30.4 + 4×24) plus one 30.4 glyph, so the timer
		// is centred on 770.
		longueur = 217.6f;
		Pos.x = 770 - longueur*0.5f;

		// Below 30 s the digits turn red. Alpha stays at the 0.8 set for the score.
		if(Heros_TimeLeft<30000) //red time
		{
			Col.r = 1f;
			Col.g = 0f;
			Col.b = 0f;
		}
		int u;
		for(u=0;u<8;u++)
		{
			Pos.y =  70;
			Pos.z =  0;
			SpriteOverlay.Insert2DSprite(Pos,Scale,Col,n[u]);
			if(u==5 || u==2 || u==1 || u==4 )
				Pos.x += 24;
			else
				Pos.x += 30.4f;
		}
	// *****************
	//energie du boss
	if(BossSpr>=0)
	{
		// The bar eases toward the real energy ratio through Lerp, but snaps straight to it once
		// the ratio reaches 0.
		if(Heros_Energy>0)
		{
			float boss_en=(float) BossEnergieCurrent/(float) BossEnergieMax;
			if(boss_en>0)
				BossEnergieDisplay = Mathf.Lerp(BossEnergieDisplay,boss_en,tf*0.5f );
			else
				BossEnergieDisplay = boss_en;
			
			if(BossEnergieDisplayImpact>0)
				BossEnergieDisplayImpact--;


			SpriteOverlay.Insert2DSprite(new Vector3(1200f+12f,730f-10f,0f),new Color(1f,1f,1f,0.9f),BossSpr);
			affiche_boss_barre(1200f+12f,730f-10f-30f,28f,500f,BossEnergieDisplay);		
		}

	}
	else
	{
	//**************
		//progression
		float pr;
		// pr ramps from 0 to about 1.016 over each 64-frame cycle. It is passed as the horizontal
		// part of InsertSCR's Vector2.
		pr = VblCounter_Display & 63;
		pr/=62f;
		SpriteOverlay.Insert2DSprite(new Vector3(1140,160,0f),25);
		SpriteOverlay.InsertSCR(new Vector3(1140-32-32,180,0),new Color(1,1,1,0.8f),new Vector2(pr,0),321);
		SpriteOverlay.Insert2DSprite(new Vector3(1140,160+ 52,0f),26);
		// Thousands and hundreds are written only once a nonzero digit leads. Tens are always
		// written, then 11, the units, and 12. For 537 this gives 5,3,11,7,12.
		v = Heros_Progression;
		nb_chiffre = 0;
		puis = v/1000;
		if((puis>0))
			n[nb_chiffre++] = 0+puis;
		v -= puis*1000;
		puis = v/100;
		if((puis>0 || nb_chiffre>0))
			n[nb_chiffre++] = 0+puis;
		v -= puis*100;
		puis = v/10;
		n[nb_chiffre++] = 0+puis;
		v -= puis*10;
		n[nb_chiffre++] = 11;
		n[nb_chiffre++] = 0+v;
		n[nb_chiffre++] = 12;



		// The estimated width is centred around x=1154 after scaling by 0.6. Sprite 11 advances 18
		// px and the others 22.8.
		longueur = 38*(nb_chiffre-1) + 30;

	
	

		Pos.x = 1140+14 - longueur*0.5f*0.6f;
		Pos.y =  160 +50+20;
		Col.r = 0.2f;
		Col.g = 0.3f;
		Col.b = 0.2f;
		Col.a = 1f;
		Scale.x=0.6f;
		Scale.y=0.8f;

		SpriteOverlay.SetRenderingParametersIndex(6);//overlap (except with self)

		for(i=0;i<nb_chiffre;i++)
		{
			SpriteOverlay.Insert2DSprite(Pos,Scale,Col,n[i]);
			if(n[i]==11)
				Pos.x +=  18f;
			else
				Pos.x +=  22.8f;
		}

	}

		// Set after the if/else, so the gold digits use index 1 whichever branch ran.
		SpriteOverlay.SetRenderingParametersIndex(1);//overlap

		//**************
		v =Heros_Gold;
		// Gold is capped at 999, conv_number starts from the hundreds, and each digit is drawn as
		// sprite n+61 at a 28 px spacing.
		if(v>999)
			v=999;

		nb_chiffre = conv_number(ref n, 0 , v , 100 , false);
		if(nb_chiffre==0)
			n[nb_chiffre++]=0;
		longueur = 28*nb_chiffre;
		Pos.x = 220;
		Pos.y =  138;
		Pos.z =  0;


		Col.r = 1;
		Col.g = 0.8f;
		Col.b = 0;
		Col.a=1;
		Scale.x=0.5f;
		Scale.y=0.7f;

		for(i=0;i<nb_chiffre;i++)
		{
			SpriteOverlay.Insert2DSprite(Pos,Scale,Col,n[i]+1+60);
			Pos.x +=  28;
		}

		//***********energie shield lock
		SpriteOverlay.SetRenderingParametersIndex(4);//additif
		affiche_barre( Heros_Energy,Heros_Energy_nb,170,58,1,0,0.25f);
		affiche_barre( Heros_Shield,Heros_Shield_nb,170,78,0,0.6f,1);
		affiche_barre( Heros_Lock,Heros_Lock_nb,170,100,0,1f,0.25f);
		
		SpriteOverlay.SetRenderingParametersIndex(2);//overlay

		//****************** cadre rouge
		int cadre = (335-Heros_Energy_nb)/35;
		// Integer division buckets the _nb values by 35: 265 gives 2 and sprite 104, while 301 or
		// more gives 0 and no frame.
		if(cadre>0)
			SpriteOverlay.Insert2DSprite(new Vector3(520,58+8, 0), new Vector3(1, 1, 1),new Color(1,1,1,0.8f),101+(5-cadre));
		cadre = (335-Heros_Shield_nb)/35;
		if(cadre>0)
			SpriteOverlay.Insert2DSprite(new Vector3(520,58+24+4, 0), new Vector3(1, 1, 1),new Color(1,1,1,0.8f),101+(5-cadre));
		cadre = (335-Heros_Lock_nb)/35;
		if(cadre>0)
			SpriteOverlay.Insert2DSprite(new Vector3(520,108, 0), new Vector3(1, 1, 1),new Color(1,1,1,0.8f),101+(5-cadre));

		// Each language shifts these text sprites by 10. They blink 16 frames out of 32 while the
		// shield or lock is empty.
		int lang = DataOption.Language*10;
		if((Heros_Shield==0) &&((VblCounter_Display & 31)<16))
			SpriteOverlay.Insert2DSprite(new Vector3(180,86, 0), new Vector3(0.4f, 0.4f, 1),new Color(0.0f,0.5f,1.0f,1),78+lang);
		if((Heros_Lock==0) && ((VblCounter_Display & 31)<16))
			SpriteOverlay.Insert2DSprite(new Vector3(240,108, 0), new Vector3(0.4f, 0.4f, 1),new Color(0.0f,1.0f,0.5f,1),74+lang);
		//***********************
		//hit bonus
		SpriteOverlay.SetRenderingParametersIndex(1);//overlap

		
		// These bonus routines run with index 1 selected.
		gere_hit_bonus();


		gere_commentaire_bonus();

		if(Hit_Bonus_Cpt !=  0)
		{
			affiche_onscreen_hit_bonus();
		}
		//*******************************
		//plasma gun
		int p = TheHeroScript.PlasmaGunInUse();
		// p doubles as a flag and a value: above 0 a bar with maximum 100 is drawn, and index 1 is
		// then set again for later sprites.
		if(p > 0)
		{
			SpriteOverlay.Insert2DSprite(new Vector3(770, 140, 0), new Vector3(0.5f, 0.5f, 1),new Color(1,1,1,1),113);
			

			affiche_barre(p,100,720,200+8 ,0,0.5f,1);

			SpriteOverlay.SetRenderingParametersIndex(1);
		}
		//;annonce d'abord
		if((Heros_Energy>0 && Heros_Energy < 24) && ((VblCounter_Display & 15)>3))
			SpriteOverlay.Insert2DSprite(new Vector3(770+320, 125, 0), new Vector3(0.4f, 0.4f, 1),new Color(1,1,1,1),117);

		// The missile warning is suppressed while the plasma gun is in use. It blinks 4 frames out
		// of 8 and sounds once per 64 frames unless on the turret. WarningMissile counts frames.
		if(WarningMissile>0 && p == 0)
		{
			if((VblCounter_Display & 7)>3)
				SpriteOverlay.Insert2DSprite(new Vector3(770, 132, 0), new Vector3(0.5f, 0.5f, 1),new Color(1,1,1,1),107);
			if((VblCounter_Display & 63)==0)
				if(!TheHeroScript.OnTourelle)
					PlayUISound(SOUND_warningmissile,0.6f,1);
			WarningMissile--;
		}

		//go go
		if(MustBeOnGround && TheHeroScript.OnGround && !TheHeroScript.OnBike && !TheHeroScript.OnBuggy && !TheHeroScript.OnSkate && !TheHeroScript.OnTourelle && Global_Nb_Enenmy_Ground == 0 && Global_Nb_Enemy == 0 && Maximum_Nb_Enemy == 0 && GameScript.groundMAXtoCome == 0 && Heros_Energy > 0 && p == 0)
			{
			    
				// The arrow shows 32 frames of each 64. CptGO holds the cue back for 2 s of
				// qualifying time.
				if((VblCounter_Display & 63) < 32)
				    TheHeroScript.DrawFleche();
				

				CptGO-= tf;
				if(CptGO<=0)
				{
					CptGO=0;
					int cpt = VblCounter_Display & 127;
					// The flag is raised only when the 128-frame cycle hits 0, so the cue always
					// begins on a cycle boundary. It then sounds at 0 and 30 and draws in frames
					// 0–19 and 30–54.
					if(cpt==0)
						GoSoundFlag=true;
					
					if(GoSoundFlag)
					{
						if(cpt==0 || cpt==30)
							PlayUISound(SOUND_go,1,1);
						if((cpt >= 0 && cpt < 20) || (cpt >= 30 && cpt < 55))
						SpriteOverlay.Insert2DSprite(new Vector3(770, 132, 0), new Vector3(1f, 1f, 1),new Color(1,1,1,1),114);//go go go go
					}
				}
			}
			else
			{
				// Any frame that fails the conditions restarts the 2 s delay.
				CptGO=2f;
				GoSoundFlag=false;
			}
		//not correct way
		if(TheHeroScript.OnBuggy)
			if(WrongWay_Cpt>2f)
			{
				// Wrong Way shows when cpt & 31 is above 8, which is 23 of every 32 frames.
				int cpt =VblCounter_Display & 127;
				if((cpt & 31)>8)
					SpriteOverlay.Insert2DSprite(new Vector3(640,300,0), new Vector3(1f, 1f, 1),new Color(1,1,1,1),116);//Wrong Way
			}

		//display checkpoint
		if(DisplayCheckpointCpt>0)
		{
			// The checkpoint flashes on even frames while its timer, lowered by tf, stays
			// positive.
			if((VblCounter_Display & 1)==0)
				SpriteOverlay.Insert2DSprite(new Vector3(640f,400,0), new Vector3(1f, 1f, 1),new Color(1,1,1,1),120);//flash		
			DisplayCheckpointCpt-=tf;
		}

		//fleche de direction
		if(Heros_Arrow>=0)
		{
		    Vector3 Vd = Vector3.zero;
		    float an = 0;

		    
		    // Eight directions step by 45°, starting at -90 for case 0. Straight moves offset
		    // 160×Cpt on one axis and diagonals 80×Cpt on both.
		    switch(Heros_Arrow)
		    {
		        case 0:
		            Vd.y = -Heros_Arrow_Cpt*160;
		            an=-90;
		            break;
		        case 1:
		            Vd.x = Heros_Arrow_Cpt*80;
		            Vd.y = -Heros_Arrow_Cpt*80;
		            an=-90+45;
		            break;
		        case 2:
		            Vd.x = Heros_Arrow_Cpt*160;
		            an = 0;
		            break;
		        case 3:
		            Vd.x = Heros_Arrow_Cpt*80;
		            Vd.y = Heros_Arrow_Cpt*80;
		            an=90-45;
		            break;
		        case 4:
		            Vd.y = Heros_Arrow_Cpt*160;
		            an = 90;
		            break;
		        case 5:
		            Vd.x = -Heros_Arrow_Cpt*80;
		            Vd.y = Heros_Arrow_Cpt*80;
		            an =90+45;
		            break;
		        case 6:
		            Vd.x = -Heros_Arrow_Cpt*160;
		            an = 180;
		            break;
		        case 7:
		            Vd.x = -Heros_Arrow_Cpt*80;
		            Vd.y = -Heros_Arrow_Cpt*80;
		            an  = 180+45;
		            break;
		    }
			Vector3 Org = new Vector3(640f,400,0);
			Org+=Vd;


			SpriteOverlay.SetRenderingParametersIndex(6);//overlap (except with self)
		    SpriteOverlay.Insert2DSprite(Org, Vector3.one,Color.white,an,100);
			// Heros_Arrow_Cpt gains 2 per second and wraps at 1.5, so the arrow's slide repeats
			// every 0.75 s and reaches up to 240 px straight.
			Heros_Arrow_Cpt += tf*2;
			if(Heros_Arrow_Cpt>1.5f)
				Heros_Arrow_Cpt-=1.5f;
		}
   }


}
