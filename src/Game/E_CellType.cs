namespace Game
{
	/// <summary>
	/// Who a cell belongs to: the level, nobody (free), the player, an enemy or the boss.
	/// </summary>
	public enum E_CellType
	{
		Scene,
		Free,
		Player,
		Enemy,
		Boss,
	}
}
