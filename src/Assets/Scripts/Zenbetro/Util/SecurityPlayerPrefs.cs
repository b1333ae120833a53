/*
 * Stores strings and ints in PlayerPrefs with both key and value XORed with a fixed byte key and
 * then Base64-encoded. Encrypt is deterministic, so GetString finds a value by encrypting the key
 * again, and the same plain key always maps to the same stored key. Ints travel as decimal
 * strings.
 */
using UnityEngine;
using System;
using System.Text;

//------------------------------------------------------------------------------
// SecurityPlayerPrefs : PlayerPrefs with keys and values encrypted
//------------------------------------------------------------------------------
public static class SecurityPlayerPrefs
{
    private static readonly byte[] m_cipherKey = Encoding.UTF8.GetBytes("Zenbetro#BallsBlocks");

    // XOR with the game's key: the same call encrypts and decrypts (the encrypted tables use it too)
    public static byte[] Crypt(byte[] data)
    {
        byte[] result = new byte[data.Length];
        for (int i = 0; i < data.Length; ++i)
        {
            // The key repeats: byte i uses key byte i modulo the key's length, so applying Crypt
            // twice gives back the input.
            result[i] = (byte)(data[i] ^ m_cipherKey[i % m_cipherKey.Length]);
        }
        return result;
    }

    private static string Encrypt(string text)
    {
        return Convert.ToBase64String(Crypt(Encoding.UTF8.GetBytes(text)));
    }

    private static string Decrypt(string text)
    {
        return Encoding.UTF8.GetString(Crypt(Convert.FromBase64String(text)));
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString());
    }

    public static int GetInt(string key, int defaultValue)
    {
        int value;
        // A missing key gives empty text, which fails to parse, so defaultValue is returned; the
        // same happens for a stored value that is not a number.
        return int.TryParse(GetString(key, string.Empty), out value) ? value : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(Encrypt(key), Encrypt(value));
    }

    public static string GetString(string key, string defaultValue)
    {
        string encKey = Encrypt(key);
        if (PlayerPrefs.HasKey(encKey) == false)
        {
            return defaultValue;
        }
        return Decrypt(PlayerPrefs.GetString(encKey));
    }
}
