/*
 * Stores a message body as typed fields keyed by a short position, plus an optional single blob
 * append. Each add method wraps the value in a CField with a type tag and a length. It then hands
 * it to addField, which checks the position against Consts.MAX_RECORD_FIELD and stores it,
 * replacing any field already there. Each typed getter goes through getCheckedField, which throws
 * MessageBodyException on an out-of-range position, a missing field or a mismatched tag. A value
 * must therefore be read with the getter that matches the add method that stored it.
 */
using System;
using System.Collections;
using com.dalreTia.utils;

namespace com.dalreTia.message
{
	public class MessageRecord
	{
		private MessageAppend mAppend;

		public MessageAppend Append
		{
			get
			{
				return mAppend;
			}
			
			set
			{
				mAppend = value;
            }
		}
		
		/// <summary>
		/// Returns null when no blob was ever set; the blob lives outside the field table, so Size
		/// and size() do not count it and clear() keeps it.
		/// </summary>
		public byte[] getBlobField()
		{
			if (Append == null)
			{
				return null;
			}
			else
			{
				return Append.BlobData;
			}
		}
		
		public void  setBlobField(short nPosition, byte[] bdata)
		{
			if (Append == null)
			{
				// Created lazily on the first blob set and reused after that, so a second call
				// replaces the earlier blob.
				Append = new MessageAppend();
			}

            Append.setBlobField(nPosition, bdata);
		}
		
		/// <summary>Field positions of the control messages' bodies (login, login result, subscriptions).</summary>
		public const int TAG_USERNAME_VALUE = 1;
		public const int TAG_PASSWORD_VALUE = 2;
		public const int TAG_CLIENTID_VALUE = 3;
		public const int TAG_NAME_VALUE = 4;
		public const int TAG_RESULT_VALUE = 5;
		public const int TAG_LOGIN_CONNID = 6;
		public const int TAG_ERROR_VALUE = 7;
		public const int TAG_SAT_VALUE = 8;

		/// <summary>Field positions of request, reply and push bodies: 3 the text (or its gzip
		/// bytes), 5 the encode flag, 7 the send time, as the push readers use them; 9 marks an
		/// unsubscribed topic in a reply.</summary>
		public const short FldParaType = 1;
		public const short FldParaValue = 2;
		public const short FldParaValue1 = 3;
		public const short FldStatusFlag = 4;
		public const short FldEncode = 5;
		public const short FldStatus = 6;
		public const short FldSendTime = 7;
		public const short FldFixType = 8;

		/// <summary>
		/// Type tags kept in CField.nFieldType; NONE is what haseField reports for an empty
		/// position.
		/// </summary>
		public const byte NONE = 0x00;
		public const byte INT = 0x01;
		public const byte LONG = 0x02;
		public const byte SHORT = 0x03;
		public const byte FLOAT = 0x04;
		public const byte DOUBLE = 0x05;
		public const byte STRING = 0x06;
		public const byte BYTES = 0x07;
		
		/// <summary>
		/// Keys are boxed short positions; a lookup with an int key would miss an entry added with
		/// a short, because boxed Int16 and Int32 values never compare equal.
		/// </summary>
		private Hashtable FieldTable = null;
		
		public virtual short Size
		{
			get
			{
				return (short) this.FieldTable.Count;
			}
		}
		
		public virtual System.Collections.IEnumerator Values
		{
			get
			{
				// The synchronized wrapper does not guard enumeration, so an add or remove on
				// another thread during a walk can make the enumerator throw.
				return this.FieldTable.Values.GetEnumerator();
			}
		}

        public MessageRecord()
        {
            FieldTable = null;
            Append = null;
            // Wrapped so that single adds, reads and removes can run from several threads.
            FieldTable = Hashtable.Synchronized(new Hashtable());
        }
		
