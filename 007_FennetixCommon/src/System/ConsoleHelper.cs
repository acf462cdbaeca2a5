/*
 * Wraps Console writes with optional per-call colors and a stack of indent strings. A shared flag
 * records whether the last output ended a line, so indentation is added only at the start of a
 * line: Write("a") then WriteLine("b") prints "ab" with one indent before "a". Per-call colors are
 * undone with Console.ResetColor, which restores the console defaults rather than colors set
 * earlier through the properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace System
{
    public static class ConsoleHelper
    {
        public static ConsoleColor ForegroundColor {
            get { return Console.ForegroundColor; }
            set { Console.ForegroundColor = value; }
        }

        public static ConsoleColor BackgroundColor {
            get { return Console.BackgroundColor; }
            set { Console.BackgroundColor = value; }
        }

        private static bool lastWriteEndsWithNewLine = true;
        private static readonly Stack<string> indent = new Stack<string>();

        public static void WriteLine(string message = null, ConsoleColor? foregroundColor = null, ConsoleColor? backgroundColor = null)
        {
            if (foregroundColor.HasValue) {
                Console.ForegroundColor = foregroundColor.Value;
            }
            if (backgroundColor.HasValue) {
                Console.BackgroundColor = backgroundColor.Value;
            }

            // String.Join walks the Stack from the top, so after PushIndent("a") and then
            // PushIndent("b") the prefix is "ba".
            Console.WriteLine((lastWriteEndsWithNewLine ? String.Join("", indent) : "") + message);

            lastWriteEndsWithNewLine = true;

            if (foregroundColor.HasValue || backgroundColor.HasValue) {
                Console.ResetColor();
            }
        }

        public static void Write(string message, ConsoleColor? foregroundColor = null, ConsoleColor? backgroundColor = null)
        {
            if (foregroundColor.HasValue) {
                Console.ForegroundColor = foregroundColor.Value;
            }
            if (backgroundColor.HasValue) {
                Console.BackgroundColor = backgroundColor.Value;
            }

            Console.Write((lastWriteEndsWithNewLine ? String.Join("", indent) : "") + message);

            lastWriteEndsWithNewLine = false;

            if (foregroundColor.HasValue || backgroundColor.HasValue) {
                Console.ResetColor();
            }
        }

        public static void ResetColor()
        {
            Console.ResetColor();
        }

        public static void PushIndent(string s = "    ")
        {
            indent.Push(s);
        }

        public static void PopIndent()
        {
            // Popping an empty stack throws InvalidOperationException, so each PopIndent needs an
            // earlier PushIndent.
            indent.Pop();
        }

        public static void ClearIndent()
        {
            indent.Clear();
        }

        // Para mostrar los colores por consola:
        public static void ExecutePrintColors()
        {
            Console.WriteLine("Console colors:");
            // Writes every foreground color on every background, one row per background, and
            // resets the colors before each row's label.
            IEnumerable<ConsoleColor> colors = Enum.GetValues(typeof(ConsoleColor)).Cast<ConsoleColor>();
            foreach (ConsoleColor backgroundColor in colors) {
                foreach (ConsoleColor foregroundColor in colors) {
                    Console.BackgroundColor = backgroundColor;
                    Console.ForegroundColor = foregroundColor;
                    Console.Write($"{foregroundColor}|");
                }
                Console.ResetColor();
                Console.WriteLine($" on {backgroundColor}");
            }
        }
    }
}
