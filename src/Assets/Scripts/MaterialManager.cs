/*
 * Caches runtime material copies so that each pairing of a source material and a shader type is
 * cloned only once. CreateMaterial searches the filled part of three parallel arrays for a
 * matching source instance ID and shader type. On a miss it clones the source, swaps in the shader
 * from Type2Shader and appends the clone. ResetMaterialManager destroys every cached copy and
 * empties the cache.
 */
using UnityEngine;

public static class MaterialManager
{
	#region MaterialManager
	/// <summary>
	/// Parallel arrays read together: slot i holds the clone, the shader type it was made for and
	/// the instance ID of its source material, and only slots below NbMaterial are searched.
	/// </summary>
	private static Material[] 					UniqueMaterial=new Material[512];
	private static ChangeShaderCollider.ShaderType[]	UniqueMaterialShaderType=new ChangeShaderCollider.ShaderType[512];
	private static int[] 						UniqueMaterialOriginalInstanceID=new int[512];
	private static int NbMaterial=0;

	/// <summary>
	/// Destroys the clones instead of just dropping them, so materials handed out earlier can no
	/// longer be used; the type and ID arrays are left untouched because zeroing NbMaterial hides
	/// them from the search.
	/// </summary>
	public static void ResetMaterialManager()
	{
		int cpt;
	
		for (cpt=0;cpt<512;cpt++)
			{
			if (UniqueMaterial[cpt]!=null)
				Object.Destroy(UniqueMaterial[cpt]);
			UniqueMaterial[cpt]=null;
			}
		NbMaterial=0;
	}

	/// <summary>
	/// Picks the shader for a type from GameController.GCO; a type with no case here, ORIGINAL
	/// among them, gives null.
	/// </summary>
	private static Shader		Type2Shader(ChangeShaderCollider.ShaderType type)
	{
	Shader		newshader=null;
	
	switch (type)
		{
	case ChangeShaderCollider.ShaderType.DIFFUSECOLOR: 		newshader=GameController.GCO.DiffuseColor_shader;break;
	case ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND: 		newshader=GameController.GCO.LitedDiffuseColorBlend_shader;break;
	case ChangeShaderCollider.ShaderType.DIFFUSECOLORADD: 		newshader=GameController.GCO.DiffuseColorAdd_shader;break;
	case ChangeShaderCollider.ShaderType.FLATCOLOR: 	newshader=GameController.GCO.FlatColor_shader;break;
	case ChangeShaderCollider.ShaderType.FLATCOLORADD: 	newshader=GameController.GCO.FlatColorAdd_shader;break;
	case ChangeShaderCollider.ShaderType.LITEDBUMPED:		newshader=GameController.GCO.LitedBumped_shader;break;
	case ChangeShaderCollider.ShaderType.LITEDBUMPEDSPECULAR: newshader=GameController.GCO.LitedBumpedSpecular_shader;break;
	case ChangeShaderCollider.ShaderType.LITEDDIFFUSE: 		newshader=GameController.GCO.LitedDiffuse_shader;break;
	case ChangeShaderCollider.ShaderType.LITEDDIFFUSEREFLECT: newshader=GameController.GCO.LitedDiffuseReflect_shader;break;
	case ChangeShaderCollider.ShaderType.LITEDDIFFUSEREFLECTCOLOR: newshader=GameController.GCO.LitedDiffuseReflectColor_shader;break;
	case ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLOR: newshader=GameController.GCO.LitedDiffuseColor_shader;break;
	case ChangeShaderCollider.ShaderType.LITEDDIFFUSEGLOW: newshader=GameController.GCO.LitedDiffuseGlow_shader;break;
	case ChangeShaderCollider.ShaderType.LITEDBUMPEDSPECULARREFLECT: newshader=GameController.GCO.LitedBumpedSpecularReflect_shader;break;
	case ChangeShaderCollider.ShaderType.BOSSBSRIMPACT: 	newshader=GameController.GCO.BossBSRImpact_shader;break;
	case ChangeShaderCollider.ShaderType.BOSSBSIMPACT: 		newshader=GameController.GCO.BossBSImpact_shader;break;
	case ChangeShaderCollider.ShaderType.BOSSLDIMPACT:	 	newshader=GameController.GCO.BossLDImpact_shader;break;
	case ChangeShaderCollider.ShaderType.LITEDDIFFUSESPECULAR:
		newshader=GameController.GCO.LitedDiffuseSpecular_shader;break;
		}
		return(newshader);
	}
	
	public static Material CreateMaterial(Material shared,ChangeShaderCollider.ShaderType typeshader)
	{
	int cpt;
	
	// Linear search: two calls with the same material and LITEDDIFFUSE return the same clone,
	// while a third call with FLATCOLOR misses and adds a second clone.
	for (cpt=0;cpt<NbMaterial;cpt++)
		if (UniqueMaterialOriginalInstanceID[cpt]==shared.GetInstanceID() && UniqueMaterialShaderType[cpt]==typeshader)
			return(UniqueMaterial[cpt]);
	
	UniqueMaterialOriginalInstanceID[NbMaterial]=shared.GetInstanceID();
	UniqueMaterialShaderType[NbMaterial]=typeshader;
	UniqueMaterial[NbMaterial]=new Material(shared);
	UniqueMaterial[NbMaterial].shader=Type2Shader(typeshader);
	// The post-increment returns the slot just filled and then grows the count.
	return(UniqueMaterial[NbMaterial++]);
	}
	#endregion
}
