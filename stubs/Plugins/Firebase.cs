// Stand-in for the Firebase plug-in (FirebaseApp, Analytics): dependencies are always available; events are printed.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public sealed class FirebaseApp
    {
        public static DependencyTask CheckAndFixDependenciesAsync() => new DependencyTask();
    }

    // The check has completed; a continuation runs at once on the caller's thread (a thread-pool one would
    // race the simulated frames), so runs stay repeatable.
    public sealed class DependencyTask : Task<DependencyStatus>
    {
        public DependencyTask() : base(() => DependencyStatus.Available) { RunSynchronously(); }

        public new Task ContinueWith(System.Action<Task<DependencyStatus>> continuationAction)
        {
            continuationAction(this);
            return Task.CompletedTask;
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Text;

        public Parameter(string parameterName, string parameterValue) { Text = parameterName + "=" + parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Text = parameterName + "=" + parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Text = parameterName + "=" + parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, int parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));
        public static void LogEvent(string name, string parameterName, string parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var line = "Firebase event: " + name;
            foreach (var p in parameters) line += " " + p.Text;
            Debug.Log(line);
        }
    }
}
