/*
 * Holds the level 1 placement table as one static array of TaggedObjectInfo rows, each built from
 * an item id, two fractional values, a position, a rotation, a scale, a float, an integer, a
 * colour and a TagType. The 36 STATIC rows use item ids 0 and 2 to 36, once each. They alternate
 * between x = 900 and x = -900 and step 2000 units in z, from 3800 to 73800. Their first value
 * rises by 0.025 a row and their second is always 0.1 above it: Building1A has 0.085 and 0.185 at
 * z 9800. The four DYNAMIC rows all use item id 1, carry 1 to 4 in the integer slot where every
 * static row has 0, and have equal first and second values. Every row but the last has the
 * identity rotation, unit scale, 4000 and opaque white.
 */
using UnityEngine;

// Objets du niveau 1 (ville) pour level1script : l'implantation d'origine manque, un objet de chaque itemId le long du chemin
// (ligne droite selon +z, 80000 unites), les bidons dans les zones au sol de GameScript.Level1, sur le chemin du niveau (Level1Way du plug-in : toits et rue) ; derniere ligne : fin de table
public class Level1StaticAndDynamicObjectInfo {
	/// <summary>
	/// Rows are listed in ascending order of their first fractional value. Each DYNAMIC row sits
	/// where its value falls: its 0.183 puts the first one between Building4A at 0.16 and
	/// Building5A at 0.185, and 0.339, 0.657 and 0.779 place the others the same way. The closing
	/// row holds -1 in every field and STATIC as its tag, so a new row goes before it.
	/// </summary>
	public static TaggedObjectInfo[] taggedObjectInfo = {
		new TaggedObjectInfo(0, 0.01f, 0.11f, new Vector3(900.0f, 0.0f, 3800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// ArcDeTriomphe
		new TaggedObjectInfo(2, 0.035f, 0.135f, new Vector3(-900.0f, 0.0f, 5800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Border
		new TaggedObjectInfo(3, 0.06f, 0.16f, new Vector3(900.0f, 0.0f, 7800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// BuildWareHouse
		new TaggedObjectInfo(4, 0.085f, 0.185f, new Vector3(-900.0f, 0.0f, 9800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Building1A
		new TaggedObjectInfo(5, 0.11f, 0.21f, new Vector3(900.0f, 0.0f, 11800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Building2A
		new TaggedObjectInfo(6, 0.135f, 0.235f, new Vector3(-900.0f, 0.0f, 13800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Building3A
		new TaggedObjectInfo(7, 0.16f, 0.26f, new Vector3(900.0f, 0.0f, 15800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Building4A
		new TaggedObjectInfo(1, 0.183f, 0.183f, new Vector3(7682.0f, 0.0f, 19055.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 1, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.DYNAMIC),	// Bidon, zone au sol 1
		new TaggedObjectInfo(8, 0.185f, 0.285f, new Vector3(-900.0f, 0.0f, 17800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Building5A
		new TaggedObjectInfo(9, 0.21f, 0.31f, new Vector3(900.0f, 0.0f, 19800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Building6A
		new TaggedObjectInfo(10, 0.235f, 0.335f, new Vector3(-900.0f, 0.0f, 21800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// CableA
		new TaggedObjectInfo(11, 0.26f, 0.36f, new Vector3(900.0f, 0.0f, 23800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// CableAS
		new TaggedObjectInfo(12, 0.285f, 0.385f, new Vector3(-900.0f, 0.0f, 25800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// CableB
		new TaggedObjectInfo(13, 0.31f, 0.41f, new Vector3(900.0f, 0.0f, 27800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// CableBS
		new TaggedObjectInfo(14, 0.335f, 0.435f, new Vector3(-900.0f, 0.0f, 29800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Dome
		new TaggedObjectInfo(1, 0.339f, 0.339f, new Vector3(21637.0f, 0.0f, 22648.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 2, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.DYNAMIC),	// Bidon, zone au sol 2
		new TaggedObjectInfo(15, 0.36f, 0.46f, new Vector3(900.0f, 0.0f, 31800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Ebox
		new TaggedObjectInfo(16, 0.385f, 0.485f, new Vector3(-900.0f, 0.0f, 33800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// FountainA
		new TaggedObjectInfo(17, 0.41f, 0.51f, new Vector3(900.0f, 0.0f, 35800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Highway
		new TaggedObjectInfo(18, 0.435f, 0.535f, new Vector3(-900.0f, 0.0f, 37800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Jeep
		new TaggedObjectInfo(19, 0.46f, 0.56f, new Vector3(900.0f, 0.0f, 39800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// ManHole
		new TaggedObjectInfo(20, 0.485f, 0.585f, new Vector3(-900.0f, 0.0f, 41800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// MissileLaunch
		new TaggedObjectInfo(21, 0.51f, 0.61f, new Vector3(900.0f, 0.0f, 43800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Monument
		new TaggedObjectInfo(22, 0.535f, 0.635f, new Vector3(-900.0f, 0.0f, 45800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// PancarteH
		new TaggedObjectInfo(23, 0.56f, 0.66f, new Vector3(900.0f, 0.0f, 47800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// PancarteV
		new TaggedObjectInfo(24, 0.585f, 0.685f, new Vector3(-900.0f, 0.0f, 49800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// PedBridge
		new TaggedObjectInfo(25, 0.61f, 0.71f, new Vector3(900.0f, 0.0f, 51800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// RoofFence
		new TaggedObjectInfo(26, 0.635f, 0.735f, new Vector3(-900.0f, 0.0f, 53800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// TankVille
		new TaggedObjectInfo(1, 0.657f, 0.657f, new Vector3(35536.0f, 0.0f, 27525.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 3, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.DYNAMIC),	// Bidon, zone au sol 3
		new TaggedObjectInfo(27, 0.66f, 0.76f, new Vector3(900.0f, 0.0f, 55800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// TrafficLight
		new TaggedObjectInfo(28, 0.685f, 0.785f, new Vector3(-900.0f, 0.0f, 57800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Aeration
		new TaggedObjectInfo(29, 0.71f, 0.81f, new Vector3(900.0f, 0.0f, 59800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Barrier
		new TaggedObjectInfo(30, 0.735f, 0.835f, new Vector3(-900.0f, 0.0f, 61800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Camion
		new TaggedObjectInfo(31, 0.76f, 0.86f, new Vector3(900.0f, 0.0f, 63800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Car
		new TaggedObjectInfo(1, 0.779f, 0.779f, new Vector3(45785.0f, 0.0f, 41457.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 4, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.DYNAMIC),	// Bidon, zone au sol 4
		new TaggedObjectInfo(32, 0.785f, 0.885f, new Vector3(-900.0f, 0.0f, 65800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Crane
		new TaggedObjectInfo(33, 0.81f, 0.91f, new Vector3(900.0f, 0.0f, 67800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Fence
		new TaggedObjectInfo(34, 0.835f, 0.935f, new Vector3(-900.0f, 0.0f, 69800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// GuardRail
		new TaggedObjectInfo(35, 0.86f, 0.96f, new Vector3(900.0f, 0.0f, 71800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// GuardRailS
		new TaggedObjectInfo(36, 0.885f, 0.985f, new Vector3(-900.0f, 0.0f, 73800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Pipeline
		new TaggedObjectInfo(-1, -1f, -1f, new Vector3(-1f, -1f, -1f), new Quaternion(-1f, -1f, -1f, -1f), new Vector3(-1f, -1f, -1f), -1f, -1, new Color(-1f, -1f, -1f, -1f), TagLevelOBJscript.TagType.STATIC) };
}
