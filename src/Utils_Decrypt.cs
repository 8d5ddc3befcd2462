using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Cipher of the save file: AES-256 in CBC mode with PKCS7 padding. The 256-bit key is the SHA-256
/// of the key string; every encryption draws a fresh 16-byte IV that is stored in front of the
/// cipher text. The result is Base64, so it fits on the single line the save file holds.
/// </summary>
public static class Utils_Decrypt
{
    public static string Encrypt(string plainText, string key)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = DeriveKey(key);
            aes.GenerateIV();
            byte[] plain = Encoding.UTF8.GetBytes(plainText);
            byte[] cipher = aes.EncryptCbc(plain, aes.IV, PaddingMode.PKCS7);
            byte[] data = new byte[aes.IV.Length + cipher.Length];
            Buffer.BlockCopy(aes.IV, 0, data, 0, aes.IV.Length);
            Buffer.BlockCopy(cipher, 0, data, aes.IV.Length, cipher.Length);
            return Convert.ToBase64String(data);
        }
    }

    public static string Decrypt(string cipherText, string key)
    {
        byte[] data = Convert.FromBase64String(cipherText);
        using (Aes aes = Aes.Create())
        {
            aes.Key = DeriveKey(key);
            byte[] iv = new byte[16];
            Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
            byte[] cipher = new byte[data.Length - iv.Length];
            Buffer.BlockCopy(data, iv.Length, cipher, 0, cipher.Length);
            byte[] plain = aes.DecryptCbc(cipher, iv, PaddingMode.PKCS7);
            return Encoding.UTF8.GetString(plain);
        }
    }

    private static byte[] DeriveKey(string key)
    {
        return SHA256.HashData(Encoding.UTF8.GetBytes(key));
    }
}
