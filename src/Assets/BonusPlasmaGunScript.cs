using UnityEngine;

// Bonus canon plasma (pose par GameController.InsertBonusPlasmaGun) : le heros qui le touche prend le canon plasma
public class BonusPlasmaGunScript : MonoBehaviour
{
	float Energy;
	Vector3 Pos;
	float VitesseY;
	float Delai;

	// hauteur d'ou tombe le canon qui arrive
	const float HAUTEUR_ARRIVEE = 500.0f;

	void Awake()
	{
		// ramasse au contact du heros : son collider est un trigger
		collider.isTrigger = true;
	}

	public void Init(Vector3 pos, float energy, bool arriving)
	{
		Energy = energy;
		Pos = pos;
		if (arriving == true)
		{
			Pos.y += HAUTEUR_ARRIVEE;
		}
		VitesseY = 0;
		// le canon lache par le heros ne se reprend pas aussitot
		Delai = (arriving == true) ? 0.0f : 1.0f;
		transform.position = Pos;
		// canon vide : rien a ramasser
		if (Energy <= 0)
		{
			gameObject.SetActiveRecursively(false);
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (other.gameObject.layer != (int)GameController.LAYER.HEROS)
			return;
		if (Delai > 0)
			return;
		if (GameController.Heros_CanProcessBonus == false)
			return;
		GameController.TheHeroScript.SetPlasmaGun(true, Energy);
		GameController.PlayBonus(GameController.GCO.SOUND_powerup);
		gameObject.SetActiveRecursively(false);
	}

	void Update()
	{
		if (PauseScript.PauseStatus > 0)
			return;

		float df = GameController.DeltaTimeFloat;
		Delai -= df;

		// tombe jusqu'au sol
		if (GameController.TheTerrainScript != null)
		{
			float sol = GameController.TheTerrainScript.GetBaseY(ref Pos);
			if (Pos.y > sol)
			{
				VitesseY -= 400.0f * df;
				Pos.y += VitesseY * df;
				if (Pos.y < sol)
				{
					Pos.y = sol;
					VitesseY = 0;
				}
			}
		}
		transform.position = Pos;

		// zone au sol quittee : retour au pool
		if (GameController.MustBeOnGround == false)
		{
			gameObject.SetActiveRecursively(false);
		}
	}
}
