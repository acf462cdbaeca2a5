using System;
using System.Collections.Generic;
using System.Globalization;

namespace Fennetix.Common.Core
{

    public static class StringHelper
    {
        /// <summary>
        /// Retorna una cadena alineada a la derecha (respecto de totalWidth) 
        /// y el resto con espacios al inicio
        /// </summary>
        /// <param name="str"></param>
        /// <param name="totalWidth"></param>
        /// <returns></returns>
        public static string AlignRight(string str, int totalWidth, char paddingChar = ' ')
        {
            // Throws on a null str. A string longer than totalWidth comes back unchanged, never
            // truncated.
            return str.PadLeft(totalWidth, paddingChar);
        }

        /// <summary>
        /// Retorna una cadena alineada a la izquierda (respecto de totalWidth) 
        /// y el resto con espacios al final
        /// </summary>
        /// <param name="str"></param>
        /// <param name="totalWidth"></param>
        /// <returns></returns>
        public static string AlignLeft(string str, int totalWidth, char paddingChar = ' ')
        {
            // Throws on a null str. A string longer than totalWidth comes back unchanged, never
            // truncated.
            return str.PadRight(totalWidth, paddingChar);
        }


        /// <summary>
        /// Retorna una cadena centrada con espacios antes y después de totalWidth
        /// </summary>
        /// <param name="str"></param>
        /// <param name="totalWidth"></param>
        /// <returns></returns>
        public static string AlignCenter(string str, int totalWidth, char paddingChar = ' ')
        {
            // When the string is already as long as totalWidth or longer, it is returned
            // unchanged.
            int padd = totalWidth - str.Length;
            if (padd > 0)
            {
                // Integer division has already floored the value, and the right side gets the
                // remainder. With an odd padding the extra character goes on the right. For
                // example, "ab" at width 5 becomes " ab  ", which is 5 long.
                int padd2 = Convert.ToInt32(Math.Floor((double)(padd / 2)));
                str = StringHelper.Duplicate(paddingChar.ToString(), padd2) + str +
                      StringHelper.Duplicate(paddingChar.ToString(), padd - padd2);
            }
            return str;

        }


        /// <summary>
        /// Returns "" when length is 0 or less. Concatenation in a loop is quadratic for large
        /// counts.
        /// </summary>
        public static string Duplicate(string str, int length)
        {
            string s = "";
            for (int i = 1; i <= length; i++)
            {
                s += str;
            }
            return s;
        }

        /// <summary>
        /// Retorna una cadena con dos strings expandiéndolos a totalWidth
        /// </summary>
        /// <param name="str"></param>
        /// <param name="str2"></param>
        /// <param name="totalWidth"></param>
        /// <returns></returns>
        public static string Expand(string str, string str2, int totalWidth, char paddingChar = ' ')
        {

            // A null str2 returns str unchanged. A null str with a non-null str2 throws.
            if (str2 != null)
            {

                // Fills the gap between the two strings so the second is right-aligned. For
                // example, "A", "9" at width 5 gives "A   9". When there is no room, they are
                // joined with no separator.
                int padd = totalWidth - (str.Length + str2.Length);
                if (padd > 0)
                {
                    str = str + StringHelper.Duplicate(paddingChar.ToString(), padd) + str2;
                }
                else
                {
                    str = str + str2;
                }
            }
            return str;
        }


        /// <summary>
        /// Retorna una cadena str truncada a totalWidth
        /// ó con espacios al final si la cadena es menor a totalWidth
        /// </summary>
        /// <param name="str"></param>
        /// <param name="totalWidth"></param>
        /// <returns></returns>
        public static string Fit(string str, int totalWidth, char paddingChar = ' ')
        {
            // Always returns exactly totalWidth characters. It truncates or pads as needed.
            if (str.Length > totalWidth)
            {
                str = str.Substring(0, totalWidth);
            }

            return str.PadRight(totalWidth, paddingChar);
        }

