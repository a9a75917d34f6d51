/*
 * Left-pads a string with '0' characters up to a requested width.
 */
using System;
using System.Text;

namespace DormeVel.Util
{
    public static class AppUtil
    {
        public static string completaCeros(String valor, int tam)
        {
            StringBuilder sb = new StringBuilder();
            // If valor already has tam or more characters the count is zero or negative and the
            // loop adds nothing; "7" with tam 3 gives "007". A null valor throws on Length.
            tam = tam - valor.Length;
            for (int i = 0; i < tam; i++)
            {
                sb.Append("0");
            }
            sb.Append(valor);
            return sb.ToString();
        }
    }
}
