public enum TileType
{
	DestructibleNormal,
	DestructibleMedium,
	DestructibleTough,
	DestructibleKill,
	DestructibleExplode,
	InvincibleVisible,
	JewelRed,
	JewelBlue,
	JewelYellow,
	JewelGreen,
	JewelBlack,
	JewelWhite,
	JewelPink,
	InGameToken,
}