        /// <summary>
        /// Truncar un string a un ancho de totalWidth
        /// Si es más largo -> totalWidth - 3 y 3 caracters de puntos suspensivos "..." al final
        /// </summary>
        /// <param name="str"></param>
        /// <param name="totalWidth"></param>
        /// <returns></returns>
        public static string TextTrim(string str, int totalWidth)
        {
            if (str.Length <= totalWidth)
            {
                return str;
            }

            // A totalWidth below 3 makes Substring throw when the string is longer. For example,
            // "abcdefgh" at width 6 gives "abc...".
            return str.Substring(0, totalWidth - 3) + "...";
        }

        /// <summary>
        /// Convierte un string a mayúscula en la primer letra de cada palabra
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string ToTitleCase(string s)
        {
            // Uses invariant culture so the casing does not depend on the user's locale. Words
            // that are all uppercase are left unchanged by TextInfo.
            var textInfo = CultureInfo.InvariantCulture.TextInfo;
            return textInfo.ToTitleCase(s);
        }

        /// <summary>
        /// Obtiene los length primeros caracteres de una cadena
        /// </summary>
        /// <param name="str">Cadena a verificar</param>
        /// <param name="length">Cantidad de caracteres a obtener</param>
        /// <returns>regresa la subcadena</returns>
        public static string Left(string str, int length)
        {
            if (length < 0)
            {
                throw new ArgumentException("El argumento no puede ser menor a cero", "length");
            }

            // A null str yields "" rather than throwing, but only after the negative-length check.
            if (length == 0 || str == null)
            {
                return "";
            }

            //Validamos que la longitud sea mayor
            if (length >= str.Length)
            {
                return str;
            }
            else
            {
                return str.Substring(0, length);
            }
        }

        /// <summary>
        /// Obtiene los N ultimos caracteres de una cadena
        /// </summary>
        /// <param name="str">Cadena a verificar</param>
        /// <param name="length">Cantidad de caracteres a obtener</param>
        /// <returns>regresa la subcadena</returns>
        public static string Right(string str, int length)
        {
            if (length < 0)
            {
                throw new ArgumentException("El argumento no puede ser menor a cero", "length");
            }

            // A null str yields "" rather than throwing, but only after the negative-length check.
            if (length == 0 || str == null)
            {
                return "";
            }

            //Obtenemos el length de la cadena
            int totalLength = str.Length;

            //Validamos que la longitud sea mayor
            if (length >= totalLength)
            {
                return str;
            }
            else
            {
                // For example, "abcdef" with length 2 gives "ef".
                return str.Substring(totalLength - length, length);
            }
        }

