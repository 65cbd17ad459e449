using UnityEngine;

// Grosse tourelle des niveaux 4 et 5 : le heros pose dans la zone au sol monte dessus et tire ses obus (HeroScript, etats TOURRELLE)
public class BigTourelleScript : MonoBehaviour
{
	public GameObject TheCannon;
	public float recoil;
	public float recoilimpact;
	public int TotalMissile;

	ChangeShaderCollider cs;
	int index;
	int Etat;

	// obus en vol
	GameObject VC;
	VirtualCollisionScript VCs;
	Vector3 ObusPos;
	Vector3 ObusDir;
	float ObusVie;

	const int NB_OBUS = 12;
	const float VITESSE_OBUS = 4000.0f;
	const float RAYON_OBUS = 40.0f;
	const float VIE_OBUS = 1.5f;

	void Awake()
	{
		cs = new ChangeShaderCollider(gameObject, "tourelle", GetInstanceID(), ChangeShaderCollider.ShaderType.ORIGINAL, false);
		TheCannon = GameController.GetChild(gameObject, "cannon");
	}

	public void Init(int indx, int deb)
	{
		cs.ResetGlobalVar();
		index = indx;
		Etat = 0;
		recoil = 0;
		recoilimpact = 0;
		TotalMissile = NB_OBUS;
		VC = null;
		VCs = null;
		cs.SetVisible(true);
	}

	// le heros cache la tourelle quand il s'y installe et la tourne dans l'axe du chemin
	public void SetVisibilityTourelle(bool visible, Quaternion q)
	{
		cs.SetVisible(visible);
		if (visible == false)
		{
			TheCannon.transform.rotation = q;
			Etat = 2;
		}
	}

	public void Shoot()
	{
		if (TotalMissile <= 0)
			return;
		TotalMissile--;
		recoil = 1.0f;

		free_obus();
		ObusPos = TheCannon.transform.TransformPoint(0, 0, 150);
		ObusDir = TheCannon.transform.rotation * Vector3.forward;
		ObusVie = 0;
		VC = GameController.GetVirtualCollisionFromPool();
		if (VC != null)
		{
			VCs = VC.GetComponent<VirtualCollisionScript>();
			VC.SetActiveRecursively(true);
			VCs.Init(8192u, ObusPos, RAYON_OBUS, 926, 0, 100, 0, 2.0f);
			VCs.SetMissile(true);
		}
		GameController.PlayExtra3D(ObusPos, GameController.GCO.SOUND_rlaunch, 1.0f, 1.0f);
		GameController.myStructManager.insert_smoke(ObusPos, 0.2f, ObusDir * 100.0f, 0, 1);
		GameController.TheCameraScript.SetCameraChoc(1.0f, 1.0f);
	}

	// le heros meurt ou perd la tourelle
	public void TheEnd()
	{
		free_obus();
		cs.SetVisible(true);
		Etat = 3;
	}

	void free_obus()
	{
		if (VC != null)
		{
			VCs.Stop();
			VC.SetActiveRecursively(false);
		}
		VC = null;
		VCs = null;
	}

	void explose_obus()
	{
		GameController.myStructManager.insert_explosion(ObusPos, 0.2f, Vector3.zero);
		GameController.PlayExtra3D(ObusPos, GameController.GCO.SOUND_explo, 1.0f, 0.5f + Random.value * 0.5f);
		GameController.TheCameraScript.SetCameraChoc3D(ObusPos, 2.0f, 2.0f);
		free_obus();
	}

	void Update()
	{
		if (PauseScript.PauseStatus > 0)
			return;

		float df = GameController.DeltaTimeFloat;
		HeroScript h = GameController.TheHeroScript;

		switch (Etat)
		{
		case 0:	// attend le heros
			if (GameController.Heros_Progression > GameController.CurrentStaticAndDynamic[index].endingPercentage * 1000.0f)
			{
				gameObject.SetActiveRecursively(false);
				return;
			}
			// la zone au sol de la tourelle : le heros s'y est pose, le checkpoint est leve
			if ((GameController.Heros_Energy > 0) && (GameController.GroundZoneCheckPoint == -1)
				&& (GameController.GroundZoneStart >= GameController.CurrentStaticAndDynamic[index].startingPercentage * 1000.0f)
				&& (GameController.GroundZoneEnd <= GameController.CurrentStaticAndDynamic[index].endingPercentage * 1000.0f)
				&& (h.OnTourelle == false) && (h.Etat == HeroScript.StateRobot.ETAT_ROBOT_STATIC))
			{
				Etat = 1;
				h.choisi_etat_ride_tourrelle(gameObject);
			}
			break;
		case 1:	// le heros monte
			break;
		case 2:	// le heros tire
			recoil = Mathf.Lerp(recoil, 0, df * 2.0f);
			recoilimpact = Mathf.Lerp(recoilimpact, 0, df * 4.0f);
			// le canon suit la visee du heros
			TheCannon.transform.rotation = GameController.TheHeros.transform.rotation;
			if (VC != null)
			{
				ObusPos += ObusDir * VITESSE_OBUS * df;
				ObusVie += df;
				VCs.Run(ObusPos, RAYON_OBUS, true);
				if (VCs.AllTimeCollided() || (ObusVie > VIE_OBUS) || (ObusPos.y < GameController.TheTerrainScript.GetBaseY(ref ObusPos)))
				{
					explose_obus();
				}
			}
			// le heros est reparti : la tourelle le libere
			if ((h.Etat != HeroScript.StateRobot.ETAT_ROBOT_STATIC_TOURRELLE) && (h.Etat != HeroScript.StateRobot.ETAT_ROBOT_CHOC_TOURELLE))
			{
				h.OnTourelle = false;
				TheEnd();
			}
			break;
		case 3:	// finie
			if (GameController.Heros_Progression > GameController.CurrentStaticAndDynamic[index].endingPercentage * 1000.0f)
			{
				gameObject.SetActiveRecursively(false);
			}
			break;
		}
	}
}
