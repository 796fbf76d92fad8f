/*
 * Carries a calculator click to event handlers as an immutable pair: the type of the token and its
 * string, both fixed at construction.
 */
using System;

namespace EvraRen.UI.Panels
{
    public class CalculatorClickEventArgs : EventArgs
    {
        public CalculatorClickEventArgs(CalculatorTokenType tokenType, string tokenString)
        {
            TokenType = tokenType;
            TokenString = tokenString;
        }

        public CalculatorTokenType TokenType { get; }
        public string TokenString { get; }
    }
}
