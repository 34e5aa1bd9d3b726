/*
 * Text input validator that accepts only the digits 0 to 9. It advances pos and returns a digit;
 * for any other character it returns (char)0 and leaves pos unchanged.
 */
using System;
using UnityEngine;

namespace TMPro
{
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Validation function for Numeric Input Field
        public override char Validate(ref string text, ref int pos, char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                pos += 1;
                return ch;
            }

            return (char)0;
        }
    }
}
