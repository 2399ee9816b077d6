using System;
using System.Collections.Generic;
using System.Text;

namespace SeltaNex.PlanetEarth
{
    /// <summary>
    /// Derives a 16-character key from a user name. Check requires an exact, case-sensitive match,
    /// dashes included.
    /// </summary>
    public class ProductKeyGenerator
    {
        public ProductKeyGenerator()
        { }

        /// <summary>
        /// Generates a product key.
        /// </summary>
        /// <param name="userName">A username.</param>
        /// <returns>The product key.</returns>
        public string Generate(string userName)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            List<ushort> charArray = new List<ushort>();

            foreach (char c in userName)
            {
                // One entry per UTF-16 code unit of the name.
                charArray.Add((ushort)c);
            }

            // 16 karakters totaal
            while (builder.Length < 16)
            {
                int cnt = 0;
                ushort val = 1;

                // kruislings exclusive or berekenen.
                while (cnt < charArray.Count)
                {
                    val ^= charArray[cnt++];
                }

                // res is 0..35: 0-9 map to '0'-'9' and 10-35 to 'A'-'Z', e.g. 12 gives 'C'.
                int res = val % 36;
                // tel er 30 (0..9) bij op om een ascii waarde te krijgen
                builder.Append((char)((res < 10) ? 48 + res : 65 + (res - 10)));

                // de array roteren
                cnt = 0;
                // Each value rotates left by its index + 2 bits per round, so every round folds a
                // different XOR.
                while (cnt < charArray.Count)
                {
                    ushort tmp = charArray[cnt];
                    roll_bits_left(ref tmp, cnt + 2);
                    charArray[cnt++] = tmp;
                }
            }
            // Each insert sees the already grown string, giving XXXX-XXXX-XXXX-XXXX, 19
            // characters.
            builder = builder.Insert(4, "-");
            builder = builder.Insert(9, "-");
            builder = builder.Insert(14, "-");
            return builder.ToString();
        }

        /// <summary>
        /// Checks the product key.
        /// </summary>
        /// <param name="userName">A username</param>
        /// <param name="productKey">A product key that is related to the username.</param>
        /// <returns>True if the user name is related to the product key. False otherwize.</returns>
        public bool Check(string userName, string productKey)
        {
            string genkey = Generate(userName);

            return (genkey == productKey) ? true : false;
        }


        /// <summary>
        /// 16-bit rotation: the top bit returns at the bottom, e.g. 0x8001 rotated once is 0x0003.
        /// </summary>
        private void roll_bits_left(ref ushort c, int count)
        {
            for (int x = 0; x < count; x++)
            {
                ushort temp = (ushort)(c & 0x8000);
                c <<= 1;
                c |= (ushort)(temp >> 15);
            }
        }

        private void roll_bits_right(ref ushort c, int count)
        {
            for (int x = 0; x < count; x++)
            {
                ushort temp = (ushort)(c & 0x1);
                c >>= 1;
                c |= (ushort)(temp << 15);
            }
        }
    }
}
