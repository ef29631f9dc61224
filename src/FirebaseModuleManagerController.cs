/*
 * Entry component for Firebase. The first instance becomes the singleton, checks Firebase
 * dependencies on Start and, once they are available, initializes the authentication, analytics
 * and remote-config controllers in that order.
 */
using Firebase;
using UnityEngine;

public class FirebaseModuleManagerController : PineGameObject
{
    public static FirebaseModuleManagerController Instance;

    [Header("Controllers")]
    public AuthenticationController Authentication_GC;
    public AnalyticGoogleController Analytic_GC;
    public RemoteConfigController RemoteConfig_GC;

    private bool _IsPrimary;
    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    private const int kMaxLogSize = 16382;

    protected override void Awake()
    {
        base.Awake();

        // Only the first instance to wake claims Instance and _IsPrimary; later copies stay
        // non-primary, so their Initialize and OnDestroy do nothing.
        if (Instance == null)
        {
            _IsPrimary = true;
            CreateSingleton(ref Instance);
        }
    }
    // Use this for initialization
    void Start()
    {
        Initialize();
    }

    private void OnDestroy()
    {
        if (_IsPrimary)
        {

            Instance = null;
        }
    }
    //=============
    //Initialize
    //=============
    public void Initialize()
    {
        if (_IsPrimary)
        {
            dependencyStatus = FirebaseApp.CheckDependencies();
            if (dependencyStatus != DependencyStatus.Available)
            {
                // This continuation may run off Unity's main thread, so the three controllers'
                // Initialize calls can happen there as well.
                FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
                {
                    dependencyStatus = FirebaseApp.CheckDependencies();
                    if (dependencyStatus == DependencyStatus.Available)
                    {
                        InitializeFirebase();
                    }
                    else
                    {
                        // If fixing fails, no controller is initialized and only this error is
                        // logged.
                        Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
                    }
                });
            }
            else
            {
                InitializeFirebase();
            }
        }

    }

    private void InitializeFirebase()
    {
        Authentication_GC.Initialize();
        Analytic_GC.Initialize();
        RemoteConfig_GC.Initialize();
    }
}