        /// <summary>
        /// The wrapping output is joined and split on this fixed "\r\n", not on
        /// Environment.NewLine.
        /// </summary>
        public const string NEWLINE = "\r\n";
        public const string TAB = "\t";
        public static string[] TextWrap(string str, int totalWidth, TextWrapType type = TextWrapType.Word)
        {
            if (totalWidth < 1)
            {
                throw new ArgumentOutOfRangeException("totalWidth", "Debe ser mayor a 0.");
            }

            // The input is split only on Environment.NewLine, so a bare "\n" in text from another
            // platform stays inside a line.
            string[] readerStr = str.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            List<String> result = new List<string>();
            foreach (string s in readerStr)
            {
                // Lines that already fit are kept as they are, including empty lines.
                if (s.Length <= totalWidth)
                {
                    result.Add(s);
                }
                else
                {
                    if (type == TextWrapType.Simple)
                    {
                        result.AddRange(StringHelper.StringWrap(s, totalWidth));
                    }
                    else
                    {
                        result.AddRange(StringHelper.WordWrapLine2(s, totalWidth));
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Cuts into fixed chunks with no regard for words. For example, a length of 10 at width 4
        /// gives 4, 4 and 2 characters.
        /// </summary>
        public static string[] StringWrap(string str, int totalWidth)
        {
            List<String> result = new List<string>();
            if (str.Length <= totalWidth)
            {
                result.Add(str);
                return result.ToArray();
            }

            // Math.Ceiling means the last chunk takes whatever is left over, which is at most
            // totalWidth characters.
            double times = Math.Ceiling(str.Length / (double)totalWidth);

            for (int i = 0; i < times; i++)
            {
                if (i == times - 1)
                {
                    result.Add(str.Substring(i * totalWidth));
                }
                else
                {
                    result.Add(str.Substring(i * totalWidth, totalWidth));
                }
            }
            return result.ToArray();
        }


        /// <summary>
        /// Versión 1
        /// </summary>
        /// <param name="line"></param>
        /// <param name="totalWidth"></param>
        /// <returns></returns>
        private static string[] WordWrapLine(string line, int totalWidth)
        {
            List<String> lines = new List<string>();
            lines.Add("");

            // Only spaces separate words here, so consecutive spaces produce empty words.
            var words = line.Split(new char[] { ' ' });
            foreach (string word in words)
            {
                int index = lines.Count - 1;
                var currentLine = lines[index];

                if (String.IsNullOrEmpty(currentLine) == false)
                {
                    if ((currentLine.Length + 1 + word.Length) <= totalWidth)
                    {
                        currentLine = currentLine + " " + word;
                        lines[index] = currentLine;
                        continue;
                    }
                }
                else
                {
                    // Drops the seed empty line, or one left empty, so a word that is too long
                    // does not leave a blank line before it.
                    lines.RemoveAt(index);
                }

                //si solo, no entra con la anterior linea
                if (word.Length <= totalWidth)
                {
                    lines.Add(word);
                }
                else
                {
                    //word sin espacios
                    lines.AddRange(StringHelper.StringWrap(word, totalWidth));
                }
            }
            return lines.ToArray();

        }

        /// <summary>
        /// Versión 2
        /// </summary>
        /// <param name="line"></param>
        /// <param name="totalWidth"></param>
        /// <returns></returns>
        private static string[] WordWrapLine2(string line, int totalWidth)
        {
            // Splits on space, hyphen and tab. A hyphen stays attached to the end of its word, so
            // a line may break right after it.
            char[] splitCharaters = { ' ', '-', '\t' };
            string[] words = Explode(line, splitCharaters);

            System.Text.StringBuilder newLine = new System.Text.StringBuilder();
            int length = 0;
            int count = 0;

            for (int i = 0; i < words.Length; i++)
            {
                string word = words[i];

                // A whitespace piece counts toward the width, so a space may end a line. The space
                // that follows is trimmed once a wrap happens.
                if (length + word.Length > totalWidth)
                {
                    if (length > 0)
                    {
                        newLine.Append(StringHelper.NEWLINE);
                        length = 0;
                    }

                    // A word longer than the width is hard-cut into full-width pieces. Its
                    // remainder then starts the next line.
                    while (word.Length > totalWidth)
                    {
                        newLine.Append(word.Substring(0, totalWidth));
                        word = word.Substring(totalWidth);
                        newLine.Append(StringHelper.NEWLINE);
                    }

                    // Removes the leading whitespace left after a break, so a new line never
                    // starts with a separator.
                    word = word.TrimStart();
                }


                newLine.Append(word);
                // After a hard cut, length counts only the remainder that is on the current line.
                length += word.Length;
            }

            // Splits on the same NEWLINE it inserted. A trailing break, left when a word exactly
            // fills the width, produces an empty last line.
            return newLine.ToString().Split(new string[] { NEWLINE }, StringSplitOptions.None);
        }

        /// <summary>
        /// Keeps the separators. Whitespace becomes its own piece, while other separators are
        /// appended to the preceding word. For example, "a-b c" gives "a-", "b", " ", "c".
        /// </summary>
        private static string[] Explode(string str, char[] splitChars)
        {
            var parts = new List<string>();
            var startIndex = 0;
            int splitIndex = 0;
            do
            {
                splitIndex = str.IndexOfAny(splitChars, startIndex);
                if (splitIndex == -1)
                {
                    // Always adds a final piece, which is "" when the string ends with a
                    // separator.
                    parts.Add(str.Substring(startIndex));
                }
                else
                {
                    var subStr = str.Substring(startIndex, splitIndex - startIndex);
                    var splitChar = str.Substring(splitIndex, 1)[0];

                    if (Char.IsWhiteSpace(splitChar))
                    {
                        parts.Add(subStr);
                        parts.Add(splitChar.ToString());
                    }
                    else
                    {
                        parts.Add(subStr + splitChar);
                    }

                    startIndex = splitIndex + 1;
                }
            }
            while (splitIndex != -1);

            return parts.ToArray();
        }


    }
}
