/*
 * Runs an asteroid that drifts along the level path toward the hero, tumbling and fading in by
 * camera depth. ApplyDamage and OnTriggerEnter only gather damage; Update applies it once per
 * frame, spawns explosions, and removes the asteroid on death. It is also removed when it falls
 * behind both the hero and the camera, or when KillBonus is set or hero energy reaches 0. Each
 * removal lowers GlobalNbAsteroid by one.
 */
using System;
using UnityEngine;

public class AsteroidScript : MonoBehaviour {

	ChangeShaderCollider cs;

	int Life;
	
	float Radius;
	
	Vector3 ExtraRotation;
	
	Vector3 Speed;
	
	int Force;


	
	/// <summary>
	/// Damage and its position collect between frames and are cleared at the end of each Update.
	/// </summary>
	Vector3 CurrentDamagePos;

	int CurrentDamage;

	/// <summary>
	/// Set when damage comes from ramming rather than shots, so Update grants no hit bonus for it.
	/// </summary>
	bool FakeDamage;
	

	int FlashCpt;

	MovementPathData pathData;
	Vector4 pathRelativeXY;

	
	void ApplyDamage(ColInfo data)
	{

		GameController.Check_Shoot_Accuracy();
		// Later hits are averaged with the running value, so hits a, b, c give ((a+b)/2+c)/2
		// rather than an equal mean.
		if (CurrentDamage == 0)
			CurrentDamagePos = data.pos;
		else {
			CurrentDamagePos += data.pos;
			CurrentDamagePos *=0.5f;
		}
		
		
		// Same decoding as a damage force elsewhere: 260 drops 256 to give 4, then keeps the low 7
		// bits.
		int M = (int) data.force;
		
		if (M >=512)
			M -=512;
		
		if (M >= 256)
			M -=256;
		
		M = M & 0x7F;  // masque de 7 bits;
		CurrentDamage += M;
		
		FlashCpt = 2;
		GameController.Add_Score(80);

	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == 11)
		{
			Vector3 OurPos = gameObject.transform.position;
			

			OurPos *=0.5f;

			Transform rootT = other.transform;
			
			while (rootT.parent)
				rootT = rootT.parent;

			// Passes Force to the other object's root.
			rootT.gameObject.SendMessage("ApplyDamage", new ColInfo(Force ,OurPos,other.gameObject), SendMessageOptions.DontRequireReceiver);

			// Damage of Life+1 guarantees death on the next Update: with Life 2 it applies 3 and
			// leaves -1.
			CurrentDamage = Life +1;
			CurrentDamagePos = OurPos;
			FakeDamage = true;

		}
	}
	void Awake ()
	{
		cs = new ChangeShaderCollider (gameObject, "asteroid", GetInstanceID(), ChangeShaderCollider.ShaderType.LITEDDIFFUSE);
		
		SphereCollider C = GetComponentInChildren<SphereCollider>();
		
		if (C != null)
			Radius = C.radius;
	
		else 
			Radius = 1.0f;
		
		ExtraRotation = UnityEngine.Random.onUnitSphere * 200.0f;
		
		Life = 2;
		CurrentDamage = 0;
		FlashCpt = 0;
		
		Speed.x = Speed.y = 0;
		// Init sets these values again and replaces this speed with -200.
		Speed.z = -1300;
		
		Force = 10;


	}
	/// <summary>
	/// Must follow Awake, which creates cs; the path data starts at percentage 0 and is then
	/// matched to the given position.
	/// </summary>
	public void Init(Vector3 pos)
	{
		cs.ResetGlobalVar();
		transform.position = pos;
		 
		ExtraRotation = UnityEngine.Random.onUnitSphere * 200.0f;
		
		Life = 2;
		CurrentDamage = 0;
		FlashCpt = 0;
		
		Speed.x = Speed.y = 0;
		Speed.z = -200;
		
		Force = 10;

		pathData.indexToLeftPathPlane = 0;
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(
			ref pathData, 0, pathData.indexToLeftPathPlane);
		GameController.pathManager.UpdatePathData(ref pathData, transform.position);

		GameController.Heros_stat_nmi_total++;


	}
	void Update()
	{
		
		
		bool Killme = false;
		float DTFSec = GameController.DeltaTimeFloat;

		Vector3 MyPos = transform.position;

		Vector3 Proj = GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(MyPos);

		
		GameController.Heros_stat_dodge_bullet_in_progress =1;


		if (FlashCpt > 0)
		{
			FlashCpt--;
			cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,Color.white,true);
		}
		else
		{

			// Alpha is (3000 - depth)/1000: depth 2500 gives 0.5, and depth 2000 or closer draws
			// the original opaque shader.
			float d = 3000 - Proj.z;
			d /= 1000.0f;
			if (d >= 1.0f)
				cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
			else
				cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND, new Color(1,1,1,d) ,true);

		}

		if (CurrentDamage>0)
		{
			Life -= CurrentDamage;
			
			float Scale = Radius*0.008f;
			
			
			if (!FakeDamage)
				GameController.record_hit_bonus();


			if (Life <=0)  // Mort
			{
				
				// Both branches throw the explosion forward with 60% of the hero's speed, rotated
				// into world space.
				GameController.myStructManager.insert_explosion(transform.position, Scale*1.0f , GameController.TheHeros.transform.rotation * (GameController.TheHeroScript.Speed*0.6f));

				Killme = true;
				
				GameController.InsertBonus(transform.position, BonusScript.BonusType.GOLD,true);

				GameController.Heros_stat_nmi_destroyed++;


			}
			else
			{
				
				GameController.myStructManager.insert_explosion(transform.position, Scale*1.0f, GameController.TheHeros.transform.rotation * (GameController.TheHeroScript.Speed*0.6f));
				
			}
		
			GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_explo,1,0.5f + UnityEngine.Random.value*0.5f);
			
			
		}

		Quaternion FWRotation = transform.rotation;



		GameController.pathManager.UpdatePathData(ref pathData, MyPos);

		// Speed is in path-plane space, so a negative z moves the asteroid back along the path
		// toward the hero.
		MyPos += pathData.pathPlane.localToWorldRotation*Speed* DTFSec;

		

		FWRotation *=  Quaternion.Euler(ExtraRotation*DTFSec);
		
		// The asteroid is removed only when it is behind the hero on the path and also behind the
		// camera.
		if (pathData.pathPlane.distanceOnPath < GameController.TheHeroScript.pathData.pathPlane.distanceOnPath)
    		if (Proj.z < 0)
		      Killme = true;


		// Also pulls the asteroid toward the hero by a fraction DTFSec*0.5 of the gap each frame.
		MyPos = Vector3.Lerp(MyPos,GameController.TheHeros.transform.position,DTFSec*0.5f);

		transform.rotation = FWRotation;
		
		transform.position = MyPos ;
		
		CurrentDamage = 0;
		FakeDamage = false;

		if (GameController.KillBonus)
			Killme = true;

		if (GameController.Heros_Energy ==0)
			Killme = true;

		if (Killme)
		{
			gameObject.SetActiveRecursively(false);
			GameController.myStructManager.GlobalNbAsteroid -=1;
		}


		
	}
	
}