		/// <summary>
		/// One stored field: its type tag, its position, the value boxed as object, and a length
		/// set by the add method (4 for int and float, 8 for long and double, 2 for short,
		/// otherwise the array or encoded string length).
		/// </summary>
		public class CField
		{
			private void  InitBlock(MessageRecord enclosingInstance)
			{
				this.mEnclosingInstance = enclosingInstance;
			}

			public CField(MessageRecord enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}

			private MessageRecord mEnclosingInstance;
			public byte nFieldType;
			public short nPosition;
			public int iLen;
			public object oField;
			public MessageRecord Enclosing_Instance
			{
				get
				{
					return mEnclosingInstance;
				}
			}
		}
		
		public  string getString(short nPosition)
		{
			try
			{
				CField cField = getCheckedField(nPosition, STRING);
				// getCheckedField throws on a bad position, a missing field or a type mismatch; the
				// catch only rethrows.
				return (System.String) cField.oField;
			}
			catch (MessageBodyException e)
			{
				throw e;
			}
		}
		
		/// <summary>
		/// Only fields stored under the BYTES tag pass the check, as addGZIPString stores them, and
		/// the bytes are turned back into text by Utils.ungzipByte.
		/// </summary>
		public  string getGZIPString(short nPosition)
		{
			try
			{
				CField cField = getCheckedField(nPosition, BYTES);
				System.String outStr = Utils.ungzipByte((byte[]) cField.oField);
				return outStr;
			}
			catch (MessageBodyException e)
			{
				throw e;
			}
		}
		
		public  int getInt(short nPosition)
		{
			try
			{
				CField cField = getCheckedField(nPosition, INT);
				return (System.Int32) cField.oField;
			}
			catch (MessageBodyException e)
			{
				throw e;
			}
		}
		
		public  long getLong(short nPosition)
		{
			try
			{
				CField cField = getCheckedField(nPosition, LONG);
				return (System.Int64) cField.oField;
			}
			catch (MessageBodyException e)
			{
				throw e;
			}
		}
		
		public  short getShort(short nPosition)
		{
			try
			{
				CField cField = getCheckedField(nPosition, SHORT);
				return (System.Int16) cField.oField;
			}
			catch (MessageBodyException e)
			{
				throw e;
			}
		}
		
		public  float getFloat(short nPosition)
		{
			try
			{
				CField cField = getCheckedField(nPosition, FLOAT);
				return (float) cField.oField;
			}
			catch (MessageBodyException e)
			{
				throw e;
			}
		}
		
		public  double getDouble(short nPosition)
		{
			try
			{
				CField cField = getCheckedField(nPosition, DOUBLE);
				return (System.Double) cField.oField;
			}
			catch (MessageBodyException e)
			{
				throw e;
			}
		}
		
		public  byte[] getBytes(short nPosition)
		{
			try
			{
				CField cField = getCheckedField(nPosition, BYTES);
				return (System.Byte[]) cField.oField;
			}
			catch (MessageBodyException e)
			{
				throw e;
			}
		}
		
		public  int addString(short nPosition, System.String strField)
		{
			CField cField = new CField(this);
			
			cField.nFieldType = STRING;
			cField.nPosition = nPosition;
			// The length is that of the string's byte form from SupportClass.ToByteArray, not its
			// character count.
			cField.iLen = SupportClass.ToByteArray(strField).Length;
			
			cField.oField = strField;
			
			this.addField(nPosition, cField);
			
			return nPosition;
		}
		
		public  int addGZIPString(short nPosition, System.String strField)
		{
			CField cField = new CField(this);
			
			// Stored under the BYTES tag, so getBytes returns the compressed bytes and getString
			// on this position throws a type mismatch.
			cField.nFieldType = BYTES;
			cField.nPosition = nPosition;
			System.Byte[] gzTmp = com.dalreTia.utils.Utils.gzipStr(strField);

			if (gzTmp != null)
			{
                cField.iLen = gzTmp.Length;
				cField.oField = gzTmp;
			}
			else
			{
                // When compression yields null, no field is added and -1 is returned instead of
                // the position.
                return -1;
			}
		
			this.addField(nPosition, cField);
			
			return nPosition;
		}
		
