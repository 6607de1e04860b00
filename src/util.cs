using System;

namespace DevelopTool
{
    internal class util
    {
        /// <summary>
        /// Two hex digits a byte. For example, 12 digits give 6 bytes.
        /// </summary>
        public static byte[] string_to_hex(string s)
        {
            byte[] buf = new byte[s.Length / 2];
            for (int i = 0; i < buf.Length; i++)
                buf[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
            return buf;
        }
    }
}
