// The scenes and prefabs the game loads by name, standing in for the scene and prefab files:
// each scene's root objects (a GameObject named after the type, carrying it), what wiring can't
// guess (array lengths, companion components), and the prefab paths loaded as GameObject.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public static void Register()
    {
        #region Splash
        // The splash phases fade their own CanvasGroup.
        Engine.RegisterScene(SCENE_NAME.SPLASH, new[] { typeof(SplashManagerController) }, scene =>
        {
            AddTo<FrontSlashScreenController, CanvasGroup>(scene);
            AddTo<BackSplashScreenController, CanvasGroup>(scene);
        });
        #endregion
    }

    // Adds a companion component C to every object of the scene carrying T.
    static void AddTo<T, C>(Scene scene) where C : Component
    {
        foreach (GameObject root in scene.GetRootGameObjects())
            foreach (T owner in root.GetComponentsInChildren<T>(true))
                if ((owner as Component).GetComponent<C>() == null) (owner as Component).gameObject.AddComponent<C>();
    }
}
