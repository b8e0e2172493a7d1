// Stand-in for Firebase Analytics: an event is printed as one line and sent nowhere.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            System.Console.WriteLine("Analytics: " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}
