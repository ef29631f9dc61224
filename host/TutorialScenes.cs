// The gameplay tutorial's scene, standing in for its scene file: GameScene's roots and layout plus
// the tutorial's controller (its GUI, speech bubble, warnings and deploy mark) and the scripted
// bot, AIManager's child "FFAI", with the inspector values the tutorial relies on.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using static SceneParts;

public static class TutorialScenes
{
    #region Inspector values (world units, home on the left; see GameScenes' field layout)
    // Where the hand leads each deploy step: the giant and then the swordman on the road in front
    // of the home gate, the two huntresses above and below the road, before the wall's fences.
    public static readonly Vector3[] DeployMarkPositions =
    {
        new Vector3(-1.6f, 0.5f, 0f), new Vector3(-1.3f, 0.5f, 0f), new Vector3(-2.0f, 1.9f, 0f), new Vector3(-2.0f, -0.9f, 0f),
    };
    // The bot's one swordman, on the road in front of its gate.
    public static readonly Vector3 BotDeployPosition = new Vector3(1.8f, 0.5f, 0f);
    #endregion

    public static void Register()
    {
        Type[] roots = new Type[GameScenes.BattleRoots.Length + 1];
        GameScenes.BattleRoots.CopyTo(roots, 0);
        roots[roots.Length - 1] = typeof(TutorialGameplayController);
        Engine.RegisterScene(SCENE_NAME.TUT_GAMEPLAY, roots, SetUpTutorialScene);
    }

    static void SetUpTutorialScene(Scene scene)
    {
        // The bot: the first FrontierAI below AIManager (the level prefabs are not its children).
        AIManager ai = Find<AIManager>(scene.GetRootGameObjects());
        var bot = new GameObject("FFAI");
        bot.transform.SetParent(ai.transform, false);
        bot.AddComponent<FrontierAI_Tut>().TUTORIAL_POSITION = BotDeployPosition;
        bot.transform.SetAsFirstSibling();

        GameScenes.SetUpBattleScene(scene);

        TutorialGameplayController tutorial = Find<TutorialGameplayController>(scene.GetRootGameObjects());
        tutorial.DeployMarkPositions = (Vector3[])DeployMarkPositions.Clone();
        // The queen's frame on the left of the screen (the bubble opens at its top-left corner),
        // the panel over the whole screen.
        TutorialGameplayGUIController gui = tutorial.TutorialGUI_GC;
        gui.QueenSkeleton.rectTransform.position = new Vector3(200f, 250f, 0f);
        gui.QueenSkeleton.rectTransform.sizeDelta = new Vector2(300f, 400f);
        gui.ParentPnl.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        gui.ParentPnl.sizeDelta = new Vector2(Screen.width, Screen.height);
        gui.BlackPnl.color = new Color(0f, 0f, 0f, 0.6f);
    }
}
