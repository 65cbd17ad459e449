// Layers des collisions virtuelles (VirtualCollisionScript.Init) selon qui elles touchent
public static class Protagonist
{
	// touche le heros : layer offensif des ennemis
	public const uint HEROS = (uint)GameController.LAYERMASK.ENEMY_OFFENSIF;
}
