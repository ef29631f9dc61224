// The Photon sphere demo, standing in for its scene file: NetworkPhoton with its scene
// PhotonView on its own object (where its [PunRPC] methods are), the sphere prefab, the arrow keys
// (`press DemoKeyboard.Tap RightArrow`) and a log of the spheres this player sees. Load it with
// `--scene NetworkPhoton` (or the command `scene NetworkPhoton`) in two processes.
using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class OnlineScenes
{
    public const string SPHERE_DEMO = "NetworkPhoton";

    public static void Register()
    {
        Engine.RegisterScene(SPHERE_DEMO, new[] { typeof(NetworkPhoton) }, scene =>
        {
            NetworkPhoton demo = scene.GetRootGameObjects()[0].GetComponent<NetworkPhoton>();
            Object.DestroyImmediate(demo.ScenePhotonView.gameObject);
            demo.ScenePhotonView = demo.gameObject.AddComponent<PhotonView>();
            // The prefab is an asset, not a scene object.
            Object.DestroyImmediate(demo.SpherePrefab.gameObject);
            demo.SpherePrefab = Resources.Load<TestPhoton>("Demo/Sphere");
            demo.gameObject.AddComponent<DemoKeyboard>();
            TestSceneLog log = demo.gameObject.AddComponent<TestSceneLog>();
            log.State = () =>
            {
                TestPhoton[] spheres = Object.FindObjectsOfType<TestPhoton>().Where(s => s.ID > 0).OrderBy(s => s.ID).ToArray();
                return spheres.Length + " spheres: " + string.Join(", ", spheres.Select(s => s.name + " at " + X(s.transform.position.x)))
                    + (PhotonNetwork.inRoom ? " (" + PhotonNetwork.room + ")" : "");
            };
        });
    }

    static string X(float x) => x.ToString("0.##", CultureInfo.InvariantCulture);
}

/// <summary>The player's keyboard: a key goes down for one frame.</summary>
public class DemoKeyboard : MonoBehaviour
{
    public IEnumerator Tap(KeyCode key)
    {
        Input.SetKey(key, true);
        yield return null;
        Input.SetKey(key, false);
    }
}
