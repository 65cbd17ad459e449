/*
 * Swaps the materials of a GameObject's child renderers between originals and recolored
 * replacements, toggles renderer groups and colliders, and turns visible meshes into exploding
 * debris. The constructor gathers child renderers, trail and line renderers, colliders and mesh
 * filters once, flags each renderer, and builds a deduplicated material table for the flag-1
 * renderers. The Assign methods walk the flag-1 renderers in that same order and use
 * RemapIndexMaterial to find each slot's unique entry, so the child hierarchy must not change
 * after construction. PreCalculBossImpactMaterial must run before SetShaderBossImpact.
 */
using UnityEngine;

public class ChangeShaderCollider {
  private GameObject go;

  private string goID;

  /// <summary>
  /// Material count of each renderer, by renderer index; the Assign methods use it to know how many
  /// slots to fill per renderer.
  /// </summary>
  private int[] NbMatPerRenderer;

  private Renderer[] ChildrenRenderer;

  private Component[] ChildrenTrailRenderer;

  private Component[] ChildrenLineRenderer;

  /// <summary>
  /// Role of each renderer by index: 0, 1, 2, 3 as listed in the constructor, and 4 for line
  /// renderers; only flag 1 takes part in material swapping.
  /// </summary>
  private ushort[] ChildrenRendererFlag;

  private Component[] ChildrenCollider;

  private MeshFilter[] ChildrenMeshFilter;

  public enum ColliderType {
    NORMAL = 0,
    NONE,
    UNKNOWN
  }

  public enum ShaderType {
    DIFFUSECOLOR = 0,
    DIFFUSECOLORADD,
    FLATCOLOR,
    FLATCOLORADD,
    LITEDBUMPED,
    LITEDBUMPEDSPECULAR,
    LITEDDIFFUSE,
    LITEDDIFFUSECOLOR,
    LITEDDIFFUSECOLORBLEND,
    LITEDBUMPEDSPECULARREFLECT,
    BOSSBSRIMPACT,
    BOSSBSIMPACT,
    BOSSLDIMPACT,
    LITEDDIFFUSEREFLECT,
    LITEDDIFFUSEREFLECTCOLOR,
    LITEDDIFFUSEGLOW,
    LITEDDIFFUSESPECULAR,
    ORIGINAL,
    UNKNOWN
  }

  public ShaderType CurrentType;

  public ColliderType ColType;

  /// <summary>
  /// One entry per unique material (deduplicated by instance ID), possibly replaced by a lower-cost
  /// material when not in Tegra mode; restored by AssignOriginal.
  /// </summary>
  private Material[]
    OriginalMaterial;

  /// <summary>
  /// Per unique material, the shader type chosen by PreCalculBossImpactMaterial; until that runs
  /// every entry is the enum's zero value, DIFFUSECOLOR.
  /// </summary>
  private ShaderType[] ImpactBossType;

  /// <summary>
  /// Per unique material, a copy of the original whose shader and color are rewritten for
  /// replacement and boss-impact looks.
  /// </summary>
  private Material[]
    NewMaterialForChange;

  /// <summary>
  /// ShaderType (as int) currently set on each NewMaterialForChange entry; starting at ORIGINAL
  /// makes the first replacement always set the shader, later ones only when the type changes.
  /// </summary>
  private int[] NewMaterialType;

  /// <summary>
  /// Maps each material slot, counted across flag-1 renderers in order, to its index in the
  /// unique-material arrays. Example: two renderers sharing material M give slots 0 and 1, both
  /// mapped to 0.
  /// </summary>
  private int[] RemapIndexMaterial;

  /// <summary>
  /// Number of unique materials stored so far; the arrays are sized for every slot of every
  /// renderer, so entries past this count stay unused.
  /// </summary>
  private int NbMaterial;

  private bool TegraMode = true;

