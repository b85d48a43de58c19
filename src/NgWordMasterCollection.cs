/*
 * Loads an AES-encrypted text asset, decrypts it and splits it into a word list with one word per
 * line. Setup clears the flag read by ShouldSetup only after a non-empty decrypt. An empty result
 * therefore leaves the word list null and keeps setup requested.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class NgWordMasterCollection: IMasterCollection {
    private const string AES_IV = @"YOUR_AES_IV_16CH";
    private const string AES_KEY = @"YOUR_AES_KEY_16C";
    
    private string[] mNgWords;

    /// <summary>
    /// Starts true and is cleared only by a Setup whose decrypted text is non-empty.
    /// </summary>
    private bool mIsShouldSetup = true;

    public string[] GetNgWords() {
        return mNgWords;
    }

    public void Setup() {
        // Dropped up front, so a Setup that returns early leaves no words from an earlier load.
        mNgWords = null;
        TextAsset text = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/NgWord" , Define.System.Extension.BYTES , Define.System.Language.JAPAN );
        string decryptedText = GetDecryptText(text.bytes);
        if (string.IsNullOrEmpty(decryptedText)) {
            return;
        }
        // Splits on '\n' only, so each line becomes one entry, and a trailing newline produces a
        // final empty string.
        mNgWords = decryptedText.Split('\n');
        mIsShouldSetup = false;
    }

    public bool ShouldSetup() {
        return mIsShouldSetup;
    }

    private string GetDecryptText(byte[] text_bytes) {
        // Uses AES-128 in CBC mode with PKCS7 padding. The key and IV are the UTF-8 bytes of the
        // two constants, and each must come to 16 bytes to fit the 128-bit key and block sizes.
        using (var algo = new RijndaelManaged()){
            algo.BlockSize = 128;
            algo.KeySize = 128;
            algo.Mode = CipherMode.CBC;
            algo.Padding = PaddingMode.PKCS7;
            algo.IV = System.Text.Encoding.UTF8.GetBytes(AES_IV);
            algo.Key = System.Text.Encoding.UTF8.GetBytes(AES_KEY);
            using (var decryptor = algo.CreateDecryptor()){
                using (var msEncrypt = new MemoryStream(text_bytes))
                using (var csDecrypt = new CryptoStream(msEncrypt, decryptor, CryptoStreamMode.Read))
                using (var srDecrypt = new StreamReader(csDecrypt)){
                    // Reads the whole decrypted stream as one string; StreamReader decodes it as
                    // UTF-8 unless a byte-order mark says otherwise.
                    return srDecrypt.ReadToEnd();
                }
            }
        }
    }
}
