// Stand-in for Firebase (App): the dependency check; the local Auth, Analytics and RemoteConfig stand-ins are always there.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public sealed class FirebaseApp
    {
        /// <summary>Available: every Firebase module the game uses is provided in-process.</summary>
        public static DependencyStatus CheckDependencies() => DependencyStatus.Available;

        /// <summary>Nothing to fix; completes at once.</summary>
        public static Task FixDependenciesAsync() => Task.CompletedTask;
    }
}
