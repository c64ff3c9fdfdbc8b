/*
 * Converts between text and hex strings of UTF-16 code units. UcsToHex and ThaiToHex turn each
 * char into hex digits, and HextoUcs goes back by filtering the hex through GetBytes and decoding
 * the bytes as big-endian UTF-16. For example, UcsToHex("A") gives "0041" and HextoUcs("0041")
 * gives "A".
 */
using System;
namespace Common.Business.Components
{
	/// <summary>
	/// Summary description for Converter.
	/// </summary>
	public class Converter
	{		
		public string HextoUcs(string hex)
		{
			System.Text.UnicodeEncoding unicode = new System.Text.UnicodeEncoding(true,true);
			int discarded;
			// Non-hex characters and a trailing odd digit are dropped silently; the discard count
			// is not used here.
			byte[] bytes = GetBytes(hex, out discarded);
			string output = unicode.GetString(bytes);
			return output;
		}
		public string UcsToHex(string s)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder() ;

			foreach (char c in s)
			{                
				uint num = Convert.ToUInt32(c);
				string hexOutput = String.Format("{0:x2}", num);
				if(hexOutput.Length == 2)
				{
					sb.AppendFormat("00"+hexOutput); //Must output 4 chars each
				}
				else if (hexOutput.Length == 3)
				{
					sb.AppendFormat("0"+hexOutput); //Must output 4 chars each
				}
				else
				{
					sb.AppendFormat(hexOutput); //Must output 4 chars each
				}
			}

			
			return sb.ToString().ToUpper();
		}

        /// <summary>
        /// Any code that is not two hex digits gets a single leading zero, so U+0E01 becomes 0E01.
        /// </summary>
        public string ThaiToHex(string s)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            foreach (char c in s)
            {
                uint num = Convert.ToUInt32(c);
                string hexOutput = String.Format("{0:x2}", num);
                if (hexOutput.Length == 2)
                {
                    sb.AppendFormat("00" + hexOutput); //Must output 4 chars each
                }
                else
                {
                    sb.AppendFormat("0" + hexOutput); //Must output 4 chars each
                }
            }


            return sb.ToString().ToUpper();
        }
		
		/// <summary>
		/// Keeps only hex digits, counting the rest in discarded, drops a trailing odd digit, then
		/// parses pairs. "0A-1b3" becomes 0A1b3 with one discard, then 0A1b with two, and yields
		/// the bytes 0x0A and 0x1B.
		/// </summary>
		public static byte[] GetBytes(string hexString, out int discarded)
		{
			discarded = 0;
			string newString = "";
			char c;
			// remove all none A-F, 0-9, characters
			for (int i=0; i<hexString.Length; i++)
			{
				c = hexString[i];
				if (IsHexDigit(c))
					newString += c;
				else
					discarded++;
			}
			// if odd number of characters, discard last character
			if (newString.Length % 2 != 0)
			{
				discarded++;
				newString = newString.Substring(0, newString.Length-1);
			}

			int byteLength = newString.Length / 2;
			byte[] bytes = new byte[byteLength];
			string hex;
			int j = 0;
			for (int i=0; i<bytes.Length; i++)
			{
                hex = new String(new Char[] { newString[j], newString[j + 1] });
				bytes[i] = HexToByte(hex);
				j = j+2;
			}
			return bytes;
		}

		public static bool IsHexDigit(Char c)
		{
			int numChar;
			int numA = Convert.ToInt32('A');
			int num1 = Convert.ToInt32('0');
			// Upper-casing first lets a to f pass the A to F range test.
			c = Char.ToUpper(c);
			numChar = Convert.ToInt32(c);
			if (numChar >= numA && numChar < (numA + 6))
				return true;
			if (numChar >= num1 && numChar < (num1 + 10))
				return true;
			return false;
		}
      
		private static byte HexToByte(string hex)
		{
			// GetBytes always passes exactly two characters, so this check never trips from there.
			if (hex.Length > 2 || hex.Length <= 0)
				throw new ArgumentException("hex must be 1 or 2 characters in length");
			byte newByte = byte.Parse(hex, System.Globalization.NumberStyles.HexNumber);
			return newByte;
		}
	}
}
