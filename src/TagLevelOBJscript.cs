using UnityEngine;


/// <summary>
/// Update also runs in the editor, so culling and colour show while editing.
/// </summary>
[ExecuteInEditMode()]
public class TagLevelOBJscript : MonoBehaviour 
{
	public enum TagType
	{
		STATIC,
		DYNAMIC,
		SPAWNPOINT,
		SPAWNARRIVAL
	};

	public TagType TheType;
	/// <summary>
	/// Children stay shown up to this distance: at 1000, a camera 1000.5 away hides them.
	/// </summary>
	public float DistanceClipping = 1000.0f;
	public int IDspawn = -1;
	public Color MainColor = Color.white;
	public float DebugDistanceValue;
	public int SpawnGROUND;
	/// <summary>
	/// Starts white, so a white MainColor never enters the colour loop.
	/// </summary>
	Color OldColor = Color.white;

	Renderer[] ChildrenRenderer;
	Camera TheCam;

	// Chiamata alla nascita dell'oggetto
	void Awake () 
	{
		// Cached once, so renderers added later are neither culled nor coloured.
		ChildrenRenderer = GetComponentsInChildren<Renderer>();
		// Nascosto di default
		Visible = false;
		// Portiamolo visibile a meno di effetti gravi
		SetVisible(true);
		// Cam per il culling
		TheCam = GameObject.FindWithTag("MainCamera").camera;
	}

	// Setta in automatico il colore principale se supportato dal materiale
	void SetMainColor()
	{
		// Stays false unless some child uses the dedicated shader, in which case the colour
		// reverts to white.
		bool got = false;
		// Colore cambiato?
		if(MainColor != OldColor)
		{
			OldColor = MainColor;
			// Set per tutti i figli che lo supportano
			for(int i=0; i<ChildrenRenderer.Length; ++i)
			{
				Renderer rend = ChildrenRenderer[i];
				// Tecnica dedicata?
				if(rend.material.shader.name == "ZalleVo/DiffuseColor")
				{
					rend.material.color = MainColor;
					got = true;
				}
			}

			// Se non avessimo fatto modifiche resettiamo
			if(!got)
				MainColor = OldColor = Color.white;
		}
	}

	// Corretta visibilità di tutti i figli
	bool Visible = true;
	/// <summary>
	/// Acts only when the value changes, so Awake sets Visible false first to make this first call
	/// enable every renderer.
	/// </summary>
	void SetVisible(bool v)
	{
		if(v != Visible)
		{
			// Set per tutti i figli
			for(int i=0; i<ChildrenRenderer.Length; ++i)
			{
				Renderer rend = ChildrenRenderer[i];
				rend.enabled = v;
			}

			// Memoizzo nuova visibilità
			Visible = v;
		}
	}

	// Pompa la distance-culling reale
	void Update()
	{
		// Dist corrente
		float v = (transform.position - TheCam.transform.position).magnitude;

		// Debug relativa
		DebugDistanceValue = v;

		// Nascondo/Mostro
		if(v <= DistanceClipping)
			SetVisible(true);
		else
			SetVisible(false);

		// Abbiamo un base color OGGETTO?
		SetMainColor();
	}
}

// Dato oggetto
public class TaggedObjectInfo
{
	public int itemId;
	public float startingPercentage, endingPercentage;
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 scaling;
	public float clipDist;
	public int spawnGround;
	public TagLevelOBJscript.TagType type;
	public Color color;
	
	public TaggedObjectInfo(
		int id, 
		float sPerc, 
		float ePerc, 
		Vector3 pos, 
		Quaternion rot, 
		Vector3 scal,
		float clip,
		int ground,
		Color c,
		TagLevelOBJscript.TagType t
	) 
	{
		itemId = id;
		startingPercentage = sPerc;
		endingPercentage = ePerc;
		position = pos;
		rotation = rot;
		scaling = scal;
		clipDist = clip;
		spawnGround = ground;
		color = c;
		type = t;
	}
}

// Dato spawn point
public class TaggedSpawnPointInfo
{
	public TagLevelOBJscript.TagType type;
	public Vector3 position;
	public int id;
	public int spawnGround;
	
	public TaggedSpawnPointInfo(TagLevelOBJscript.TagType t, Vector3 pos, int i, int g)
	{
		type = t;
		position = pos;
		id = i;
		spawnGround = g;
	}
}
