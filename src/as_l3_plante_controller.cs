/*
 * Runs a plant that fades in when the camera comes near, sways with an idle animation and burns
 * out once hit. Awake reads the collider, hides the plant and picks a random idle speed. Init
 * scales the radius, records the path progression and places four flame points on the ground.
 * Update runs Etat: state 0 handles the fade-in, the return to idle speed and the hit flash; state
 * 1 burns with flame sprites, smoke and darkening until FlammeCpt passes 15; state 2 does nothing.
 * ApplyDamage lifts the plant by ChocY, and Update eases it back down.
 */
using System;
using UnityEngine;

public class L3PlantScript : MonoBehaviour
{
	private ChangeShaderCollider cs;
	private int Etat;
	private MovementPathData pathData;
	private float BaseY;
	private float Gravity;
	private float Radius;
	private Vector3 Center;
	private int Cpt;
	private int EndZone;
	private int index;
	private int FlashCpt;
	private bool IsVisible;
	public int Live = 3;
	private int RomProgression;
	private float ChocY;
	private float OriginalY;
	private int Optim;
	private bool FirstTime;
	private float alpha;
	private float Cptf;
	private Vector3[] OffsetFlamme = new Vector3[4];
	private Animation Anime;
	private AnimationState AnimeState;
	private float AnimeSpeed;
	private float CurrentAnimeSpeed;
	private bool AppearWithFade;
	private float FlammeCpt;
	
	// ---------------
	private void ApplyDamage(ColInfo data)
	{
		// Only hits in state 0 with Live left count. Any hit, even later, sets a 10-unit upward
		// jolt. The force is decoded as in the cannon: 512 or more zeroes Live, 256 is removed,
		// and the low 7 bits are subtracted.
		if (Etat==0)
		{
			if (Live>0)
			{
				GameController.Check_Shoot_Accuracy();
			
 				int force = data.force;
				if (force >= (512))
				{
					force -= 512;
 					Live = 0;
				}
				if (force >= (256))
				{
					force -= 256;
				}
				force &= 127;
				
 				Live -= force;
				// A counted hit speeds the animation to 2 and starts burning in state 1, whatever
				// Live remains.
				CurrentAnimeSpeed = 2;
				if (Etat==0)
				{
					Etat = 1;
					FlammeCpt = 0;
					Cpt= 0;
				}
			}
		}
		ChocY = 10;
	}
	
	// ---------------
	private void Awake()
	{
		// The plant starts hidden and without colliders; Update shows it once the camera comes
		// near.
		cs = new ChangeShaderCollider(gameObject,"plant",GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE,false);
		
		SphereCollider s;
		
		s = GetComponentInChildren<SphereCollider>();
		if (s==null)
		{
			s = GetComponent<SphereCollider>();
		}
		
		if (s!=null)
		{
			Radius = s.radius;
			Center = s.center;
		}
		else
		{
			Radius = 1;
			Center = Vector3.zero;
		}

		cs.SetVisible(false);
 		cs.ActiveNoneCollider();
		
		Anime = GetComponentInChildren<Animation>();
		AnimeState = Anime["idle"];
		// Each plant gets its own idle speed between 0.25 and 1, which state 0 returns to after a
		// hit.
		AnimeState.speed = AnimeSpeed = CurrentAnimeSpeed = UnityEngine.Random.Range(0.25f,1.0f);
	}
	
	//-----------------
	public void Init(int idx)
	{
		cs.ResetGlobalVar();
		
		index = idx;
		
		Vector3 s;
		float ray;
		
		// The collider radius is scaled by the largest axis of the local scale, e.g. scale (2,5,3)
		// turns 1 into 5.
		s = transform.localScale;
		ray = s.x;
		if (s.y>ray)
		{
			ray = s.y;
		}
		if (s.z>ray)
		{
			ray = s.z;
		}
		Radius *= ray;
		
		pathData.indexToLeftPathPlane = 0;
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref pathData,GameController.CurrentStaticAndDynamic[index].startingPercentage,pathData.indexToLeftPathPlane);
		GameController.pathManager.UpdatePathData(ref pathData,transform.position);
		RomProgression = (int) (pathData.pathPlane.percentage*1000.0f);
		
		Etat = 0;
 		alpha = 0.0f;
		FlashCpt = 0;
		ChocY = 0;
		OriginalY = transform.position.y;
		
		// Optim takes 0 and 1 in turn across plants, so idle plants are processed on alternate
		// frames.
		Optim = GameController.MultiOptimCpt++ & 1;
		FirstTime = true;
		
		Cpt = 0;
		AppearWithFade = true;
		
