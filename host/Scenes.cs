// The scenes and prefabs the game loads by name, standing in for the scene and prefab files:
// each scene's root objects (a GameObject named after the type, carrying it), what wiring can't
// guess (array lengths, companion components), and the prefab paths loaded as GameObject.
using UnityEngine;
using UnityEngine.SceneManagement;
using static SceneParts;

public static class Scenes
{
    public static void Register()
    {
        #region Splash
        // The splash phases fade their own CanvasGroup.
        Engine.RegisterScene(SCENE_NAME.SPLASH, new[] { typeof(SplashManagerController) }, scene =>
        {
            AddTo<FrontSlashScreenController, CanvasGroup>(scene.GetRootGameObjects());
            AddTo<BackSplashScreenController, CanvasGroup>(scene.GetRootGameObjects());
        });
        #endregion
    }
}
