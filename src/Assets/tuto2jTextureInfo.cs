/*
 * Static SCRTextureFile descriptor: RGBA32, 1024 by 640, vectors (0,0.375) and (1,1).
 */
using UnityEngine;

public class tuto2jTextureInfo
{
	
  public static SCRTextureFile textureInfo = new SCRTextureFile(SCRTextureFile.SCRTextureFormat.RGBA32, 1024, 640,  new Vector2(0,0.375f), new Vector2(1,1));
}
