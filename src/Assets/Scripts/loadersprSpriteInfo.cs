/*
 * Holds a static table of four SPRSpriteInfo entries, read by array index.
 */
using UnityEngine;

public class loadersprSpriteInfo{
	public loadersprSpriteInfo(){}
	/// <summary>
	/// In every entry the two Vector2 values after the leading zeros lie between 0 and 1, and the
	/// first has the larger y.
	/// </summary>
	public static SPRSpriteInfo[] spriteInfo = {	new SPRSpriteInfo(0,0,new Vector2(0,0.3261719f),new Vector2(0.4179688f,0.1933594f), 214,68,new Vector2(1,1)),
												new SPRSpriteInfo(0,0,new Vector2(0.03125f,0.484375f),new Vector2(0.703125f,0.3417969f), 344,73,new Vector2(1,1)),
												new SPRSpriteInfo(0,0,new Vector2(0,0.7167969f),new Vector2(0.8222656f,0.5f), 421,111,new Vector2(197,55)),
												new SPRSpriteInfo(0,0,new Vector2(0.015625f,0.984375f),new Vector2(0.96875f,0.7324219f), 488,129,new Vector2(246,64)) };

}
