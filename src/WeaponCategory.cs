	/// <summary>
	/// Thirteen weapon groupings: the default set, season two, ten numbered packs, and ally
	/// weapons.
	/// </summary>
	public enum WeaponCategory{
	DEFAULT_GAME_WEAPON,
	SEASON_TWO_WEAPON,
	WEAPON_PACK_ONE,
	WEAPON_PACK_TWO,
	WEAPON_PACK_THREE,
	WEAPON_PACK_FOUR,
	WEAPON_PACK_FIVE,
	WEAPON_PACK_SIX,
	WEAPON_PACK_SEVEN,
	WEAPON_PACK_EIGHT,
	WEAPON_PACK_NINE,
	WEAPON_PACK_TEN,
    ALLY_WEAPONS,
}
