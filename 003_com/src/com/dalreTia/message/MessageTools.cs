/*
 * Renders a message's header and body as an XML-style string or as a readable text dump. Each
 * renderer walks the body's field enumerator and picks the output form from each field's type
 * code. Both share two helpers: getTypeName turns the type byte into a label, and formatDouble
 * writes doubles with one decimal place. An optional mapping dictionary swaps numeric field
 * positions for names, but only in the XML output.
 */
using System;
using System.Text;
using System.Collections;

namespace com.dalreTia.message
{
	//*******************************************************
	//Message Converter Class
	//Function: 	Provide Convenient Tools to convert between Message
	//		class and XML, Text, Binary, etc
	//*******************************************************
	public sealed class MessageTools
	{
		//**********************************************
		//Convert Message to XML
		public static string messageToXML(Message msg)
		{
			// A null dictionary makes every field id come out as its numeric position.
			return MessageTools.messageToXML(msg, null);
		}
		//*******************************************
		//Convert Message to XML with a Mapping Dictionary
		public static string messageToXML(Message msg, MappingDictionary oDict)
		{
			// A null message gives null rather than an empty document.
			if( null == msg)
				return null;

			MessageBody body = msg.MessageBody;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("<?xml version=\"1.0\"?>\n");
			sb.Append("<message>\n");
			sb.Append("\t<header>\n");

			//***************************************
			//Add Header Fields
			sb.Append("\t\t<destination type=\"" );
			// SecurityElement.Escape replaces XML-special characters such as &, <, > and quotes,
			// so the value can't break the attribute's quoting.
			sb.Append( System.Security.SecurityElement.Escape(msg.Destination.ToString()));
			sb.Append( "\"/>\n");
			sb.Append( "\t\t<messageid>\n");
			sb.Append( msg.MessageID );
			sb.Append( "\t\t</messageid>\n");
			// IsNullOrEmpty skips the replyto element both for null and for an empty string.
			if( !string.IsNullOrEmpty(msg.ReplyTo) )
			{
				sb.Append("\t\t<replyto type=\"" );
				sb.Append( System.Security.SecurityElement.Escape(msg.ReplyTo.ToString()) );
				sb.Append( "\"/>\n");
			}

			sb.Append("\t</header>\n");
			sb.Append("\t<fields>\n");

			//***************************************
			//Add Body Fields
			System.Collections.IEnumerator objElements = body.Values;
			// Each enumerated value must be a MessageRecord.CField, or the cast below throws
			// InvalidCastException.
			while( objElements.MoveNext() )
			{
				// With oDict, the id attribute holds the name the dictionary gives for the
				// position; without it, it holds the position number.
				MessageRecord.CField x = (MessageRecord.CField)objElements.Current;
				//Add field Label
				if( null == oDict)
					sb.Append( "<field id=\"" + x.nPosition + "\" type=\"" + getTypeName(x.nFieldType)+ "\">");
				else
					sb.Append( "<field id=\"" + oDict.getNameByID(x.nPosition) + "\" type=\"" + getTypeName(x.nFieldType)+ "\">");

				//Add field Content
				switch( x.nFieldType )
				{
					// Each numeric case unboxes oField to exactly that type, so a boxed value of
					// another type throws InvalidCastException. A type code that matches no case
					// leaves the field element empty.
					case DataTypes.DTPE_INT_MSG_FIELD:
						sb.Append( (int)x.oField );
						break;
					case DataTypes.DTPE_LONG_MSG_FIELD:
						sb.Append( (long)x.oField );
						break;
					case DataTypes.DTPE_SHORT_MSG_FIELD:
						sb.Append( (short)x.oField );
						break;
					case DataTypes.DTPE_FLOAT_MSG_FIELD:
						sb.Append( (float)x.oField );
						break;
					case DataTypes.DTPE_DOUBLE_MSG_FIELD:
						// formatDouble rounds to one decimal, so 3.14159 becomes "3.1" and 2
						// becomes "2.0".
						double value = (double)x.oField;
						sb.Append( formatDouble(value) );
						break;
					case DataTypes.DTPE_STRING_MSG_FIELD:
						// String content is escaped the same way as attribute values, so markup
						// characters inside a field can't end the element.
						sb.Append( System.Security.SecurityElement.Escape((string)x.oField) );
						break;
					case DataTypes.DTPE_BYTES_MSG_FIELD:
						// Only the first iLen bytes are written, each as two uppercase hex digits.
						for( int i = 0; i < x.iLen; i++)
						{
							//Two characters represent one byte
							int j =((byte[])x.oField)[i] & 0xFF;
							// Convert.ToString(j, 16) gives one digit for values up to 0xF, so a
							// leading zero is added: byte 10 gives "a", which becomes "0A", while
							// 255 gives "FF".
							sb.Append((j <= 0xF? "0":"")+ System.Convert.ToString(j,16).ToUpper());
						}
						break;
				}//End of switch
				//Ends A Field
				sb.Append("</field>\n");
			}//End of While
			sb.Append("\t</fields>\n");
			sb.Append("</message>");
			return sb.ToString();
		}// messageToXML

