using System;

/// <summary>
/// Redeems codes with the AMP backend; a few special codes are handled on the device.
/// </summary>
public static class AMPCodes
{
    public static bool SpecialCodeCheck(string code)
    {
        throw new NotImplementedException();
    }

    public static void RedeemCode(string code, Action<bool> onResult, Action onFailed)
    {
        throw new NotImplementedException();
    }
}
