using System;

namespace com.dalreTia.utils
{
    /// <summary> <code>StringTokenizer</code> Class 
    /// Status: Stable
    /// Description:
    /// Split String With Specified separator 
    /// Override in C# environment
    /// </summary>
    public class StringTokenizer
    {
        private System.String dataline;
        private System.String delimiter;
        private System.String[] dataary;
        private int iPointer;

        #region Constructor
        /// <summary> Constructor
        /// Parse dataline with delimiter provided and return tokens
        /// after parsing to string array
        /// </summary>
        public StringTokenizer(System.String dataline, char deli)
        {
            // A null dataline throws here. Split keeps empty tokens: "a..b" gives three tokens,
            // and an empty string gives one empty token.
            this.dataline = dataline;
            this.dataary = this.dataline.Split(deli);
            iPointer = 0;
        }

        #endregion

        /// <summary> Count Number of Tokens 
        /// </summary>
        public int countTokens()
        {
            return this.dataary.Length;
        }

        /// <summary> Positioning Check Whether Has More Element
        /// </summary>
        public bool hasMoreElements()
        {
            return iPointer < dataary.Length;
        }

        /// <summary> Get Next Element
        /// </summary>
        /// <returns>Next token, or an empty string when none is left
        /// </returns>
        public System.String nextElement()
        {
            // An exhausted tokenizer returns "", which looks the same as an empty token, so use
            // hasMoreElements to detect the end.
            if (iPointer < dataary.Length)
            {
                return dataary[iPointer++];
            }
            else
            {
                return "";
            }
        }
    }
}
