using System;

/// <summary>
/// Encryption of save data (SaveDataManager writes "crypted" + Encrypt(json) when asked to).
/// The cipher is not part of this build: every save is written as plain JSON, and an encrypted
/// save cannot be read here.
/// </summary>
public static class Crypt
{
    private const string NOT_AVAILABLE_MESSAGE = "Save data encryption is not available in this build.";

    public static string Encrypt(string text)
    {
        throw new NotSupportedException(NOT_AVAILABLE_MESSAGE);
    }

    public static string Decrypt(string text)
    {
        throw new NotSupportedException(NOT_AVAILABLE_MESSAGE);
    }
}