		//**********************************************
		//Convert Message to Text
		public static string messageToText(Message msg)
		{
			// A null message gives null, as in messageToXML.
			if(null == msg)
				return null;

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			//***************************************
			//Add Header Fields
			sb.Append("\nHeader Fields: \nDestination: ");
			// A null destination leaves the line as "Destination: " followed by a newline.
			if(msg.Destination != null) {
				sb.Append( msg.Destination.ToString());
			}
			sb.Append( "\n");

			//***************************************
			//Add Body Fields
			MessageBody body = msg.MessageBody;
			System.Collections.IEnumerator objElements = body.Values;
			while( objElements.MoveNext() )
			{
				// Each field writes a label line with its position and type name, then the value
				// lines from the switch.
				MessageRecord.CField x = (MessageRecord.CField)objElements.Current;
				//Add Field Label
				sb.Append("Field id=\"" + x.nPosition + "\" type=\"" + getTypeName(x.nFieldType)+ "\":\n");
				//Add Field Content
				switch( x.nFieldType )
				{
					case DataTypes.DTPE_INT_MSG_FIELD:
						sb.Append("Field id=\"" + x.oField + "\"\n" );
						break;
					case DataTypes.DTPE_LONG_MSG_FIELD:
						sb.Append("Field id=\"" + x.oField + "\"\n" );
						break;
					case DataTypes.DTPE_SHORT_MSG_FIELD:
						sb.Append("Field id=\"" + x.oField + "\"\n" );
						break;
					case DataTypes.DTPE_FLOAT_MSG_FIELD:
						sb.Append("Field id=\"" + x.oField + "\"\n" );
						break;
					case DataTypes.DTPE_DOUBLE_MSG_FIELD:
						double value = (double)x.oField;
						sb.Append("Field id=\"" + formatDouble(value) + "\"\n" );
						break;
					case DataTypes.DTPE_STRING_MSG_FIELD:
						// String fields also print the stored length iLen before the value.
						sb.Append("Field Length=\"" + x.iLen + "\"\n" + "Field id=\"" + x.oField + "\"\n" );
						break;
					case DataTypes.DTPE_BYTES_MSG_FIELD:
						// No newline follows the length, so for byte fields the length and the hex
						// value share one line.
						sb.Append("Field Length=\"" + x.iLen + "\"" );
						sb.Append("Field id=\"");
						// Uses the same two-digit uppercase hex encoding as the XML output.
						for( int i = 0; i < x.iLen; i++)
						{
							int j =((byte[])x.oField)[i] & 0xFF;
							sb.Append((j <= 0xF? "0":"")+ System.Convert.ToString(j,16).ToUpper());
						}
						sb.Append("\"\n" );
						break;
				}//End of switch
			}//End of While
			return sb.ToString();
		}// messageToText

		//***************************************
		//Convert text message to new Message()
		//Returns an empty Message
		public static Message textToMessage(string strMessage)
		{
			if(strMessage is null)
				return null;

			Message oMsg = new Message();
			return oMsg;
		}

		//***************************************
		//Convert Message() to Byte Array
		//Always returns null
		public static byte[] messageToBinary(Message msg)
		{
			return null;
		}

		//***************************************
		//Convert Byte Array to Message()
		//Always returns null
		public static Message binaryToMessage(byte[] btMessage)
		{
			if(btMessage is null)
				return null;

			return null;
		}

		//***************************************
		//Get String Representation of Data Type
		private static string getTypeName(byte b)
		{
			// Codes outside 0 to 7 fall back to "null", the same label as code 0.
			switch (b)
			{
				case 0:
					return "null";
				case 1:
					return "byte";
				case 2:
					return "short";
				case 3:
					return "int";
				case 4:
					return "long";
				case 5:
					return "float";
				case 6:
					return "double";
				case 7:
					return "char";
			}
			return "null";
		}

		//***************************************
		//Get Data Type from String Representation
		private static byte getTypeFromName(string typeName) {
			// Reverses getTypeName with exact, case-sensitive matches; unknown names give 255, and
			// a null name throws NullReferenceException.
			if (typeName.Equals("null")) {
				return 0;
			}
			if (typeName.Equals("byte")) {
				return 1;
			}
			if (typeName.Equals("short")) {
				return 2;
			}
			if (typeName.Equals("int")) {
				return 3;
			}
			if (typeName.Equals("long")) {
				return 4;
			}
			if (typeName.Equals("float")) {
				return 5;
			}
			if (typeName.Equals("double")) {
				return 6;
			}
			if (typeName.Equals("char")) {
				return 7;
			}
			return 255;
		}

		private static string formatDouble(double value) {
			// The custom format "0.0" rounds to one decimal place and uses the current culture's
			// decimal separator.
			return value.ToString("0.0");
		}

		private static short parseShort(string text) {
			// Int16.Parse throws FormatException for non-numeric text and OverflowException
			// outside -32768 to 32767.
			return Int16.Parse(text);
		}
	}//End of class

}//End Namespace
