using SnsPro.Helper;

/// <summary>
/// 문자열 분할 (SnsPro.Helper 를 쓰지 않는 파일용)
/// </summary>
public static class StringExtension
{
    public static string[] strSplit(this string toSplit, string splitStr)
    {
        return toSplit.StrSplit(splitStr);
    }
}
