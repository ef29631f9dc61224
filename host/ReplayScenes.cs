// The replay scene, standing in for its scene file: GameScene's roots and set-up, plus the replay
// controller and its review buttons (play, pause, x1/x2, close with the exit-confirm dialog).
using System;
using System.Linq;
using UnityEngine;

public static class ReplayScenes
{
    public static void Register()
    {
        Type[] roots = GameScenes.BattleRoots.Concat(new[] { typeof(ReplayBattleController), typeof(GUIButtonReviewController) }).ToArray();
        Engine.RegisterScene(SCENE_NAME.REPLAY, roots, GameScenes.SetUpBattleScene);
    }
}
