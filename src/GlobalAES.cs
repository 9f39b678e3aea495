/*
 * Encrypts and decrypts strings with Rijndael, using the UTF-8 bytes of the given key and a fixed
 * IV. RijndaelManaged keeps its defaults here: a 128-bit block, CBC mode and PKCS7 padding.
 * Ciphertext moves in and out as Base64 text.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System;
using System.IO;

public class GlobalAES
{

    /// <summary>
    /// Must encode to 16 bytes in UTF-8 to match the 128-bit block, or creating the transform
    /// throws.
    /// </summary>
    private static string IV
    {
        get { return "L+\\~f4,Ir)b$=pkf"; }
    }

    public static string AESEncrypt(string plainStr, string key)
    {
        // The key's UTF-8 bytes must be 16, 24 or 32 long, or CreateEncryptor throws.
        byte[] keyArray = Encoding.UTF8.GetBytes(key);
        byte[] ivArray = Encoding.UTF8.GetBytes(IV);

        byte[] toEncryptArray = Encoding.UTF8.GetBytes(plainStr);
        string result = null;
        var rDel = new RijndaelManaged();
        using (MemoryStream pMemoryStream = new MemoryStream())
        {
            using (CryptoStream pCryptoStream = new CryptoStream(pMemoryStream, rDel.CreateEncryptor(keyArray, ivArray), CryptoStreamMode.Write))
            {
                pCryptoStream.Write(toEncryptArray, 0, toEncryptArray.Length);
                pCryptoStream.FlushFinalBlock();
                // The bytes are read only after FlushFinalBlock, because the last padded block is
                // written only on flush.
                result = System.Convert.ToBase64String(pMemoryStream.ToArray());
            }
        }
        rDel.Clear();
        return result;
    }

    public static string AESDecrypt(string encryptStr, string key)
    {
        byte[] keyArray = Encoding.UTF8.GetBytes(key);

        byte[] ivArray = Encoding.UTF8.GetBytes(IV);
        // Throws FormatException when the input is not valid Base64.
        byte[] toDecryptArray = System.Convert.FromBase64String(encryptStr);
        string result = null;
        var rDel = new RijndaelManaged();
        using (MemoryStream mStream = new MemoryStream())
        {
            using (CryptoStream cStream = new CryptoStream(mStream, rDel.CreateDecryptor(keyArray, ivArray), CryptoStreamMode.Write))
            {
                cStream.Write(toDecryptArray, 0, toDecryptArray.Length);
                // Throws CryptographicException when the key or the padding does not match.
                cStream.FlushFinalBlock();
                result = Encoding.UTF8.GetString(mStream.ToArray());
            }
        }
        rDel.Clear();
        return result;
    }
}
