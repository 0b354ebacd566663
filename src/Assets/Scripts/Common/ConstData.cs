/// <summary>
/// Shared PlayerPrefs key names and the fixed number of arena slots.
/// </summary>
public class ConstData
{
    public static string ARENADATA = "ARENADATA";
    public static string LANGUAGE = "LANGUAGE";

    public static int MAXARENANUMBER = 20;
}
