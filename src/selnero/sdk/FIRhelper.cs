namespace selnero.sdk
{
    /// <summary>
    /// The game's analytics entry point. Every event is handed on unchanged to the analytics
    /// service.
    /// </summary>
    public class FIRhelper
    {
        public static void logEvent(string name)
        {
            Services.Analytics.LogEvent(name);
        }

        public static void logEvent(string name, string param, int value)
        {
            Services.Analytics.LogEvent(name, param, value);
        }
    }
}