  public ChangeShaderCollider(GameObject g, string id,
    int objectID,
    ShaderType ForNonTegra, bool d = false) {
    this.go = g;
    this.goID = id;
    this.CurrentType = ShaderType.ORIGINAL;
    // The mode in effect now also decides, inside AddMaterial, whether originals get replaced by
    // lower-cost materials.
    this.TegraMode = GameController.TegraMode;

    this.
      ChildrenCollider =
      this.go.GetComponentsInChildren<Collider> ();
    this.ChildrenMeshFilter = this.go.
        GetComponentsInChildren<MeshFilter> ();
    for (int i = 0; i < this.ChildrenCollider.Length; ++i) {
      Collider col;
      col = (Collider)this.ChildrenCollider[i];
    }

    this.ColType = ColliderType.UNKNOWN;

    this.ChildrenRenderer =
      this.go.GetComponentsInChildren<Renderer> ();
    this.ChildrenTrailRenderer =
      this.go.GetComponentsInChildren<TrailRenderer> ();
    this.ChildrenLineRenderer =
      this.go.GetComponentsInChildren<LineRenderer> ();

    // Clamped to at least 1 so the flag and count arrays are never empty, even for an object with
    // no renderers.
    int NumRen = this.ChildrenRenderer.Length;
    if (NumRen < 1) {
      NumRen = 1;
    }

    this.ChildrenRendererFlag = new ushort[NumRen];
    // flag==0 : engine
    // flag==1 : normal all others
    // flag==2 : trail
    // flag==3 : explo engine

    this.NbMatPerRenderer = new int[NumRen];
    // Counts slots on all renderers, not only flag-1 ones, so the per-material arrays are always
    // large enough.
    int totalnbmat = 0;
    for (int i = 0; i < this.ChildrenRenderer.Length; ++i) {
      this.NbMatPerRenderer[i] =
        this.ChildrenRenderer[i].sharedMaterials.Length;
      totalnbmat += this.NbMatPerRenderer[i];
    }

    this.OriginalMaterial = new Material[totalnbmat];
    this.NewMaterialForChange = new Material[totalnbmat];
    this.NewMaterialType = new int[totalnbmat];
    this.RemapIndexMaterial = new int[totalnbmat];
    this.ImpactBossType = new ShaderType[totalnbmat];
    this.NbMaterial = 0;
    int idmat = 0;
    for (int i = 0; i < this.ChildrenRenderer.Length; ++i) {
      this.ChildrenRendererFlag[i] = 1;
      // The checks run in order and a later match overwrites an earlier one: a material named
      // "ExploEngine" also contains "Engine", gets 0 first, then 3.
      if (this.ChildrenRenderer[i].sharedMaterial.name.
        Contains ("Engine") ) {
        this.ChildrenRendererFlag[i] = 0;
      }

      if (this.ChildrenRenderer[i].sharedMaterial.name.
        Contains ("ExploEngine") ) {
        this.ChildrenRendererFlag[i] = 3;
      }

      if (this.IsTrail (this.ChildrenRenderer[i]) ) {
        this.ChildrenRendererFlag[i] = 2;
      }

      if (this.IsLine (this.ChildrenRenderer[i]) ) {
        this.ChildrenRendererFlag[i] = 4;
      }

      // Only flag-1 renderers feed the material table; idmat advances only here, matching the
      // order the Assign methods use.
      if (this.ChildrenRendererFlag[i] == 1) {
        for (int j = 0;
               j < this.NbMatPerRenderer[i]; ++j) {
          this.AddMaterial (idmat++,
            ref this.
            ChildrenRenderer[i].sharedMaterials[j], ForNonTegra);
        }
      }

      // Every renderer starts enabled, whatever its flag.
      this.ChildrenRenderer[i].enabled = true;
    }

    // Calls AssignOriginal only if the global mode differs from the value copied at the start of
    // the constructor.
    this.UpdateTegraMode (GameController.TegraMode);
  }

  /// <summary>
  /// Changing mode only reapplies the OriginalMaterial list built at construction; it does not
  /// rebuild that list for the new mode.
  /// </summary>
  public void UpdateTegraMode (bool mode) {
    if (mode != this.TegraMode) {
      this.TegraMode = mode;
      this.AssignOriginal ();
    }
  }

  /// <summary>
  /// Reference comparison against the TrailRenderer components collected in the constructor.
  /// </summary>
  private bool IsTrail (Renderer r) {
    for (int i = 0; i < this.ChildrenTrailRenderer.Length; ++i) {
      if (r == (Renderer)this.ChildrenTrailRenderer[i]) {
        return true;
      }
    }

    return false;
  }

