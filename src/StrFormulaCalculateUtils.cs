/// <summary>
/// Integer arithmetic of a formula string: + - * / % with the usual precedence, parentheses and
/// signs; "3+2*4" gives "11", "(7-1)/4" gives "1" (division truncates). Text that is not such a
/// formula (a key name, an empty string) comes back unchanged.
/// </summary>
public static class StrFormulaCalculateUtils
{
    /// <summary>
    /// A null formula is returned as is; the parser would fail reading its length.
    /// </summary>
    public static string stringConvor(string formula)
    {
        if (formula == null)
        {
            return formula;
        }
        // Each call builds its own Parser, because the read position and the failed flag belong to
        // one parse.
        Parser parser = new Parser(formula);
        int value;
        // For example, "Atk" fails in Factor, which finds no digit, and "3+" fails in the Term
        // after the plus, so both come back unchanged.
        if (parser.TryParse(out value))
        {
            return value.ToString();
        }
        return formula;
    }

    /// <summary>
    /// Recursive descent: expression = term {(+|-) term}, term = factor {(*|/|%) factor},
    /// factor = (+|-) factor | number | "(" expression ")".
    /// </summary>
    private class Parser
    {
        private string text;
        private int pos;
        /// <summary>
        /// The flag latches. Once it is set, Accept matches nothing, so every loop stops and the
        /// partial value is thrown away by TryParse.
        /// </summary>
        private bool failed;

        public Parser(string text)
        {
            this.text = text;
        }

        public bool TryParse(out int value)
        {
            value = Expression();
            SkipSpaces();
            // Requiring pos to reach the end rejects trailing text. In "3x", Expression stops
            // after the 3 at pos 1, and 1 is not 2.
            return !failed && pos == text.Length;
        }

        private int Expression()
        {
            int value = Term();
            while (!failed)
            {
                SkipSpaces();
                if (Accept('+'))
                {
                    value += Term();
                }
                else if (Accept('-'))
                {
                    value -= Term();
                }
                else
                {
                    break;
                }
            }
            return value;
        }

        private int Term()
        {
            int value = Factor();
            while (!failed)
            {
                SkipSpaces();
                if (Accept('*'))
                {
                    value *= Factor();
                }
                else if (Accept('/'))
                {
                    int divisor = Factor();
                    // A failed Factor returns 0, so the failed flag is checked first to skip
                    // computing with that 0.
                    value = failed ? 0 : value / divisor;
                }
                else if (Accept('%'))
                {
                    int divisor = Factor();
                    value = failed ? 0 : value % divisor;
                }
                else
                {
                    break;
                }
            }
            return value;
        }

        private int Factor()
        {
            SkipSpaces();
            if (Accept('-'))
            {
                // The sign binds tighter than * and /, so "-2*3" is (-2)*3, and "--5" gives 5.
                return -Factor();
            }
            if (Accept('+'))
            {
                return Factor();
            }
            if (Accept('('))
            {
                int value = Expression();
                SkipSpaces();
                if (!Accept(')'))
                {
                    // When the closing parenthesis is missing, the value is still returned so the
                    // recursion can unwind, but the whole result is discarded.
                    failed = true;
                }
                return value;
            }
            int start = pos;
            while (pos < text.Length && text[pos] >= '0' && text[pos] <= '9')
            {
                pos++;
            }
            int number;
            // A run of digits too large for int fails here, so "99999999999" is returned
            // unchanged.
            if (pos == start || !int.TryParse(text.Substring(start, pos - start), out number))
            {
                failed = true;
                return 0;
            }
            return number;
        }

        private bool Accept(char c)
        {
            if (!failed && pos < text.Length && text[pos] == c)
            {
                pos++;
                return true;
            }
            return false;
        }

        private void SkipSpaces()
        {
            // Only the space character is skipped. A tab stops the parse, so "1\t+2" is returned
            // as text.
            while (pos < text.Length && text[pos] == ' ')
            {
                pos++;
            }
        }
    }
}
