// Stand-in for the Firebase Analytics SDK: nothing is sent; each call is printed with its parameters.
using System;
using System.Globalization;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }

        public override string ToString() { return name + "=" + Convert.ToString(value, CultureInfo.InvariantCulture); }
    }

    public static class FirebaseAnalytics
    {
        public const string EventPostScore = "post_score";
        public const string ParameterScore = "score";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string EventShare = "share";

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            Console.WriteLine("[analytics] screen " + screenName + " (" + screenClass + ")");
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Console.WriteLine("[analytics] event " + name + ": " + string.Join(", ", parameters.Select(p => p.ToString())));
        }
    }
}
