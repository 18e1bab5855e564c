using System.Text;

namespace GARRETRA.Utility
{
    public static class StringExtend
    {
        /// <summary>
        /// Pads a number with leading zeros to the given length. Example: "42" with 6 gives
        /// "000042".
        /// </summary>
        public static string ToDigitalNumber(this string text, int length)
        {
            return text.PadLeft(length, '0');
        }

        /// <summary>
        /// Groups digits by three with dots, as rupiah are written. Example: "1500000" gives
        /// "1.500.000".
        /// </summary>
        public static string ToCurrencyForamt(this string text)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (i > 0 && (text.Length - i) % 3 == 0)
                    builder.Append('.');
                builder.Append(text[i]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Cuts the text at the last word that ends within maxLength. Example: "Sabar itu indah" with
        /// 12 gives "Sabar itu".
        /// </summary>
        public static string ShortenSentence(this string text, int maxLength)
        {
            if (text.Length <= maxLength)
                return text;

            int cut = text.LastIndexOf(' ', maxLength);
            return (cut > 0 ? text.Substring(0, cut) : text.Substring(0, maxLength)).TrimEnd();
        }
    }
}
