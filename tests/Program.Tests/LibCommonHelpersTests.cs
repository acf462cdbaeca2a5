/*
 * Exercises shared helpers through their visible results: wrapping text by words or by fixed
 * width, combining expression predicates with And and Or before running them on a queryable,
 * turning dates into year-month periods, and driving the numeric keypad one key at a time. The two
 * keypad tests set the current culture to invariant and restore it in finally. This keeps the
 * parsed and formatted numbers and times the same on any machine. The tests share no state.
 */
using System.Globalization;
using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Core.FormatStrings;
using Fennetix.Common.Core.Linq;

namespace Program.Tests;

// Common helpers of 007: text wrapping, composed predicates, periods, the numeric keypad.
public class LibCommonHelpersTests
{
    [Fact]
    public void TextWrapByWordsOrByWidth()
    {
        var text = "pedido de venta aprobado";

        var byWords = StringHelper.TextWrap(text, 10);
        // Word wrapping keeps every line within 10 characters. Trimming and rejoining the lines
        // gives back the original four words in order, so no word was split or lost.
        Assert.All(byWords, l => Assert.True(l.Length <= 10));
        Assert.Equal(text.Split(' '), string.Join(" ", byWords.Select(l => l.Trim())).Split(' '));

        // Simple wrapping cuts every 10 characters without regard to words, so 24 characters
        // become lines of 10, 10 and 4, and "aprobado" is split across two lines.
        Assert.Equal(new[] { "pedido de ", "venta apro", "bado" }, StringHelper.TextWrap(text, 10, TextWrapType.Simple));
    }

    [Fact]
    public void PredicatesComposeAndPeriodsFormat()
    {
        var numbers = Enumerable.Range(1, 20).ToList();
        // The builder starts from an always-true predicate, so the two And clauses alone keep even
        // numbers above 10. The final Or wraps the whole chain, which lets 3 through even though
        // it is odd and small.
        var filter = PredicateBuilder.True<int>().And(n => n % 2 == 0).And(n => n > 10)
            .Or(n => n == 3);
        Assert.Equal(new[] { 3, 12, 14, 16, 18, 20 }, numbers.AsQueryable().Where(filter).ToArray());

        // A period is the four-digit year followed by the two-digit month.
        Assert.Equal("202403", new DateTime(2024, 3, 5).Periodo());
        // Starting from 31 March 2024, the previous period ends on 29 February because 2024 is a
        // leap year.
        Assert.Equal(new DateTime(2024, 2, 29), new DateTime(2024, 3, 31).AnteriorPeriodo());
    }

    [Fact]
    public void NumKeyboardCalculatesInNumberMode()
    {
        var previous = CultureInfo.CurrentCulture;
        // Invariant culture fixes the decimal and number formatting, so the expected result
        // strings hold on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            var keyboard = new NumKeyboard();
            // In Number mode, initializing from "15%" keeps only the number 15, as the next
            // assertion shows.
            keyboard.Initialize("15%", NumKeyboardMode.Number);
            Assert.Equal("15", keyboard.Result);

            keyboard.PushPlus();
            keyboard.PushDigit("2");
            keyboard.PushDigit("7");
            keyboard.PushMultiply();
            keyboard.PushDigit("2");
            keyboard.PushOK();

            // Operators chain left to right: (15 + 27) * 2.
            Assert.True(keyboard.OK);
            Assert.Equal("84", keyboard.Result);
            Assert.True(keyboard.CanShowCalculator);
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }

    /// <summary>
    /// Minimal IPopupWrapper whose Show does nothing and whose Hide counts its calls, so the test
    /// can see how often the keypad closed the popup.
    /// </summary>
    private class Popup : IPopupWrapper
    {
        public int Hidden;
        public void Show() { }
        public void Hide() => Hidden++;
    }

    [Fact]
    public void ReusedKeyboardCenteredTextAndAfternoonTimes()
    {
        var previous = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            // A first session ends on Cancel with "5 +" pending; the second one accepts 10 as it is.
            var keyboard = new NumKeyboard();
            var popup = new Popup();
            var accepted = new List<string>();
            // Show binds the keyboard to the popup with a starting value and a callback that
            // receives the accepted value.
            NumKeyboard.Show(keyboard, popup, "5", v => accepted.Add("first " + v));
            keyboard.PushPlus();
            keyboard.PushCancel();
            NumKeyboard.Show(keyboard, popup, "10", v => accepted.Add("second " + v));
            keyboard.PushOK();
            // Only the second callback ran: the cancelled first session never called its callback,
            // and OK accepted 10 without change.
            Assert.Equal(new[] { "second 10" }, accepted);
            // Across Cancel and OK, a single hide is counted.
            Assert.Equal(1, popup.Hidden);

            // Centering 2 characters in a width of 5 leaves 3 spaces: one goes before the text and
            // two after it.
            Assert.Equal(" ab  ", StringHelper.AlignCenter("ab", 5));
            // For an afternoon time, the dynamic format gives 24-hour hours, minutes and seconds.
            Assert.Equal("18:22:18", DateTimeFormats.DynamicTimeFormat(new DateTime(2024, 3, 5, 18, 22, 18)));
            Assert.Equal("05 Mar 2024, 18:22:18", new DateTime(2024, 3, 5, 18, 22, 18).ToString(DateTimeFormats.DateTimeSimple));
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }
}
