/// <summary>
/// A static flag, isPaid, that is false by default and can be read or set by any code.
/// </summary>
class IsPaid
{
    public static bool isPaid = false;
}
