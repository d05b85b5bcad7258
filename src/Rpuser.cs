/*
 * Converts strings of up to 16 characters to and from an 18-letter encoded form, and back. encrypt
 * splits each byte into two nibbles and mixes each one with a nibble of the cry table and a
 * four-bit value z taken from the clock. z is carried in the case of the first four output
 * letters. decrypt reads z from those letters first and then undoes the nibble mixing.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace DatafeedClient
{
    class Rpuser
    {

        private static byte[] cry = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                      0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                      0x00, 0x00, 0x00, 0x00 };


        static public byte[] StrToByteArray(string str)
        {
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                return encoding.GetBytes(str);
        }

        public static string ByteArrayToString(byte[] bytes)
        {
            return Encoding.ASCII.GetString(bytes);
        }

        public static string decrypt(string entry)
        {
            // Entries shorter than 18 characters are not in the encoded form, so they come back
            // only lowercased.
            if (entry.Length < 18)
            {
                return entry.ToLower();
            }

            byte[] inData = StrToByteArray(entry);
            int x = inData.Length / 2 - 1;
            byte[] tempIn = new byte[inData.Length];
            byte[] result = new byte[inData.Length / 2];

            for (int i = 0; i < inData.Length; i++)
            {
                tempIn[i] = inData[i];
            }

            // z is rebuilt one bit per character, in order: an uppercase letter (below 'a') shifts
            // in a 1. Each letter is then forced to lowercase so the nibble math sees what encrypt
            // wrote. Example: lower, upper, lower, upper gives binary 0101 = 5.
            int z = 0;
            for (int i = 0; i < 4; i++)
            {
                z <<= 1;
                if (tempIn[i] < 97) //GTE Lower Case a
                {
                    z++;
                }
                tempIn[i] |= 32;
            }

            int resultPtr = 0;
            // Character 2i gives the high nibble and character 2i+1 the low one. 118 minus the
            // letter undoes encrypt's offset, and the same cry nibble and z are XORed out again.
            // For 18 characters x is 8, so nine bytes come back.
            for (int i = 0; i <= x; i++)
            {
                result[resultPtr] = (byte)((cry[x - i] & 0xf) ^ z ^ (118 - tempIn[i + i]));
                result[resultPtr] <<= 4;
                result[resultPtr++] |= (byte)(((cry[x - i] >> 4) & 0xf) ^ z ^
                                  (118 - tempIn[i + i + 1]));
            }

            // Zero bytes are encrypt's padding past the end of the input; as spaces they are
            // removed by Trim.
            for (int i = 0; i < result.Length; i++)
            {
                if (result[i] == 0)
                    result[i] = 32;
            }

            return ByteArrayToString(result).Trim();
        }

        public static string encrypt(string entry)
        {
            entry = Regex.Replace(entry, "\"", "").ToLower().TrimEnd(' ');

            if (entry.Length == 0 || entry.Length > 16)
                return entry;

            byte[] inData = StrToByteArray(entry);
            // Both buffers are 40 long so the loop can read past the input: unused input bytes are
            // zero and unused output stays a space.
            byte[] tempIn = new byte[40];
            byte[] result = new byte[40];
            for (int i = 0; i < 40; i++)
            {
                if (i < inData.Length)
                {
                    tempIn[i] = inData[i];
                }
                else
                {
                    tempIn[i] = 0;
                }
                result[i] = (byte)' '; //space
            }

            int x = 0;
            TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1);
            int secondsSinceEpoch = (int)t.TotalSeconds;
            // z is the low four bits of the current Unix time in seconds.
            int z = secondsSinceEpoch & 0xf;
            // x is always 8 here, so the loop fills result[0..17] from tempIn[0..8].
            x = (x & 0xf8) + 8;

            for (int i = 0; i <= x; i++)
            {
                // The masked nibble XORed with z stays in 0..15, so 118 minus it is always a
                // lowercase letter from 'g' to 'v'. In the next line, >> binds tighter than &,
                // which selects the high nibble.
                result[i + i + 1] = (byte)(118 - ((((cry[x - i] >> 4) & 0xf)
                                                   ^ z ^ (0x0f & (byte)tempIn[i]))));
                result[i + i] = (byte)(118 - (((cry[x - i] & 0xf) ^ z ^ (0x0f & (byte)tempIn[i] >> 4))));
            }

            // result[3] down to result[0] are uppercased when the matching bit of z is set, lowest
            // bit on result[3]. This is the same order decrypt reads them in.
            int j = 4;
            while (j-- > 0)
            {
                if ((z % 2) == 1)
                    result[j] ^= 32; //space
                result[x + x + 1 + 2] = 32;
                z >>= 1;
            }

            return ByteArrayToString(result).Trim();
        }
    }
}
