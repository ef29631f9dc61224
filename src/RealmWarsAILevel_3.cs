/*
 * Behaves like level 1 but sets AI_LEVEL to 3 and reloads the reaction and upgrade-delay limits
 * for that level.
 */
using UnityEngine;

public class RealmWarsAILevel_3 : RealmWarsAILevel_1
{
    public override void Initialize()
    {
        base.Initialize();
        AI_LEVEL = 3;
        DesignHelper.GetDesignAIReactionSlowLimits(
            ref _MinReaction,
            ref _MaxReaction,
            ref _MinUpgradeDelay,
            ref _MaxUpgradeDelay, 
            AI_LEVEL);
    }
}
