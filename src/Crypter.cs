/*
 * Encrypts and decrypts strings with Rijndael in CBC mode with ISO10126 padding, using a key given
 * as hex text and a raw IV. encrypt turns UTF-8 bytes into Base64 ciphertext, and decrypt reverses
 * it. Null or whitespace-only input gives an empty string both ways.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class Crypter
{
    private readonly RijndaelManaged _aes;
    
    public Crypter(string i_key, byte[] i_iv)
    {
        _aes = new RijndaelManaged() {Padding = PaddingMode.ISO10126,
                      Mode = CipherMode.CBC,
                      Key = fromHexString(i_key),
                      IV = i_iv};
    }

    public string encrypt(string i_value)
    {
        string ret = string.Empty;
        if (i_value != null && i_value.Trim() != string.Empty)
        {
            var ce = _aes.CreateEncryptor();
            var bytes = Encoding.UTF8.GetBytes(i_value);
            var encrypted = ce.TransformFinalBlock(bytes, 0, bytes.Length);
            ret = Convert.ToBase64String(encrypted);
        }
        return ret;
    }

    public string decrypt(string i_value)
    {
        string ret = string.Empty;
        if (i_value != null && i_value.Trim() != string.Empty)
        {
            var cd = _aes.CreateDecryptor();
            // Invalid Base64 throws FormatException, and a wrong key or IV can throw
            // CryptographicException on the padding check.
            var bytes = Convert.FromBase64CharArray(i_value.ToCharArray(), 0, i_value.Length);
            var decrypted = cd.TransformFinalBlock(bytes, 0, bytes.Length);
            ret = Encoding.UTF8.GetString(decrypted);
        }
        return ret;
    }

    private byte[] fromHexString(string i_hexString)
    {
        if (i_hexString == null || i_hexString.Trim() == string.Empty)
        {
            return new byte[] { };
        }
        // Two hex digits make one byte: "0aFF" gives 0x0A and 0xFF.
        byte[] bytes = new byte[i_hexString.Length / 2];

        char[] characters = i_hexString.ToCharArray();

        for (int i = 0; i < characters.Length; i+=2)
        {
            bytes[i / 2] = (byte) Convert.ToInt32(Convert.ToString(characters[i]) + characters[i+1], 16);
        }
        return bytes;
    }
}
