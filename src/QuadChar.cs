/*
 * Holds exactly four characters and renders them as a four-character string; constructors fill the
 * slots from a string or from four separate characters.
 */
using System;
using System.Runtime.InteropServices;

namespace DotNet2FMInterface
{
    [ClassInterface(ClassInterfaceType.None),
    Guid("2B9FEB70-F783-486e-B7EA-0593284ED038")]
    public class QuadChar : IQuadChar
    {
        /// <summary>
        /// With the parameterless constructor all four slots stay '\0', so AsString returns four
        /// null characters.
        /// </summary>
        private char[] mChars = new char[4];

        public QuadChar() { }

        public QuadChar(string sQuadChar)
        {
            // Missing positions become spaces and characters past the fourth are dropped, so "AB"
            // gives "AB  ".
            mChars[0] = sQuadChar.Length > 0 ? sQuadChar[0] : ' ';
            mChars[1] = sQuadChar.Length > 1 ? sQuadChar[1] : ' ';
            mChars[2] = sQuadChar.Length > 2 ? sQuadChar[2] : ' ';
            mChars[3] = sQuadChar.Length > 3 ? sQuadChar[3] : ' ';
        }

        public QuadChar(char ch0, char ch1, char ch2, char ch3)
        {
            mChars[0] = ch0;
            mChars[1] = ch1;
            mChars[2] = ch2;
            mChars[3] = ch3;
        }

        /// <summary>
        /// Only indexes 0 to 3 are valid; others throw IndexOutOfRangeException.
        /// </summary>
        public char this[int nIndex]
        {
            set { mChars[nIndex] = value; }
            get { return mChars[nIndex]; }
        }

        public string AsString()
        {
            return new string(mChars);
        }

        public override string ToString()
        {
            return this.AsString();
        }
    }
}
