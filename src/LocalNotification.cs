/// <summary>
/// Empty type, passed as the notification to schedule through the plugin.
/// </summary>
public class LocalNotification {

}
