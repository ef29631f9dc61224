/*
 * One deployment order in a command table, pairing a soldier kind with its AI state, target point
 * and starting place.
 */
using static FrontierAI_P4;

// 命令表
public struct  AIDeployDesign
{
    public CharacterSoldierKind Kind;               // 種類
    public AI_STATE State;                          // State設定
    public AI_POSITION_TARGET PositionTarget;       // 目標地点
    public AI_DEPLOY_PLACE DeployPlace;             // 開始地点 
}
