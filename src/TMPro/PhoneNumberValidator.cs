/*
 * Two TextMeshPro input validators. The first accepts only digits. The second accepts only digits
 * and formats them as a phone number while the user types. Each Validate gets the current text,
 * the caret position and the typed character, edits text and pos in place, and returns the
 * character, or zero to reject it.
 */
using UnityEngine;
using TMPro;

namespace TMPro
{
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // A digit is appended to the end of the text and the caret moves one place; any other
            // character returns zero.
            if (ch >= '0' && ch <= '9')
            {
                text += ch;
                pos += 1;
                return ch;
            }

            return (char)0;
        }
    }

    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            if (ch < '0' || ch > '9') return (char)0;

            // Get length of text string
            var length = text.Length;

            // The loop visits every position up to the current length, but only the pass where i
            // equals the length appends. Earlier passes only set pos, so the caret ends where the
            // case for the final pass leaves it.
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    // From empty text, typing 5, 5, 5 gives "(5", then "(55", then "(555) ": case
                    // 0 adds the opening bracket and case 3 adds the closing bracket and space.
                    case 0:   // (

                        if (i == length)
                            text += '(' + ch.ToString();
                        pos = 2;
                        break;
                    case 1:   // x

                        if (i == length)
                            text += ch;
                        pos = 2;
                        break;
                    case 2:  // x

                        if (i == length)
                            text += ch;
                        pos = 3;
                        break;
                    case 3:   // x)_

                        if (i == length)
                            text += ch + ") ";
                        pos = 6;
                        break;
                    // Cases 4, 5 and 9 handle text that stops just short of a separator, such as
                    // after a deletion. They add the missing ") ", space or dash before the digit.
                    case 4:   // (xxx)_x

                        if (i == length)
                            text += ") " + ch;
                        pos = 7;
                        break;
                    case 5:   // (xxx)_xx

                        if (i == length)
                            text += " " + ch;
                        pos = 7;
                        break;
                    case 6:   // (xxx)_xxx

                        if (i == length)
                            text += ch;
                        pos = 7;
                        break;
                    case 7:   // (xxx)_xxxx

                        if (i == length)
                            text += ch;
                        pos = 8;
                        break;
                    case 8:   // (xxx)_xxx-x

                        if (i == length)
                            text += ch + "-";
                        pos = 10;
                        break;
                    case 9:   // (xxx)_xxx-xx 

                        if (i == length)
                            text += "-" + ch;
                        pos = 11;
                        break;
                    case 10:  // (xxx)_xxx-xxx

                        if (i == length)
                            text += ch;
                        pos = 11;
                        break;
                    case 11:  // (xxx)_xxx-xxxx

                        if (i == length)
                            text += ch;
                        pos = 12;
                        break;
                    case 12:  // (xxx)_xxx-xxxx x

                        if (i == length)
                            text += ch;
                        pos = 13;
                        break;
                    case 13:  // (xxx)_xxx-xxxx xx

                        if (i == length)
                            text += ch;
                        pos = 14;
                        break;
                }
            }

            // At 14 characters or more no case appends, so the text is left as it is, but the
            // digit is still returned.
            return ch;
        }
    }
}
