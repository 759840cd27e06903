/*
 * Parses one HTTP response held in a byte buffer. The constructor stores the buffer and its valid
 * length and runs parse at once, so Stat and Data are ready when construction returns. parse reads
 * the status line and stops early unless the code is 200. It then scans the header block for
 * Content-Length and, when that is positive, copies the bytes after the blank line into Data.
 * Failures are logged through CLog and signalled by parse's return value, which the constructor
 * drops.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using com.dalreTia.utils;

namespace com.dalreTia.net
{
    public class HttpParse
    {
        private byte[] mInBuf = null;
        /// <summary>
        /// Stays 0 when the header is absent, which leaves Data null.
        /// </summary>
        private int mContentLength = 0;
        private byte[] mData = null;
        private int mReceiveLen = 0;
        /// <summary>
        /// Status code from the status line; stays 0 if parsing fails before or during the number.
        /// </summary>
        private int mStat = 0;

 

        public static string OK_TUNNEL = "HTTP/1.1 200";
        public static string OPEN_TUNNEL = "AMQ/1.1 JMS";
        
        private static string mHeadSplit = "\r\n";
        private static string mHeadItemSplit = ": ";
        
        public virtual byte[] Data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mData;
            }
            
        }

        public virtual int Stat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mStat;
            }
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal HttpParse(byte[] bInstr, int nReceiveLen)
        {
            
            mInBuf = bInstr;
            mReceiveLen = nReceiveLen;
            // The return value is not kept, so callers judge the outcome by Stat and Data.
            parse();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void  Err(int code)
        {
            if (code == 1)
            {
                CLog.printError(221, 1, "bad http http data.");
            }
        }
        
        /// <summary>
        /// Returns -1 for a malformed status line or any exception, and 0 otherwise, including a
        /// non-200 status that leaves Data null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int parse()
        {
	        int nBeginPos = 0;
            int nEndPos = 0;
	        int nTotalLen = 0;

            int i = nBeginPos;
            try
            {
                // find first line data
                for (; i < mReceiveLen; i ++)
                {        
                    if (mInBuf[i] == '\r' && mInBuf[i+1] == '\n')
                    {
                        nEndPos = i;
                        nTotalLen = nEndPos;
                        break;
                    }
                }

                // With no CRLF found, nTotalLen stays 0, so the empty status line fails the
                // three-part check below and -1 is returned.
                if (i == mReceiveLen)
                {
                    Err(1);
                    
                }

                var vtmp = new byte[nTotalLen];
                Array.Copy(mInBuf, nBeginPos, vtmp, 0, nTotalLen);
                
                string s = SupportClass.ToString(vtmp);
                // "HTTP/1.1 200 OK" splits into HTTP/1.1, 200 and OK, giving mStat 200; a reason
                // phrase with spaces only adds more parts.
                var strs = s.Split(new char[] { ' ' });
                if (strs.Length < 3 || strs[0].ToUpper().IndexOf("HTTP") == - 1)
                {
                    Err(1);
                    
                    return - 1;
                }
                // A non-numeric code throws, and the catch returns -1.
                mStat = int.Parse(strs[1]);
                if (mStat != 200)
                {
                    CLog.printDebug(2, "http parse fail : " + strs[1]);
                    return 0;
                }

                nBeginPos = nEndPos + 2;
                // find end flag
                for (int j = nBeginPos; j < mReceiveLen; j ++)
                {
                    if (mInBuf[j] == '\r' && mInBuf[j + 1] == '\n' && mInBuf[j + 2] == '\r' && mInBuf[j + 3] == '\n')
                    {
                        nEndPos = j;
                        break;
                    }
                }

                // If no blank line was found, nEndPos still marks the status line, the length is
                // -2, and the allocation throws into the catch.
                nTotalLen = nEndPos - nBeginPos;
                vtmp = new byte[nTotalLen];
                Array.Copy(mInBuf, nBeginPos, vtmp, 0, nTotalLen);
                s = SupportClass.ToString(vtmp);
                var strsSplit = Regex.Split(s, mHeadSplit);

                for (int k = 0; k < strsSplit.Length; k ++)
                {
                    // Names are compared case-sensitively, and only the first Content-Length line
                    // is used.
                    var strsKeyValue = Regex.Split(strsSplit[k], mHeadItemSplit);
                    if (strsKeyValue[0].Equals("Content-Length"))
                    {
                        mContentLength = int.Parse(strsKeyValue[1]);
                        break;
                    }
                }
                
                if (mContentLength > 0)
                {
                    // Skips the blank line's four bytes. The body is every remaining received
                    // byte, so Content-Length decides only whether a body is copied, not its
                    // length.
                    nBeginPos = nEndPos + 4;
                    nTotalLen = mReceiveLen - nBeginPos; 
                    mData = new byte[nTotalLen];
                    Array.Copy(mInBuf, nBeginPos, mData, 0, nTotalLen);
                }

            }
            catch (System.Exception e)
            {
                CLog.printError(220, 0, "chech buffer fail.\r\n" + e);
                return - 1;
            }
            return 0;
        }
    }
}
