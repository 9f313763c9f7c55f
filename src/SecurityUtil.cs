/*
 * Masks integers and encrypts the action part of web requests. Encrypt and Decrypt both XOR with
 * one random key chosen per process, so they are the same operation and a value round-trips only
 * within the same run. RsaEncrypt encrypts UTF-8 text with a built-in public key and returns
 * Base64. SecureWWW appends that text, URL-escaped, to the URL, and can also post form fields.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;



public class SecurityUtil
{
    public static int IntKey;

    static SecurityUtil()
    {
        byte[] randomBytes = new byte[4];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(randomBytes);
        }

        // Masking with int.MaxValue clears the sign bit, so IntKey is never negative and XOR with
        // it never flips a value's sign.
        IntKey = BitConverter.ToInt32(randomBytes, 0) & int.MaxValue;
    }

    public static int Decrypt(int v)
    {
        return v ^ SecurityUtil.IntKey;
    }

    public static int Encrypt(int v)
    {
        return v ^ SecurityUtil.IntKey;
    }

    public static string RsaEncrypt(string text)
    {
        byte[] modulus = Convert.FromBase64String("u3DgeTBW0QgXM8RXkn1wmSAYIzeIW9BECauOtCGMNpw1xSCH5FxWckgPds8RUaT+AxWu0DtOD7rpORUnkK4aEjxs+w4iLukk776xA1JG2z3DA6Bov6NzgcoqeJ7qDNeAM80d4pX99rPQtUYlBYOPkVslBfU55j41BzqAvNyNg0vIA+u/vlYGkXc7j3aYZYhHRaGf/54gnUl6deNfTFfLlrDVlVIbsMdekrBUvMQes2tNdmAKNJjorlXJhmCiAebGaVJmiXZnFJR1twgSK1PhwrVfz/+lo6UqYFl2+vHt3ZP1P26o53HIz8Vqx7+SlfqqpzKHACZt6+Wn41Xatq94wQ==");
        // Public exponent bytes, big-endian, as RSAParameters expects.
        byte[] exponent = new byte[] { 1, 0, 1 };


        string encryptedValue = string.Empty;
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
        {
            RSAParameters rsaKeyInfo = new RSAParameters();
            rsaKeyInfo.Modulus = modulus;
            rsaKeyInfo.Exponent = exponent;

            rsa.ImportParameters(rsaKeyInfo);
            byte[] bytesPlainTextData = System.Text.Encoding.UTF8.GetBytes(text);
            // Passing false selects PKCS#1 v1.5 padding. The UTF-8 text must therefore be at most
            // the key length in bytes minus 11, or Encrypt throws. The padding is random, so the
            // same text gives different output on each call.
            byte[] bytesCypherText = rsa.Encrypt(bytesPlainTextData, false);
            encryptedValue = Convert.ToBase64String(bytesCypherText, 0, bytesCypherText.Length);
        }

        return encryptedValue;

    }

    public static WWW SecureWWW(string url, string action)
    {
        action = SecurityUtil.RsaEncrypt(action);
        // Base64 can contain '+', '/' and '=', so the ciphertext is escaped before it is joined to
        // the URL.
        return new WWW(url + WWW.EscapeURL(action));
    }

    public static WWW SecureWWW(string url, string action, Hashtable form)
    {
        WWWForm wwwForm = new WWWForm();

        // Keys must be strings or the loop cast throws. String and int values use their own
        // AddField overloads, and any other value is sent as its ToString text.
        foreach (string key in form.Keys)
        {
            object value = form[key];
            if (value is string)
            {
                wwwForm.AddField(key, value as string);
            }
            else if (value is int)
            {
                wwwForm.AddField(key, (int)value);
            }
            else
            {
                wwwForm.AddField(key, value.ToString());
            }
        }

        action = SecurityUtil.RsaEncrypt(action);
        return new WWW(url + WWW.EscapeURL(action), wwwForm);
    }
}
