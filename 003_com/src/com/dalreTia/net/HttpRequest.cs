/*
 * Builds a raw HTTP/1.1 request as text in one StringBuilder. The constructor writes the request
 * line, and addKeyValue and addLine append header lines. Content or getWsContent then appends its
 * own fixed headers and the closing blank line and encodes the text as UTF-8. Content serves a
 * plain GET or POST and adds the body set through Body, while getWsContent produces a WebSocket
 * upgrade request with no body. Both close the header block, so custom headers must be added
 * before either is read.
 */
using System;
using System.Runtime.CompilerServices;

using com.dalreTia.convert;
using com.dalreTia.utils;

namespace com.dalreTia.net
{
    public sealed class HttpRequest
    {
        public static String ACTION_GET = "GET";
        public static string ACTION_POST = "POST";

        private static System.String sUpgrade = "Upgrade: WebSocket";
        private static System.String sConnection = "Connection: Upgrade";
        private static System.String sPragma = "Pragma: no-cache";
        private static System.String sOrigin = "Origin: http://";
        private static System.String sLanguageKey = "Accept-Language";
        private static System.String sWebSocketKey = "Sec-WebSocket-Key";
        private static System.String sLineEnd = "\r\n";

        public byte[] Body
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Kept by reference and written after the headers by Content.
                mBody = value;
            }
        }

        public byte[] Content
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The body's byte count, or 0 when no body was set.
                addKeyValue("Content-Length", (mBody == null ? 0 : mBody.Length).ToString());
                addKeyValue("Content-Type", "application/x-www-form-urlencoded");
                addKeyValue("Accept-Language", "zh-cn");
                addKeyValue("Accept", "text/html, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/x-shockwave-flash, */*");
                addKeyValue("User-Agent", "Mozilla/4.0 (compatible; MSIE 7.0; Win32)");
                addKeyValue("Proxy-Connection", "Keep-Alive");
                // Blank line that ends the header block.
                mBuffer.Append("\r\n");


                var requestText = mBuffer.ToString();
                byte[] head = SupportClass.ToByteArray(requestText);
                if (mBody == null || mBody.Length == 0)
                    return head;
                // Header bytes followed by body bytes: a 120-byte head and a 30-byte body give a
                // 150-byte array.
                byte[] all = new byte[head.Length + mBody.Length];
                Array.Copy(head, 0, all, 0, head.Length);
                Array.Copy(mBody, 0, all, head.Length, mBody.Length);
                return all;
            }
        }
        private System.Text.StringBuilder mBuffer = null;

        private byte[] mBody = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private String getText()
        {
            String requestText = null;
            return requestText;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal HttpRequest(string location, System.String sAction)
        {
            // Action GET with location /index gives the line "GET /index HTTP/1.1" followed by
            // CRLF.
            mBuffer = new System.Text.StringBuilder();
            mBuffer.Append(sAction);
            mBuffer.Append(" ");
            mBuffer.Append(location);
            mBuffer.Append(" HTTP/1.1");
            mBuffer.Append(sLineEnd);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addKeyValue(System.String skey, System.String svalue)
        {
            mBuffer.Append(skey);
            mBuffer.Append(": ");
            mBuffer.Append(svalue);
            mBuffer.Append(sLineEnd);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addLine(System.String svalue)
        {
            mBuffer.Append(svalue);
            mBuffer.Append(sLineEnd);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] getWsContent(System.String sHostPort)
        {
            addLine(sConnection);
            addLine(sPragma);
            addLine(sUpgrade);
            addKeyValue(sLanguageKey, sHostPort);
            mBuffer.Append(sOrigin);
            addLine(sHostPort);
            addKeyValue(sWebSocketKey, MessageConverter.WebSocketKey);
            mBuffer.Append(sLineEnd);

            var requestText = mBuffer.ToString();
            return SupportClass.ToByteArray(requestText);
        }
    }
}
