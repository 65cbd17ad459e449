using UnityEngine;

// Bonus a ramasser (objets des pools Bonus*Prefab, poses par GameController.InsertBonus)
public class BonusScript : MonoBehaviour
{
	public enum BonusType
	{
		SHIELD,
		LIFE,
		LOCK,
		GOLD,
		POWER
	};

	public BonusType Type;
	bool ShouldMove;

	// distance ou le bonus mobile est aspire par le heros
	const float DISTANCE_ASPIRE = 300.0f;

	void Awake()
	{
		// ramasse au contact du heros : son collider est un trigger
		collider.isTrigger = true;
	}

	public void Init(Vector3 pos, BonusType type, bool shouldmove)
	{
		transform.position = pos;
		Type = type;
		ShouldMove = shouldmove;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer != (int)GameController.LAYER.HEROS)
			return;
		if (GameController.Heros_CanProcessBonus == false)
			return;
		GameController.Apply_Bonus(Type);
		// retour au pool
		gameObject.SetActiveRecursively(false);
	}

	void Update()
	{
		if (PauseScript.PauseStatus > 0)
			return;

		Vector3 pos = transform.position;

		if (ShouldMove)
		{
			// aspire par le heros quand il passe pres
			Vector3 h = GameController.TheHeros.transform.position;
			if ((h - pos).magnitude < DISTANCE_ASPIRE)
			{
				pos = Vector3.Lerp(pos, h, GameController.DeltaTimeFloat * 5.0f);
				transform.position = pos;
			}
		}

		// laisse derriere la camera en vol (au sol, jusqu'a la fin de la zone) : retour au pool
		Vector3 tlp = GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(pos);
		if ((tlp.z < 0.0f) && (GameController.MustBeOnGround == false))
		{
			gameObject.SetActiveRecursively(false);
		}
	}
}
