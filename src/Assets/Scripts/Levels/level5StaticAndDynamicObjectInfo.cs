/*
 * Lists the objects placed along level 5, one TaggedObjectInfo row each, ended by a row filled
 * with -1. The rows follow a fixed step: x alternates between +900 and -900, z rises by 1920 from
 * 3800, and each row's second and third values start at 0.01, rise by 0.024 and stay 0.1 apart.
 * Row 11 breaks the pattern, centred at x 0 and slotted between rows 10 and 12 with a wider range.
 * All rows share the identity rotation, unit scale, white colour and the STATIC tag.
 */
using UnityEngine;

// Objets du niveau 5 (chateau alien) pour level5script : l'implantation d'origine manque, un objet de chaque itemId le long du chemin
// (ligne droite selon +z, 80000 unites), la tourelle sur le chemin de la zone au sol 289-296 de GameScript.Level5 ; derniere ligne : fin de table
public class level5StaticAndDynamicObjectInfo {
	/// <summary>
	/// Worked pattern: row k (k from 0 to 38, skipping row 11) uses z = 3800 + 1920 × its rank
	/// among the regular rows, so row 38 sits at 3800 + 1920 × 37 = 74840, and its range is 0.01 +
	/// 0.024 × 37 = 0.898 to 0.998. BigTourelleScript multiplies a row's startingPercentage and
	/// endingPercentage by 1000 to compare them with GroundZoneStart, GroundZoneEnd and
	/// Heros_Progression. Read that way, row 11 gives 250 to 320: the turret only takes the hero
	/// when the ground zone lies inside that span, and it switches itself off once progression
	/// passes 320. New rows belong before the -1 row, which must stay last.
	/// </summary>
	public static TaggedObjectInfo[] taggedObjectInfo = {
		new TaggedObjectInfo(0, 0.01f, 0.11f, new Vector3(900.0f, 0.0f, 3800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// AlienDeco01
		new TaggedObjectInfo(1, 0.034f, 0.134f, new Vector3(-900.0f, 0.0f, 5720.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// AlienDeco02
		new TaggedObjectInfo(2, 0.058f, 0.158f, new Vector3(900.0f, 0.0f, 7640.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// BlueStone
		new TaggedObjectInfo(3, 0.082f, 0.182f, new Vector3(-900.0f, 0.0f, 9560.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// CannonPole
		new TaggedObjectInfo(4, 0.106f, 0.206f, new Vector3(900.0f, 0.0f, 11480.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Curve01
		new TaggedObjectInfo(5, 0.13f, 0.23f, new Vector3(-900.0f, 0.0f, 13400.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Curve02
		new TaggedObjectInfo(6, 0.154f, 0.254f, new Vector3(900.0f, 0.0f, 15320.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Curve03
		new TaggedObjectInfo(7, 0.178f, 0.278f, new Vector3(-900.0f, 0.0f, 17240.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Curve04
		new TaggedObjectInfo(8, 0.202f, 0.302f, new Vector3(900.0f, 0.0f, 19160.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Curve05
		new TaggedObjectInfo(9, 0.226f, 0.326f, new Vector3(-900.0f, 0.0f, 21080.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Curve06
		new TaggedObjectInfo(10, 0.25f, 0.35f, new Vector3(900.0f, 0.0f, 23000.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// Curve07
		new TaggedObjectInfo(11, 0.25f, 0.32f, new Vector3(0.0f, 0.0f, 23400.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// DefTurret (BigTourelleScript), zone au sol 289-296
		new TaggedObjectInfo(12, 0.274f, 0.374f, new Vector3(-900.0f, 0.0f, 24920.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Base01
		new TaggedObjectInfo(13, 0.298f, 0.398f, new Vector3(900.0f, 0.0f, 26840.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Base03
		new TaggedObjectInfo(14, 0.322f, 0.422f, new Vector3(-900.0f, 0.0f, 28760.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Base05
		new TaggedObjectInfo(15, 0.346f, 0.446f, new Vector3(900.0f, 0.0f, 30680.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Base06
		new TaggedObjectInfo(16, 0.37f, 0.47f, new Vector3(-900.0f, 0.0f, 32600.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Base07
		new TaggedObjectInfo(17, 0.394f, 0.494f, new Vector3(900.0f, 0.0f, 34520.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Base08
		new TaggedObjectInfo(18, 0.418f, 0.518f, new Vector3(-900.0f, 0.0f, 36440.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5CTower01
		new TaggedObjectInfo(19, 0.442f, 0.542f, new Vector3(900.0f, 0.0f, 38360.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5CTower03
		new TaggedObjectInfo(20, 0.466f, 0.566f, new Vector3(-900.0f, 0.0f, 40280.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5CastleDeco
		new TaggedObjectInfo(21, 0.49f, 0.59f, new Vector3(900.0f, 0.0f, 42200.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Castle
		new TaggedObjectInfo(22, 0.514f, 0.614f, new Vector3(-900.0f, 0.0f, 44120.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5CastleRing
		new TaggedObjectInfo(23, 0.538f, 0.638f, new Vector3(900.0f, 0.0f, 46040.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Fthrower01
		new TaggedObjectInfo(24, 0.562f, 0.662f, new Vector3(-900.0f, 0.0f, 47960.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Rocks01
		new TaggedObjectInfo(25, 0.586f, 0.686f, new Vector3(900.0f, 0.0f, 49880.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Rocks02
		new TaggedObjectInfo(26, 0.61f, 0.71f, new Vector3(-900.0f, 0.0f, 51800.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Rocks03
		new TaggedObjectInfo(27, 0.634f, 0.734f, new Vector3(900.0f, 0.0f, 53720.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Rocks04
		new TaggedObjectInfo(28, 0.658f, 0.758f, new Vector3(-900.0f, 0.0f, 55640.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Rocks05
		new TaggedObjectInfo(29, 0.682f, 0.782f, new Vector3(900.0f, 0.0f, 57560.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Rocks06
		new TaggedObjectInfo(30, 0.706f, 0.806f, new Vector3(-900.0f, 0.0f, 59480.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Tower01
		new TaggedObjectInfo(31, 0.73f, 0.83f, new Vector3(900.0f, 0.0f, 61400.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Tower02
		new TaggedObjectInfo(32, 0.754f, 0.854f, new Vector3(-900.0f, 0.0f, 63320.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Tower03
		new TaggedObjectInfo(33, 0.778f, 0.878f, new Vector3(900.0f, 0.0f, 65240.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Turret04
		new TaggedObjectInfo(34, 0.802f, 0.902f, new Vector3(-900.0f, 0.0f, 67160.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// L5Turret08
		new TaggedObjectInfo(35, 0.826f, 0.926f, new Vector3(900.0f, 0.0f, 69080.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// LightPole
		new TaggedObjectInfo(36, 0.85f, 0.95f, new Vector3(-900.0f, 0.0f, 71000.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// SkateBlock
		new TaggedObjectInfo(37, 0.874f, 0.974f, new Vector3(900.0f, 0.0f, 72920.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// SkateEnter
		new TaggedObjectInfo(38, 0.898f, 0.998f, new Vector3(-900.0f, 0.0f, 74840.0f), new Quaternion(0f, 0f, 0f, 1f), new Vector3(1f, 1f, 1f), 4000f, 0, new Color(1f, 1f, 1f, 1f), TagLevelOBJscript.TagType.STATIC),	// SkateRing
		new TaggedObjectInfo(-1, -1f, -1f, new Vector3(-1f, -1f, -1f), new Quaternion(-1f, -1f, -1f, -1f), new Vector3(-1f, -1f, -1f), -1f, -1, new Color(-1f, -1f, -1f, -1f), TagLevelOBJscript.TagType.STATIC) };
}