  private bool IsLine (Renderer r) {
    for (int i = 0; i < this.ChildrenLineRenderer.Length; ++i) {
      if (r == (Renderer)this.ChildrenLineRenderer[i]) {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// True only for the four shaders (bumped, bumped specular, bumped specular reflect, diffuse
  /// reflect) compared here by instance ID; AddMaterial lowers only materials using one of these.
  /// </summary>
  private bool NeedLowerShader (Shader s) {
    int sID = s.GetInstanceID ();

    Shader litedBumpedShader =
      this.Type2Shader (ShaderType.LITEDBUMPED);
    Shader litedBumpedSpecShader =
      this.Type2Shader (ShaderType.LITEDBUMPEDSPECULAR);
    Shader litedBumpedSpecReflShader =
      this.Type2Shader (ShaderType.LITEDBUMPEDSPECULARREFLECT);
    Shader litedDiffReflShader =
      this.Type2Shader (ShaderType.LITEDDIFFUSEREFLECT);

    if (sID == litedBumpedShader.GetInstanceID () ) {
      return true;
    }

    if (sID == litedBumpedSpecShader.GetInstanceID () ) {
      return true;
    }

    if (sID == litedBumpedSpecReflShader.GetInstanceID () ) {
      return true;
    }

    if (sID == litedDiffReflShader.GetInstanceID () ) {
      return true;
    }

    return false;
  }

  /// <summary>
  /// Records slot index; if m was already seen, the slot just points at the existing entry,
  /// otherwise m becomes a new unique entry.
  /// </summary>
  private void AddMaterial (int index, ref Material m,
    ShaderType nontegra) {
    // chk if material is already existent
    for (int i = 0; i < this.NbMaterial; ++i) {
      // Deduplication by instance ID: the same shared material on several slots is stored and
      // swapped only once.
      if (m.GetInstanceID () ==
        this.OriginalMaterial[i].GetInstanceID () ) {
        this.RemapIndexMaterial[index] = i;
        return;
      }
    }

    this.OriginalMaterial[this.NbMaterial] = m;
    // Reads the global mode, not the field; a lower material is made only when a non-ORIGINAL type
    // is requested and the shader is one NeedLowerShader accepts.
    if (!GameController.TegraMode) {
      if (nontegra != ShaderType.ORIGINAL) {
        if (!this.NeedLowerShader (m.shader) ) {
          nontegra = ShaderType.ORIGINAL;
        }
      }

      if (nontegra != ShaderType.ORIGINAL) {
        this.OriginalMaterial[this.NbMaterial] =
          MaterialManager.
          CreateMaterial (m, nontegra);
      }
    }

    // The replacement copy is made from m itself, not from any lowered material stored above.
    this.NewMaterialForChange[this.NbMaterial] = new Material (m);
    this.NewMaterialType[this.NbMaterial] =
      (int)ShaderType.ORIGINAL;
    this.RemapIndexMaterial[index] = this.NbMaterial;

    ++this.NbMaterial;
  }

  public void ResetGlobalVar () {
    this.ColType = ColliderType.UNKNOWN;
  }

  /// <summary>
  /// Explodes only the first enabled mesh filter per call and hides it, so repeated calls remove
  /// pieces one by one; returns Vector3.zero once none is enabled.
  /// </summary>
  public Vector3 ExplodeMeshFilter (Color tint) {
    for (int i = 0; i < this.ChildrenMeshFilter.Length; ++i) {
      if (this.ChildrenMeshFilter[i].renderer.enabled) {
        GameObject Debris =
          this.ChildrenMeshFilter[i].gameObject;
        // Launch vector is a random direction of length 20; the next value lies between 10 and 45
        // because Random.value is in 0..1.
        GameController.myStructManager.
        insert_objet_explode (Debris.transform.position,
            Debris.transform.rotation,
            this.ChildrenMeshFilter[i],
            this.ChildrenMeshFilter[i].renderer.sharedMaterial,
            Random.onUnitSphere * 20.0f, 10.0f +
            Random.value * 35.0f,
            false, tint);
        this.ChildrenMeshFilter[i].renderer.enabled =
          false;
        // Camera shake, sound with pitch between 1.0 and 1.5, and a light, all at the debris
        // position.
        GameController.TheCameraScript.
        SetCameraChoc3D (Debris.transform.position, 2.0f,
          2.0f);
        GameController.
        PlayExtra3D (Debris.transform.position,
          GameController.GCO.SOUND_explo,
          1.0f, 1.0f + Random.value * 0.5f);
        GameController.myStructManager.
        insert_light (Debris.transform.position, 1.0f,
          0.3f, 0.06f, 4.0f, 300.0f, 1.0f);
        return Debris.transform.position;
      }
    }

    return Vector3.zero;
  }

  /// <summary>
  /// Explodes every enabled mesh filter at once but adds a single light, at the first piece, for
  /// the whole burst.
  /// </summary>
  public void ExplodeAllMeshFilter (Color tint) {
    bool flag = false;
    for (int i = 0; i < this.ChildrenMeshFilter.Length; ++i) {
      if (this.ChildrenMeshFilter[i].renderer.enabled) {
        GameObject Debris =
          this.ChildrenMeshFilter[i].gameObject;
        GameController.myStructManager.
        insert_objet_explode (Debris.transform.position,
            Debris.transform.rotation,
            this.ChildrenMeshFilter[i],
            this.ChildrenMeshFilter[i].renderer.sharedMaterial,
            Random.onUnitSphere * 20.0f, 10.0f +
            Random.value * 35.0f,
            false, tint);
        this.ChildrenMeshFilter[i].renderer.enabled =
          false;

        if (!flag) {
          GameController.myStructManager.
          insert_light (Debris.transform.position, 1.0f,
            0.3f, 0.06f, 4.0f, 300.0f, 1.0f);
          flag = true;
        }
      }
    }
  }

  /// <summary>
  /// Uses pre-generated debris meshes for id instead of the object's own mesh filters; each piece
  /// is placed at the object's position plus its rotated bounds center and given the object's
  /// scale.
  /// </summary>
  public void ExplodeWithDebrisGenerator (Transform t, int id,
    Color tint, float speed) {
    bool flag = false;
    DebrisMesh[] meshs =
      GameController.TheDMG.GetGeneratedDebris (id);

    for (int i = 0;
           i < meshs.
           GetLength (0); ++i) {
      // Random direction scaled by speed, so speed sets the launch vector's length.
      Vector3 dir = Random.onUnitSphere * speed;

      GameController.myStructManager.
      insert_objet_explode (t.position + (t.rotation * meshs[i].
            debrisBoundsCenter),
        t.rotation, meshs[i].debrisMesh,
        meshs[i].originalMeshMaterials[0],
        dir,
        10.0f + Random.value * 35.0f, false, t.localScale,
        tint);

      if (!flag) {
        GameController.myStructManager.
        insert_light (t.position +
            (t.rotation * meshs[i].debrisBoundsCenter),
            1.0f, 0.3f, 0.06f, 4.0f, 300.0f, 1.0f);
        flag = true;
      }
    }

    // Hides every renderer, whatever its flag, since the debris now stands in for the object.
    this.SetVisible (false);
  }

  /// <summary>
  /// Like ExplodeAllMeshFilter but pieces never launch downward, the value passed after the
  /// direction is between 100 and 235, and the flag argument is true.
  /// </summary>
  public void ExplodeAllMeshFilterGROUND (Color tint) {
    bool flag = false;
    for (int i = 0; i < this.ChildrenMeshFilter.Length; ++i) {
      if (this.ChildrenMeshFilter[i].renderer.enabled) {
        GameObject Debris =
          this.ChildrenMeshFilter[i].gameObject;
        Vector3 dir = Random.onUnitSphere * 20.0f;
        // Mirrors the direction into the upper half: (0.3, -0.8, 0.5) * 20 gives y = -16, flipped
        // to +16.
        if (dir.y < 0.0f) {
          dir.y = -dir.y;
        }

        GameController.myStructManager.
        insert_objet_explode (Debris.transform.position,
            Debris.transform.rotation,
            this.ChildrenMeshFilter[i],
            this.ChildrenMeshFilter[i].renderer.sharedMaterial,
            dir, 100.0f +
            Random.value * 135.0f,
            true, tint);
        this.ChildrenMeshFilter[i].renderer.enabled =
          false;

        if (!flag) {
          GameController.myStructManager.
          insert_light (Debris.transform.position, 1.0f,
            0.3f, 0.06f, 4.0f, 300.0f, 1.0f);
          flag = true;
        }
      }
    }
  }

  public void ExplodeWithDebrisGeneratorGROUND (Transform t, int id,
    Color tint) {
    bool flag = false;
    DebrisMesh[] meshs =
      GameController.TheDMG.GetGeneratedDebris (id);

    for (int i = 0;
           i < meshs.
           GetLength (0); ++i) {
      // Length-40 random direction, then flipped upward like the mesh-filter ground version.
      Vector3 dir = Random.onUnitSphere * 40.0f;
      if (dir.y < 0.0f) {
        dir.y = -dir.y;
      }

      GameController.myStructManager.
      insert_objet_explode (t.position + (t.rotation * meshs[i].
            debrisBoundsCenter),
        t.rotation, meshs[i].debrisMesh,
        meshs[i].originalMeshMaterials[0],
        dir, 100.0f +
        Random.value * 135.0f, true, t.localScale,
        tint);

      if (!flag) {
        flag = true;
        GameController.myStructManager.
        insert_light (t.position +
            (t.rotation * meshs[i].debrisBoundsCenter),
            1.0f, 0.3f, 0.06f, 4.0f, 300.0f, 1.0f);
      }
    }

    this.SetVisible (false);
  }

  /// <summary>
  /// Counts all mesh filters, including those already hidden by an explosion.
  /// </summary>
  public int HowManyMeshFilter () {
    return this.ChildrenMeshFilter.Length;
  }

  /// <summary>
  /// Rebuilds each flag-1 renderer's material array from OriginalMaterial using the same slot order
  /// as construction.
  /// </summary>
  private void AssignOriginal () {
    int matid = 0;
    for (int i = 0; i < this.ChildrenRenderer.Length; ++i) {
      if (this.ChildrenRendererFlag[i] == 1) {
        // Reading materials gives per-renderer instances; they are destroyed before being replaced
        // so they do not accumulate with each swap.
        Material[] arrayOfMaterials =
          this.ChildrenRenderer[i].materials;
        foreach (Material m in arrayOfMaterials) {
          Object.Destroy (m);
        }

        for (int j = 0;
               j < this.NbMatPerRenderer[i]; ++j) {
          arrayOfMaterials[j] =
            this.OriginalMaterial[this.RemapIndexMaterial[matid++]];
        }

        this.ChildrenRenderer[i].materials = arrayOfMaterials;
      }
    }
  }

  /// <summary>
  /// All unique replacement materials get the same shader and color; the shader is only reassigned
  /// when its recorded type differs, while the color is set on every call.
  /// </summary>
  private void AssignReplacement (ShaderType type, Color c) {
    int matid = 0;
    // Null for ORIGINAL or UNKNOWN, as Type2Shader has no case for them.
    Shader s = this.Type2Shader (type);
    for (int i = 0; i < this.NbMaterial; ++i) {
      if (this.NewMaterialType[i] != (int)type) {
        this.NewMaterialType[i] = (int)type;
        this.NewMaterialForChange[i].shader = s;
      }

      this.NewMaterialForChange[i].color = c;
    }

    for (int i = 0; i < this.ChildrenRenderer.Length; ++i) {
      if (this.ChildrenRendererFlag[i] == 1) {
        Material[] arrayOfMaterials =
          this.ChildrenRenderer[i].materials;
        foreach (Material m in arrayOfMaterials) {
          Object.Destroy (m);
        }

        for (int j = 0;
               j < this.NbMatPerRenderer[i]; ++j) {
          arrayOfMaterials[j] =
            this.NewMaterialForChange[this.RemapIndexMaterial[matid++]];
        }

        this.ChildrenRenderer[i].materials = arrayOfMaterials;
      }
    }
  }

  /// <summary>
  /// Each unique material gets its own precomputed impact shader type, then the color and impact
  /// data; renderer arrays are rebuilt as in AssignReplacement.
  /// </summary>
  private void AssignReplacementBossImpact (Color c, Vector3 Impact,
    float _Attenuation) {
    int matid = 0;
    for (int i = 0; i < this.NbMaterial; ++i) {
      ShaderType t = this.ImpactBossType[i];
      if (this.NewMaterialType[i] != (int)t) {
        this.NewMaterialType[i] = (int)t;
        this.NewMaterialForChange[i].shader =
          this.Type2Shader (t);
      }

      this.NewMaterialForChange[i].SetColor ("_Color", c);
      // Packs the impact position into xyz and the attenuation into w of one vector.
      this.NewMaterialForChange[i].SetVector ("_Impact",
      new Vector4 (Impact.x,
        Impact.y,
        Impact.z,
        _Attenuation));
    }

    for (int i = 0; i < this.ChildrenRenderer.Length; ++i) {
      if (this.ChildrenRendererFlag[i] == 1) {
        Material[] arrayOfMaterials =
          this.ChildrenRenderer[i].materials;
        foreach (Material m in arrayOfMaterials) {
          Object.Destroy (m);
        }

        for (int j = 0;
               j < this.NbMatPerRenderer[i]; ++j) {
          arrayOfMaterials[j] =
            this.NewMaterialForChange[this.RemapIndexMaterial[matid++]];
        }

        this.ChildrenRenderer[i].materials = arrayOfMaterials;
      }
    }
  }

  public void SetVisible (bool v) {
    foreach (Renderer child in this.ChildrenRenderer) {
      child.enabled = v;
    }
  }

  /// <summary>
  /// Toggles only flag-1 renderers, leaving engines, trails and lines as they are.
  /// </summary>
  public void SetVisibleMesh (bool v) {
    for (int i = 0; i < this.ChildrenRenderer.Length; ++i) {
      if (this.ChildrenRendererFlag[i] == 1) {
        Renderer child = this.ChildrenRenderer[i];
        child.enabled = v;
      }
    }
  }

  public void SetVisibleEngine (bool v) {
    for (int i = 0; i < this.ChildrenRenderer.Length; ++i) {
      if (this.ChildrenRendererFlag[i] == 0) {
        Renderer child = this.ChildrenRenderer[i];
        child.enabled = v;
      }
    }
  }

  /// <summary>
  /// Flag-3 renderers are cast to ParticleSystemRenderer, so each must be one or the cast throws.
  /// Showing resets time to 0 before Play so the effect restarts from its start.
  /// </summary>
  public void SetVisibleExploEngine (bool v) {
    for (int i = 0; i < this.ChildrenRenderer.Length; ++i) {
      if (this.ChildrenRendererFlag[i] == 3) {
        Renderer child = this.ChildrenRenderer[i];
        child.enabled = v;
        if (v) {
          ParticleSystemRenderer child2;
          child2 =
            (ParticleSystemRenderer)
              this.ChildrenRenderer[i];
          child2.particleSystem.time = 0.0f;
          child2.particleSystem.Play ();
        } else {
          ParticleSystemRenderer child2;
          child2 =
            (ParticleSystemRenderer)
              this.ChildrenRenderer[i];
          child2.particleSystem.Stop ();
        }
      }
    }
  }

  /// <summary>
  /// True when no flag-3 renderer is visible to any camera, and also when there are none.
  /// </summary>
  public bool ParticuleExploEngineEnded () {
    bool isdead = true;
    for (int i = 0; i < this.ChildrenRenderer.Length; ++i) {
      if (this.ChildrenRendererFlag[i] == 3) {
        ParticleSystemRenderer child =
          (ParticleSystemRenderer)this.ChildrenRenderer[i];
        if (child.isVisible) {
          isdead = false;
        }
      }
    }

    return isdead;
  }

  public void SetVisibleTrail (bool v) {
    for (int i = 0; i < this.ChildrenRenderer.Length; ++i) {
      if (this.ChildrenRendererFlag[i] == 2) {
        Renderer child = this.ChildrenRenderer[i];
        child.enabled = v;
      }
    }
  }

  /// <summary>
  /// Returns at once if already NORMAL, so a second call with a different mask does nothing until
  /// the state changes or ResetGlobalVar runs.
  /// </summary>
  public void ActiveNormalCollider (uint mask) {
    if (this.ColType == ColliderType.NORMAL) {
      return;
    }

    for (int i = 0; i < this.ChildrenCollider.Length; ++i) {
      Collider col;
      col = (Collider)this.ChildrenCollider[i];
      // Shift binds tighter than &, so this tests bit 'layer' of mask: layer 8 with mask 0x100
      // gives 256 & 256, not zero, so the collider is enabled.
      if ((1 << col.gameObject.layer & mask) ==
        0) {
        continue;
      }

      // Enabled colliders are made triggers, reporting overlaps without physical collision
      // response.
      col.enabled = true;
      col.isTrigger = true;
    }

    this.ColType = ColliderType.NORMAL;
  }
  public void ActiveNoneCollider (uint mask) {
    if (this.ColType == ColliderType.NONE) {
      return;
    }

    for (int i = 0; i < this.ChildrenCollider.Length; ++i) {
      Collider col;
      col = (Collider)this.ChildrenCollider[i];
      if ((1 << col.gameObject.layer & mask) ==
        0) {
        continue;
      }

      col.enabled = false;
      col.isTrigger = false;
    }

    this.ColType = ColliderType.NONE;
  }

  /// <summary>
  /// Same as the masked version but for every collider regardless of layer.
  /// </summary>
  public void ActiveNormalCollider () {
    if (this.ColType == ColliderType.NORMAL) {
      return;
    }

    for (int i = 0; i < this.ChildrenCollider.Length; ++i) {
      Collider col;
      col = (Collider)this.ChildrenCollider[i];
      col.enabled = true;
      col.isTrigger = true;
    }

    this.ColType = ColliderType.NORMAL;
  }

  public void ActiveNoneCollider () {
    if (this.ColType == ColliderType.NONE) {
      return;
    }

    for (int i = 0; i < this.ChildrenCollider.Length; ++i) {
      Collider col;
      col = (Collider)this.ChildrenCollider[i];
      col.enabled = false;
      col.isTrigger = false;
    }

    this.ColType = ColliderType.NONE;
  }

  /// <summary>
  /// True as soon as any renderer, whatever its flag, is visible to some camera.
  /// </summary>
  public bool IsVisible () {
    foreach (Renderer child in this.ChildrenRenderer) {
      if (child.isVisible) {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Maps a shader to its type by comparing instance IDs with the shaders held by
  /// GameController.GCO; never returns ORIGINAL, and returns UNKNOWN for any other shader.
  /// </summary>
  private ShaderType Shader2Type (Shader s) {
    if (s.GetInstanceID () ==
      GameController.GCO.DiffuseColor_shader.GetInstanceID () ) {
      return ShaderType.
             DIFFUSECOLOR;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.LitedDiffuseColorBlend_shader.
      GetInstanceID () ) {
      return ShaderType.
             LITEDDIFFUSECOLORBLEND;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.DiffuseColorAdd_shader.
      GetInstanceID () ) {
      return ShaderType.
             DIFFUSECOLORADD;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.FlatColor_shader.GetInstanceID () ) {
      return ShaderType.FLATCOLOR;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.FlatColorAdd_shader.
      GetInstanceID () ) {
      return ShaderType.
             FLATCOLORADD;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.LitedBumped_shader.GetInstanceID () ) {
      return ShaderType.
             LITEDBUMPED;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.LitedBumpedSpecular_shader.
      GetInstanceID () ) {
      return ShaderType.
             LITEDBUMPEDSPECULAR;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.LitedDiffuse_shader.GetInstanceID () ) {
      return ShaderType.
             LITEDDIFFUSE;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.LitedDiffuseReflect_shader.
      GetInstanceID () ) {
      return ShaderType.
             LITEDDIFFUSEREFLECT;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.LitedDiffuseReflectColor_shader.
      GetInstanceID () ) {
      return ShaderType.
             LITEDDIFFUSEREFLECTCOLOR;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.LitedDiffuseColor_shader.
      GetInstanceID () ) {
      return ShaderType.
             LITEDDIFFUSECOLOR;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.LitedBumpedSpecularReflect_shader.
      GetInstanceID () ) {
      return ShaderType.
             LITEDBUMPEDSPECULARREFLECT;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.BossBSRImpact_shader.GetInstanceID () ) {
      return ShaderType.
             BOSSBSRIMPACT;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.BossBSImpact_shader.GetInstanceID () ) {
      return
        ShaderType.
        BOSSBSIMPACT;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.BossLDImpact_shader.GetInstanceID () ) {
      return
        ShaderType.
        BOSSLDIMPACT;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.LitedDiffuseGlow_shader.
      GetInstanceID () ) {
      return ShaderType.
             LITEDDIFFUSEGLOW;
    }

    if (s.GetInstanceID () ==
      GameController.GCO.LitedDiffuseSpecular_shader.
      GetInstanceID () ) {
      return ShaderType.
             LITEDDIFFUSESPECULAR;
    }

    return ShaderType.UNKNOWN;
  }

  /// <summary>
  /// Inverse of Shader2Type; ORIGINAL and UNKNOWN fall through and return null.
  /// </summary>
  private Shader Type2Shader (ShaderType type) {
    Shader s = null;
    switch (type) {
    case ShaderType.DIFFUSECOLOR:
      s = GameController.GCO.DiffuseColor_shader;
      break;
    case ShaderType.
      LITEDDIFFUSECOLORBLEND:
      s =
        GameController.GCO.
        LitedDiffuseColorBlend_shader;
      break;
    case ShaderType.DIFFUSECOLORADD:
      s =
        GameController.GCO.DiffuseColorAdd_shader;
      break;
    case ShaderType.FLATCOLOR:
      s =
        GameController.GCO.FlatColor_shader;
      break;
    case ShaderType.
      FLATCOLORADD:
      s = GameController.GCO.FlatColorAdd_shader;
      break;
    case ShaderType.LITEDBUMPED:
      s = GameController.GCO.
          LitedBumped_shader;
      break;
    case ShaderType.
      LITEDBUMPEDSPECULAR:
      s =
        GameController.GCO.
        LitedBumpedSpecular_shader;
      break;
    case ShaderType.
      LITEDDIFFUSE:
      s = GameController.GCO.
          LitedDiffuse_shader;
      break;
    case ShaderType.
      LITEDDIFFUSEGLOW:
      s =
        GameController.GCO.
        LitedDiffuseGlow_shader;
      break;
    case ShaderType.
      LITEDDIFFUSEREFLECT:
      s =
        GameController.GCO.
        LitedDiffuseReflect_shader;
      break;
    case ShaderType.
      LITEDDIFFUSEREFLECTCOLOR:
      s =
        GameController.GCO.
        LitedDiffuseReflectColor_shader;
      break;
    case ShaderType.
      LITEDDIFFUSECOLOR:
      s =
        GameController.GCO.
        LitedDiffuseColor_shader;
      break;
    case ShaderType.
      LITEDDIFFUSESPECULAR:
      s =
        GameController.GCO.
        LitedDiffuseSpecular_shader;
      break;
    case ShaderType.
      LITEDBUMPEDSPECULARREFLECT:
      s =
        GameController.GCO.
        LitedBumpedSpecularReflect_shader;
      break;
    case ShaderType.
      BOSSBSRIMPACT:
      s =
        GameController.GCO.
        BossBSRImpact_shader;
      break;
    case ShaderType.
      BOSSBSIMPACT:
      s = GameController.GCO.
          BossBSImpact_shader;
      break;
    case ShaderType.
      BOSSLDIMPACT:
      s =
        GameController.GCO.
        BossLDImpact_shader;
      break;
    }

    return s;
  }

  /// <summary>
  /// With the default force the materials are reapplied on every call; with force false the call is
  /// skipped when type equals CurrentType.
  /// </summary>
  public void SetShader (ShaderType type, Color c, bool force = true) {
    if (type != this.CurrentType || force) {
      if (type == ShaderType.
        ORIGINAL) {
        this.AssignOriginal ();
      } else {
        this.AssignReplacement (type, c);
      }

      this.CurrentType = type;
    }
  }

  public void SetUVScroll (string name, Vector2 offset) {
  }

  /// <summary>
  /// Picks an impact shader type per unique material from its stored original shader:
  /// bumped-specular-reflect gets type1, bumped-specular gets type2, and anything else type3.
  /// </summary>
  public void PreCalculBossImpactMaterial (ShaderType type1,
    ShaderType type2, ShaderType type3) {
    int matid = 0;
    Shader s1;
    s1 = this.Type2Shader (type1);
    Shader s2;
    s2 = this.Type2Shader (type2);
    Shader s3;
    s3 = this.Type2Shader (type3);
    for (int i = 0; i < this.NbMaterial; ++i) {
      ShaderType t;
      Shader s;
      // Classifies OriginalMaterial, which in non-Tegra mode may already be the lowered material,
      // so its shader decides the branch.
      switch (this.
        Shader2Type (
          this.OriginalMaterial[i]
            .
            shader)) {
      case ShaderType.
        LITEDBUMPEDSPECULARREFLECT:
        t =
          type1;
        s = s1;
        break;
      case ShaderType.
        LITEDBUMPEDSPECULAR:
        t =
          type2;
        s = s2;
        break;
      default:
        t =
          type3;
        s = s3;
        break;
      }

      this.ImpactBossType[matid] = t;
      ++matid;
    }
  }

  /// <summary>
  /// CurrentType becomes UNKNOWN so a later SetShader with force false still reapplies, as any real
  /// type differs from it.
  /// </summary>
  public void SetShaderBossImpact (Color c, Vector3 impact,
    float attenuation) {
    this.AssignReplacementBossImpact (c, impact, attenuation);
    this.CurrentType = ShaderType.UNKNOWN;
  }
}
