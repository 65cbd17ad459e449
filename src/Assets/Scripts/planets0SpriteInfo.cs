/*
 * Holds a static table of four SPRSpriteInfo entries, read by array index.
 */
using UnityEngine;

public class planets0SpriteInfo{
	public planets0SpriteInfo(){}
	/// <summary>
	/// Every entry passes the same 250,250 integer pair; the last Vector2 is 199,54 for the first
	/// entry and 123,123 or 125,125 for the others.
	/// </summary>
	public static SPRSpriteInfo[] spriteInfo = {	new SPRSpriteInfo(0,0,new Vector2(0.00390625f,0.9960938f),new Vector2(0.4921875f,0.5078125f), 250,250,new Vector2(199,54)),
												new SPRSpriteInfo(0,0,new Vector2(0.4960938f,0.9960938f),new Vector2(0.984375f,0.5078125f), 250,250,new Vector2(123,123)),
												new SPRSpriteInfo(0,0,new Vector2(0.0078125f,0.5039063f),new Vector2(0.4960938f,0.015625f), 250,250,new Vector2(125,125)),
												new SPRSpriteInfo(0,0,new Vector2(0.5f,0.5039063f),new Vector2(0.9882813f,0.015625f), 250,250,new Vector2(125,125)) };

}
