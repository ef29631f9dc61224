/*
 * Plain data holders for AI troop choice: a group spans a level index range and splits its
 * character kinds into high and low sets, and a kind carries battle types and an attack type.
 */
using PublicEnum;

public class AICharacterGroup
{
		public int GroupLevel;

		public int BeginLevelIndex;

		public int EndLevelIndex;

		public CharacterSoldierKind[] Characters;

		public CharacterSoldierKind[] HighGroup;

		public CharacterSoldierKind[] LowGroup;
}

public class AICharacterKind {
		public CharacterSoldierKind Kind;

		public AI_SOLDIER_BATTLE_TYPE[] SoldierBattleType;

		public AI_SOLDIER_BATTLE_ATTACK_TYPE BattleAttackType;

		/// <summary>
		/// Defaults to a NONE/NONE kind, one battle type slot holding the enum's zero value, and
		/// melee attack.
		/// </summary>
		public AICharacterKind ()
		{
				this.Kind = new CharacterSoldierKind (SOLDIER_RACE.NONE, SOLDIER_CLASS.NONE);
				this.SoldierBattleType = new AI_SOLDIER_BATTLE_TYPE[1];
				this.BattleAttackType = AI_SOLDIER_BATTLE_ATTACK_TYPE.MELEE;
		}
}
