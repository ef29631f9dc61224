/*
 * Game-wide settings: readonly limits and flags fixed at type initialization, where LANGUAGE and
 * REQUIRE_LEVEL_TOURNAMENT, lacking initializers, hold their zero default, and GAME_MODE, the one
 * writable field, is shared mutable state.
 */
using UnityEngine;

public static class GAME_SETTING {
	public static readonly LANGUAGE LANGUAGE;
	
	public static readonly int MAX_LEVEL = 3;
	public static readonly bool IS_USE_POOLING_SYSTEM = true;

	public static readonly int MAX_PLAYER_LEVEL = 15;
	public static readonly int MAX_CLAN_LEVEL = 15;

	public static readonly int MAX_SAVE_USED_STICKER = 6;

	public static readonly int TARGET_FPS = 50;

	public static readonly int LASTEST_VERSION = 6;

	public static readonly int REQUIRE_LEVEL_TOURNAMENT;
	public static GAME_MODE GAME_MODE;
}
