/*
 * Typed reads of registry values: a missing value, or one of another type, comes back as null.
 */
namespace Microsoft.Win32;

public static class RegisterKeyExtension
{
    extension(RegistryKey reg)
    {
        public string? GetString(string name)
        {
            return reg.GetValue(name) as string;
        }

        public int? GetInt32(string name)
        {
            return reg.GetValue(name) is int i? i : null;
        }
    }
}
