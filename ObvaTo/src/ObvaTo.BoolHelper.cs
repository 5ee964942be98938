/*
 * Maps a boolean to one of two fixed display strings: Yes for true and No for false.
 */
namespace ObvaTo;

public static class VspBoolHelper
{
    public const string Yes = "Да";
    public const string No = "Нет";

    public static string GetString(bool v)
    {
        return v ? Yes : No;
    }
}
