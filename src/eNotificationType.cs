/// <summary>
/// ローカル通知の種類 (the id handed to the notification plugin).
/// </summary>
public enum eNotificationType
{
    NEXT_TRIP,      // 出張運転から帰ってきた
}
