using System;
using VCUtility;

/// <summary>
/// The helpers of the clean-up runner.
/// </summary>
class AccFunctions
{
    /// <summary>
    /// Whether this is a 32-bit process on a 64-bit Windows, whose system folders are redirected.
    /// </summary>
    public bool IsWow64()
    {
        return !Environment.Is64BitProcess && Environment.Is64BitOperatingSystem;
    }

    public string ReadResourceValue(string dictionary, string key)
    {
        return VCCommonFunc.Instance.ReadResourceValue(dictionary, key);
    }

    public void SetRegistryValue(string name, string value)
    {
        VCCommonFunc.SetRegistryValue(name, value);
    }
}
