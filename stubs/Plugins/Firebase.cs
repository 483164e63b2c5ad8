// Stand-in for the Firebase plug-in (FirebaseApp, Analytics): dependencies are always available; events are printed.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public sealed class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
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
