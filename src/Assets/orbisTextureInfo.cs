/*
 * Holds a static RGBA32 SCRTextureFile, 512 by 512, vectors (0,0), (1,1).
 */
using UnityEngine;

public class orbisTextureInfo
{
	
  public static SCRTextureFile textureInfo = new SCRTextureFile(SCRTextureFile.SCRTextureFormat.RGBA32, 512, 512,  new Vector2(0,0), new Vector2(1,1));
}
