// Masque des layers des colliders (ChangeShaderCollider.ActiveNormalCollider / ActiveNoneCollider)
public enum EnemyCategory : uint
{
	ALL = (uint)GameController.LAYERMASK.ALL
}
