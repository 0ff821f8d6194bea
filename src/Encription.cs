/*
 * Encrypts and decrypts strings with TripleDES and Base64, using a 24-character key built from the
 * device's unique identifier joined with a fixed string. Text encrypted under one identifier needs
 * the same identifier to decrypt.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
 public class Encription
{
     
     public static string Key = "ENCRYPTION_KEY_PLACEHOLDER_0123456789abcdefghijklmn";
     private static string GetKey()
     {
         // 24 ASCII characters give a 24-byte TripleDES key. Long identifiers contribute their
         // first 12 characters and the fixed string fills the rest; shorter ones are used whole
         // and padded from the fixed string.
         int len = 24;
         if (SystemInfo.deviceUniqueIdentifier != null)
         {
             if (SystemInfo.deviceUniqueIdentifier.Length >= len)
                 return (SystemInfo.deviceUniqueIdentifier.Substring(0, len/2) + Key).Substring(0, len);
             else
                 return (SystemInfo.deviceUniqueIdentifier + Key).Substring(0, len);
         }
         else
             return Key.Substring(0, len);
     }
    
     public static string Encrypt(string originalString)
     {
         string key = GetKey();
         TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
 
         MemoryStream mStream = new MemoryStream();
         // The same key bytes are passed as both key and IV.
         CryptoStream cStream = new CryptoStream(mStream, DES.CreateEncryptor(Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(key)), CryptoStreamMode.Write);
 
         StreamWriter sw = new StreamWriter(cStream);
         sw.Write(originalString);
         sw.Flush();
         // FlushFinalBlock writes the final padded block. Only the stream's used length is
         // Base64-encoded, because GetBuffer can return a larger array.
         cStream.FlushFinalBlock();
         sw.Flush();
 
         // Return our encrypted string
         return Convert.ToBase64String(mStream.GetBuffer(), 0, (int)mStream.Length);
     }
 
     public static string Decrypt(string cryptedString)
     {
         string key = GetKey();
         // Null or empty input throws before any decoding.
         if (string.IsNullOrEmpty(cryptedString))
         {
             throw new ArgumentNullException("The string which needs to be decrypted can not be null.");
         }
 
         TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
         MemoryStream mStream = new MemoryStream(Convert.FromBase64String(cryptedString));
         CryptoStream cStream = new CryptoStream(mStream, DES.CreateDecryptor(Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(key)), CryptoStreamMode.Read);
 
         // Return the decrypted string
         StreamReader sReader = new StreamReader(cStream);
         return sReader.ReadToEnd();
     }
}
