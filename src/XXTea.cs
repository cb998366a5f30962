/*
 * Encrypts and decrypts strings with the XXTEA block cipher. The key is the first 16 characters of
 * the password, which is doubled until long enough and encoded as UTF-8. Text is packed
 * little-endian into 32-bit words, mixed in place for 6 + 52/n rounds, and returned as Base64.
 * Decrypt undoes the rounds in reverse order and strips trailing zero characters left by padding.
 */
using System;
using System.Text;

public class XXTea {

    public static String Encrypt(String text, String password) {
        if (text.Length == 0) {
            return String.Empty;
        }
        // Only Encrypt enforces the 8-character minimum. Decrypt just skips doubling for an empty
        // password, and Substring then throws.
        if (password.Length < 8) {
            throw new ArgumentException("The salt for encryption is too short");
        }
        // Example: a 10-character password doubles to 20 and its first 16 characters form the key.
        // Non-ASCII characters give more than 16 bytes, but k[p & 3 ^ e] only reads words 0 to 3.
        while (password.Length < 16) {
            password += password;
        }
        uint[] v = ToLongs(new UTF8Encoding().GetBytes(text));
        // The cipher needs at least two words, so text of 1 to 4 bytes gets a zero word appended.
        // Decrypt's TrimEnd removes those zero bytes.
        if (v.Length == 1) {
            v = new uint[] { v[0], 0 };
        }
        uint[] k = ToLongs(new UTF8Encoding().GetBytes(password.Substring(0, 16)));
        uint n = (uint)v.Length;
        // Round count example: n = 2 gives 6 + 26 = 32 rounds, and n = 10 gives 11.
        uint z = v[n - 1], y = v[0], sum = 0, e, p, q = (uint)6 + 52 / n;
        while (q-- > 0) {
            sum += 0x9e3779b9;
            e = sum >> 2 & 3;
            for (p = 0; p < n - 1; p++) {
                y = v[p + 1];
                z = v[p] += ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[p & 3 ^ e] ^ z));
            }
            y = v[0];
            // After the loop p equals n - 1, and that value picks the key word for the wraparound
            // step.
            z = v[n - 1] += ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[p & 3 ^ e] ^ z));
        }
        return Convert.ToBase64String(ToBytes(v));
    }

    public static String Decrypt(String ciphertext, String password) {
        if (ciphertext.Length == 0) {
            return String.Empty;
        }
        while (password.Length > 0 && password.Length < 16) {
            password += password;
        }
        uint[] v = ToLongs(Convert.FromBase64String(ciphertext));
        uint[] k = ToLongs(new UTF8Encoding().GetBytes(password.Substring(0, 16)));

        uint n = (uint)v.Length;
        uint z, y = v[0], sum, e, p, q = (uint)6 + 52 / n;
        // Starts where Encrypt's sum ended, after q additions wrapping in 32 bits. Subtracting
        // once per round brings it back to zero after exactly q rounds.
        sum = q * 0x9e3779b9;
        while (sum != 0) {
            e = sum >> 2 & 3;
            // Walks the words from last to first, the reverse of Encrypt.
            for (p = n - 1; p > 0; p--) {
                z = v[p - 1];
                y = v[p] -= ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[p & 3 ^ e] ^ z));
            }
            z = v[n - 1];
            y = v[0] -= ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[p & 3 ^ e] ^ z));
            sum -= 0x9e3779b9;
        }
        String s = new UTF8Encoding().GetString(ToBytes(v));
        // Removes every trailing NUL, including any that ended the original text.
        return s.TrimEnd('\0');
    }

    private static uint[] ToLongs(byte[] s) {
        // Example: 5 bytes give ceil(5 / 4) = 2 words; the second holds byte 4 in its low 8 bits,
        // and missing bytes count as zero.
        uint[] v = new uint[(int)Math.Ceiling((decimal)s.Length / 4)];
        for (int i = 0; i < v.Length; i++) {
           
            v[i] = (uint)(s[i * 4]
                + (i * 4 + 1 >= s.Length ? 0 : s[i * 4 + 1] << 8)
                + (i * 4 + 2 >= s.Length ? 0 : s[i * 4 + 2] << 16)
                + (i * 4 + 3 >= s.Length ? 0 : s[i * 4 + 3] << 24));
            
        }
        return v;
    }

    private static byte[] ToBytes(uint[] v) {
        // Writes each word back as four little-endian bytes, so the output length is always a
        // multiple of 4.
        byte[] s = new byte[v.Length * 4];
        for (int i = 0; i < v.Length; i++) {            
            s[i * 4] = (byte)(v[i] & 0xff);
            s[i * 4 + 1] = (byte)(v[i] >> 8 & 0xff);
            s[i * 4 + 2] = (byte)(v[i] >> 16 & 0xff);
            s[i * 4 + 3] = (byte)(v[i] >> 24 & 0xff);         
        }
        return s;
    }
}