		// The four flame points sit at random horizontal offsets of at most half the radius around
		// the plant, each dropped to the terrain base.
		for (int j=0; j<4; j++)
		{
			OffsetFlamme[j] = UnityEngine.Random.onUnitSphere * Radius * 0.5f;
			OffsetFlamme[j].y = 0;
			OffsetFlamme[j] += transform.position;
			OffsetFlamme[j].y = GameController.TheTerrainScript.GetBaseY(ref OffsetFlamme[j]);
		}
	}
	
	// ---------------
	void draw_flamme(float level)
	{
		int k;
		
		if (level < 0) level = 0;
		if (level > 1) level=  1;
		
		GameController.SpriteEffect.SetRenderingParametersIndex(1);

		// The flame sprite cycles through indices 8 to 10, advancing every 32 display counts.
		k = (GameController.VblCounter_Display >> 5) % 3;
		
		Color c = new Color(level,level,level,1);
		
		for (int j=0; j<4; j++)
		{
			// Sizes are re-randomised each call; at full level widths range from 0.25 to 0.5 and
			// heights from 0.5 to 1.0.
			float ep = (0.05f+0.05f*UnityEngine.Random.value) * level * 5;
			float ph = (0.05f+0.05f*UnityEngine.Random.value) * level * 10;

			GameController.SpriteEffect.Insert3DSprite(OffsetFlamme[j],new Vector3(ep*2,ph*2,1),c,8+k);
		}
	}
	
	// ---------------
	private void Update()
	{
		// A quiet plant (state 0, no flash, no jolt) skips frames whose display counter parity
		// equals Optim.
		if (Etat==0 && FlashCpt==0 && ChocY <= 0 &&(GameController.VblCounter_Display & 1) == Optim)
		{
			return;
		}
		bool dis;
		Vector3 pos;
		float delta = GameController.DeltaTimeFloat;
		Vector3 v;
		
		dis = false;
		if (GameController.Heros_Progression > GameController.CurrentStaticAndDynamic[index].endingPercentage * 1000)
		{
			dis = true;
		}
		
		if (dis)
		{
			gameObject.SetActiveRecursively(false);
			return;
		}

		pos = transform.position;

		IsVisible = cs.IsVisible();

		switch (Etat)
		{
		case 0:
			if (AppearWithFade)
			{
				// The fade-in starts when the plant is less than 12000 ahead and within 6000
				// sideways in camera space. Alpha then rises by twice the real delta per frame,
				// and at 1 the original shader and colliders are restored.
				if (alpha==0.0f)
				{
					Vector3 camPos;
					camPos = GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(transform.position);
					if (camPos.z<12000 && Mathf.Abs(camPos.x) < 6000)
					{
						cs.SetVisible(true);
						alpha = 0.01f;
						cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND,new Color(1,1,1,alpha),true);
					}
				}
				else
				{
					alpha +=  GameController.DeltaTimeFloatReal*2;
					if (alpha >= 1.0f)
					{
						cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
						alpha = 1.0f;
						AppearWithFade = false;
						cs.ActiveNormalCollider();
					}
					else
					{
						cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND,new Color(1,1,1,alpha),true);
					}
				}
			}

 			// After a hit the animation speed eases back toward the plant's own speed and snaps to
 			// it once within 0.1.
 			if (CurrentAnimeSpeed > AnimeSpeed + 0.1f)
			{
				CurrentAnimeSpeed = Mathf.Lerp(CurrentAnimeSpeed,AnimeSpeed,delta);
				
				if (CurrentAnimeSpeed <= AnimeSpeed + 0.1f)
				{
					CurrentAnimeSpeed = AnimeSpeed;
				}
				AnimeState.speed = CurrentAnimeSpeed;
			}
			
			if (FlashCpt>0)
			{
				FlashCpt--;
				if (FlashCpt==0)
				{
					cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
				}
			}
			
			break;

		case 1:
			// The flame level grows from 0.1 to 1 as FlammeCpt reaches 9. The plant darkens to 1 -
			// 0.7*level, e.g. 0.3 at full level. Past 15 the animation stops and state 2 holds.
			FlammeCpt += delta * 3.0f;
			float lev = 0.1f + FlammeCpt*0.1f;
			if (lev > 1) lev = 1;
 			float v1 = 1-lev*0.7f;
			if (IsVisible)
			{
				cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLOR,new Color(v1,v1,v1,1),true);
				draw_flamme(lev);
			}
			Cpt++;
			if ((Cpt & 7) == 0)
			{
				Vector2 v2 = UnityEngine.Random.insideUnitCircle * 5.0f;
				GameController.myStructManager.insert_smoke(transform.position + new Vector3(v2.x,0,v2.y),Radius*0.01f,(Vector3.up * 100.0f) * lev,30,2);
			}
 			// Meanwhile the animation slows toward 0.
 			CurrentAnimeSpeed = Mathf.Lerp(CurrentAnimeSpeed,0,delta*0.5f);
			AnimeState.speed = CurrentAnimeSpeed;

			if (FlammeCpt > 15)
			{
				Etat = 2;

				AnimeState.speed = 0;
				Anime.Stop();
			}
		
			break;
		case 2:
			break;
		}
		
		// A negative ChocY snaps the plant back to its original height. A positive one lifts it
		// and decays at rate delta*8, then becomes -1 below 0.1 so a later processed frame resets
		// the height.
		if (ChocY < 0)
		{
			v = pos;
			v.y = OriginalY;
			transform.position = v;
			ChocY = 0;
		}
		if (ChocY > 0)
		{
			v = pos;
			v.y = OriginalY + ChocY;
			transform.position = v;
			ChocY = Mathf.Lerp(ChocY,0.0f,delta*8);
			if (ChocY < 0.1f)
			{
				ChocY = -1.0f;
			}
		}
	}
	
}