		public  int addInt(short nPosition, int iField)
		{
			CField cField = new CField(this);
			
			cField.nFieldType = INT;
			cField.nPosition = nPosition;
			cField.iLen = 4;
			cField.oField = iField;
			
			this.addField(nPosition, cField);
			
			return nPosition;
		}
		
		public  int addLong(short nPosition, long lField)
		{
			CField cField = new CField(this);
			
			cField.nFieldType = LONG;
			cField.nPosition = nPosition;
			cField.iLen = 8;
			cField.oField = lField;
			
			this.addField(nPosition, cField);
			
			return nPosition;
		}
		
		public  int addShort(short nPosition, short sField)
		{
			CField cField = new CField(this);
			
			cField.nFieldType = SHORT;
			cField.nPosition = nPosition;
			cField.iLen = 2;
			cField.oField = sField;
			
			this.addField(nPosition, cField);
			
			return nPosition;
		}
		
		public  int addFloat(short nPosition, float fField)
		{
			CField cField = new CField(this);
			
			cField.nFieldType = FLOAT;
			cField.nPosition = nPosition;
			cField.oField = fField;
			cField.iLen = 4;
			
			this.addField(nPosition, cField);
			
			return nPosition;
		}
		
		public  int addDouble(short nPosition, double dField)
		{
			CField cField = new CField(this);
			
			cField.nFieldType = DOUBLE;
			cField.nPosition = nPosition;
			cField.iLen = 8;
			cField.oField = dField;
			
			this.addField(nPosition, cField);
			
			return nPosition;
		}
		
		public  int addBytes(short nPosition, byte[] btField)
		{
			CField cField = new CField(this);
			
			cField.nFieldType = BYTES;
			cField.nPosition = nPosition;
			// A null array fails here, before anything is stored.
			cField.iLen = btField.Length;
			cField.oField = btField;
			
			this.addField(nPosition, cField);
			
			return nPosition;
		}
		
		public  int size()
		{
			return this.FieldTable.Count;
		}
		
		/// <summary>
		/// Returns the stored type tag, or NONE (0) when the position is empty; there is no range
		/// check, so a position past the limit just reports NONE.
		/// </summary>
		public  byte haseField(short nPosition)
		{
			CField cField = (CField) FieldTable[nPosition];
			if (cField == null)
			{
				return NONE;
			}
			else
			{
				return cField.nFieldType;
			}
		}
		
		public  void  clear()
		{
            if (FieldTable != null) FieldTable.Clear();
			return ;
		}
		
		public  void  removeField(short nPosition)
		{
			FieldTable.Remove(nPosition);
		}
		
		public  void  addField(short nPosition, CField oField)
		{
			// Only the upper bound is checked, so a negative position is stored as well; a
			// position already in use is overwritten.
			if (nPosition < Consts.MAX_RECORD_FIELD)
			{
				FieldTable[nPosition] = oField;
			}
			else
			{
                throw new MessageBodyException(Lang.Get(0262) + nPosition + Lang.Get(0263) + Consts.MAX_RECORD_FIELD);
			}
		}
		
		private CField getCheckedField(short nPosition, byte nFieldType)
		{
			// The checks run in order (range, then presence, then type), and the first one that
			// fails throws.
			if (nPosition >= Consts.MAX_RECORD_FIELD)
			{
				throw new MessageBodyException(Lang.Get(0262) + nPosition + Lang.Get(0263) + Consts.MAX_RECORD_FIELD);
			}
			
			CField fld = (CField) FieldTable[nPosition];
			
			if (fld == null)
			{
				throw new MessageBodyException(Lang.Get(0264) + nPosition + Lang.Get(0265));
			}
			
			if (fld.nFieldType != nFieldType)
			{
				throw new MessageBodyException(Lang.Get(0266));
			}
			
			return fld;
		}
	}
}
