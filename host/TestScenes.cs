// The test scenes, standing in for their scene files: roots, the values the scene files
// held (positions, radii, masses, sunshine positions), prefab references, and a TestSceneLog that
// writes what the scene's code computes. Load one with the host command `scene <name>`.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class TestScenes
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Register()
    {
        #region TestA: sunshine effect
        Engine.RegisterScene("TestA", new[] { typeof(TestA) }, scene =>
        {
            SunShineManager manager = Root<TestA>(scene).SunShineMG;
            manager.SunshineGroupConfigs = new[]
            {
                new SunshineGroupConfig { SunshinePosArray = new[] { new Vector3(-3f, 2f, 0f), new Vector3(0f, 2.5f, 0f), new Vector3(3f, 2f, 0f) } },
                new SunshineGroupConfig { SunshinePosArray = new[] { new Vector3(-2f, 2.2f, 0f), new Vector3(2f, 2.2f, 0f) } },
            };
            // Prefabs: group -> sunshine -> ray (a sprite).
            SunshineGroup group = manager.SunshineGroupPrefab = AsPrefab(manager.SunshineGroupPrefab, "TestA/SunshineGroup");
            Sunshine sunshine = group.SunshinePrefab = AsPrefab(group.SunshinePrefab, "TestA/Sunshine");
            Object.DestroyImmediate(sunshine.SunshinePrefab.gameObject);
            sunshine.SunshinePrefab = Resources.Load<SpriteRenderer>("TestA/SunshineRay").transform;

            Watch(scene, () =>
            {
                Sunshine[] all = Object.FindObjectsOfType<Sunshine>();
                return all.Length + " sunshines at " + string.Join(" ", all.Select(s => V(s.transform.position)))
                    + ", rays " + string.Join("/", all.Select(s => s.transform.childCount));
            }, 1f, () =>
            {
                Sunshine first = Object.FindObjectOfType<Sunshine>();
                return first == null ? "" : "first sunshine (limit " + F(first.LIMIT_RIGHT) + ", speed " + F(first.Speed) + ") rays x/alpha: "
                    + string.Join(" ", first.GetComponentsInChildren<SpriteRenderer>().Select(r => F(r.transform.localPosition.x) + "/" + F(r.color.a)));
            });
        });
        #endregion

        #region TestB: Spine and the PineUtil vector check
        Engine.RegisterScene("TestB", new[] { typeof(TestB) }, scene =>
        {
            TestB test = Root<TestB>(scene);
            test.Swordman.loop = true;
            test.Swordman.AnimationName = "anim_stand";
            Watch(scene, () =>
            {
                Spine.TrackEntry entry = test.Swordman.state.GetCurrent(0);
                return "Swordman track 0: " + (entry == null ? "empty" : entry.animation.name + (entry.loop ? " (loop)" : " (once)"));
            });
        });
        #endregion

        #region TestObject: camera and UI positions
        Engine.RegisterScene("TestObject", new[] { typeof(TestObject) }, scene =>
        {
            TestObject test = Root<TestObject>(scene);
            test.UIImg.position = new Vector3(2.5f, -1.25f, 5f);
            test.Img.position = new Vector3(-3f, 0f, 0f);
            Watch(scene, () => "Img at " + V(test.Img.position) + " (UIImg at " + V(test.UIImg.position) + ")",
                1f, () => "camera at " + V(Camera.main.transform.position));
        });
        #endregion

        #region TestPinePhysics: circle physics sandbox
        // Ball 0 is launched towards a touch; ball 1 waits on its path.
        Engine.Hint(typeof(PhysicsController), "Balls", 2, typeof(TestPinePhysics));
        Engine.RegisterScene("TestPinePhysics", new[] { typeof(PhysicsController) }, scene =>
        {
            PhysicsController physics = Root<PhysicsController>(scene);
            TestPinePhysics a = physics.Balls[0], b = physics.Balls[1];
            a.transform.position = new Vector3(-2f, 0f, 0f);
            b.transform.position = new Vector3(1f, 0f, 0f);
            foreach (TestPinePhysics ball in physics.Balls)
            {
                ball.Radius = 0.5f;
                ball.Mass = 1f;
                ball.Restitution = 0.8f;
                ball.Speed = 4f;
            }
            a.CanMove = true;
            Watch(scene, () => physics.CheckColliderCircleVsCircle(a.GetCircleBound(), b.GetCircleBound()) ? "circles collide" : "circles apart",
                0f, () => "A at " + V(a.transform.position) + " v " + V(a.Velocity) + ", B at " + V(b.transform.position) + " v " + V(b.Velocity));
        });
        #endregion

        #region DownloadObbExampleLoadNextScene: OBB check
        // Off Android its OnGUI only labels the warning (written to the log by the GUI stand-in).
        Engine.RegisterScene("DownloadObbExampleLoadNextScene", typeof(DownloadObbExampleLoadNextScene));
        #endregion
    }

    static T Root<T>(Scene scene) where T : Component =>
        scene.GetRootGameObjects().Select(r => r.GetComponent<T>()).First(c => c != null);

    // The scene file pointed at a prefab: the child that wiring made goes, a template loaded by path comes.
    static T AsPrefab<T>(T wired, string path) where T : Component
    {
        if (wired != null) Object.DestroyImmediate(wired.gameObject);
        return Resources.Load<T>(path);
    }

    // Logs state whenever it changes, with detail then and every `every` seconds (0: only on changes).
    static void Watch(Scene scene, Func<string> state, float every = 0f, Func<string> detail = null)
    {
        TestSceneLog log = scene.GetRootGameObjects()[0].AddComponent<TestSceneLog>();
        log.State = state; log.Every = every; log.Detail = detail;
    }

    static string F(float f) => f.ToString("0.###", Inv);
    static string V(Vector3 v) => "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
}

// The host's eyes on a test scene: after each frame's updates, logs what the scene's code computed.
public class TestSceneLog : MonoBehaviour
{
    public Func<string> State, Detail;
    public float Every;
    string _Last;
    float _NextReport;

    void LateUpdate()
    {
        string state = State();
        bool changed = state != _Last, due = Every > 0f && Time.time >= _NextReport;
        if (!changed && !due) return;
        if (due) _NextReport = Time.time + Every;
        _Last = state;
        string detail = Detail?.Invoke();
        Debug.Log("[" + SceneManager.GetActiveScene().name + "] " + (changed ? state : "") + (changed && !string.IsNullOrEmpty(detail) ? ": " : "") + detail);
    }
}
