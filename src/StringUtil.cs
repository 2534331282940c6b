/*
 * Extension helpers that convert between strings and bytes (default or UTF-8 encoding), produce
 * hex and MD5 text, DES-encrypt to and from Base64, and handle small string and path tasks. The
 * string overloads of ToCryptDes and FromCryptDes turn the text, key and IV into bytes with
 * ToByteArray and then call the byte-array versions. A round trip therefore needs the same key, IV
 * and default encoding on both sides.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

public static class StringUtil
{
	[MethodImpl (MethodImplOptions.NoInlining)]
	public static string PadLeftZero( int num, byte totalwidth )
	{
		// PadLeftZero(7, 3) gives "007"; numbers longer than the width are not cut.
		return num.ToString().PadLeft( totalwidth , '0' );
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void XorBytes( this byte[] iValueAy, byte xorCode )
	{
		for( int i = 0; i < iValueAy.Length; i ++ ){
			// Changes the array in place; applying the same code a second time restores the
			// original bytes.
			iValueAy[ i ] = (byte)( iValueAy[ i ] ^ xorCode );
		}
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static string ToMD5(this byte[] iValueAy)
	{
		byte[]	tHash;
		string	tStrATemp;
		MD5CryptoServiceProvider objMd5 = new MD5CryptoServiceProvider();
		tHash = objMd5.ComputeHash(iValueAy);
		tStrATemp = string.Empty;
		for(int i = 0; i < tHash.Length; i ++ )
		{
			// Each byte becomes two uppercase hex digits, for example 0x0A becomes "0A". The
			// 16-byte hash therefore already gives 32 characters.
			tStrATemp  +=  Convert.ToString(tHash[i], 16).ToUpper().PadLeft(2, '0');
		}
		return tStrATemp.PadLeft(32, '0');
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static string ToString(this byte[] iValueAy, Boolean boolFlag)
	{
		// Decodes with the platform default encoding, the reverse of ToByteArray.
		return Encoding.Default.GetString(iValueAy);
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static string ToHex(this byte[] iValueAy)
	{
		// BitConverter gives "0A-FF"; removing the dashes leaves "0AFF".
		return BitConverter.ToString(iValueAy).Replace("-", string.Empty);
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static String ToCryptDes(this byte[] iValueAy, byte[] cryptKey, byte[] cryptIV)
	{
		DESCryptoServiceProvider tDESProvider = new DESCryptoServiceProvider();
		string		tStrAResult = string.Empty;
		// DES takes an 8-byte key and IV, and the provider throws for other lengths.
		tDESProvider.Key = cryptKey;
		tDESProvider.IV = cryptIV;
		using( MemoryStream tMemoryStream = new MemoryStream() ){
		
			using( CryptoStream tCryptoStream = new CryptoStream( (tMemoryStream), tDESProvider.CreateEncryptor() , CryptoStreamMode.Write ) ){
				
				tCryptoStream.Write( iValueAy , 0 , iValueAy.Length );
				// FlushFinalBlock writes the padded last block; reading the stream before this
				// call would lose the tail.
				tCryptoStream.FlushFinalBlock();
				// The Base64 output is what FromCryptDes(string) decodes.
				tStrAResult = Convert.ToBase64String( tMemoryStream.ToArray() );
				tCryptoStream.Close();
			}
			tMemoryStream.Close();
		}
		return tStrAResult;
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static string FromCryptDes( this byte[] iValueAy, byte[] cryptKey, byte[] cryptIV  )
	{
		string		tStrAResult;
		DESCryptoServiceProvider tDESProvider = new DESCryptoServiceProvider();

		MemoryStream tMemoryStream = new MemoryStream();
		tDESProvider.Key = cryptKey;
		tDESProvider.IV = cryptIV;
		using( CryptoStream tCryptoStream = new CryptoStream( tMemoryStream, tDESProvider.CreateDecryptor() , CryptoStreamMode.Write ) ){

			tCryptoStream.Write( iValueAy , 0 , iValueAy.Length );
			tCryptoStream.FlushFinalBlock();
			// The decrypted bytes are read back as text with the default encoding.
			tStrAResult = tMemoryStream.ToArray().ToString( true );
			tCryptoStream.Close();
		}
		tMemoryStream.Close();

		return tStrAResult;
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static byte[] ToByteArray(this string iValue)
	{
		return Encoding.Default.GetBytes(iValue);
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static byte[] ToUTF8ByteArray(this string iValue)
	{
		return Encoding.UTF8.GetBytes(iValue);
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static byte[] HexToBytes(this string hexValue)
	{
		// Odd-length input returns null; "0AFF" gives {0x0A, 0xFF}. A non-hex pair makes
		// Convert.ToByte throw.
		if (hexValue.Length % 2 == 0 )
		{
			byte[] bytes = new byte[hexValue.Length / 2];
			for (int i = 0; i < bytes.Length; i ++ )
			{
				bytes[i] = Convert.ToByte(hexValue.Substring(i * 2, 2), 16);
			}
			return bytes;
		}
		return null;
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static string ToHex(this string iValue)
	{
		return ToHex( ToByteArray( iValue) );
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static string ToMD5(this string iValue)
	{
		// Hashes the UTF-8 bytes, whereas ToHex(string) uses the default encoding.
		UTF8Encoding objEncoding = new UTF8Encoding();
		byte[] tStrAResult = objEncoding.GetBytes(iValue);
		return ToMD5(tStrAResult);
	}
		
	[MethodImpl (MethodImplOptions.NoInlining)]
	public static string ToCryptDes(this string iValue, string cryptKey, string cryptIV ) 
	{
		return ToCryptDes(iValue.ToByteArray(), cryptKey.ToByteArray(), cryptIV.ToByteArray());
	}
		
	[MethodImpl (MethodImplOptions.NoInlining)]
	public static string FromCryptDes(this string iValue, string cryptKey, string cryptIV ) 
	{
		byte[] iValueAy = Convert.FromBase64String(iValue);
		return iValueAy.FromCryptDes(cryptKey.ToByteArray(), cryptIV.ToByteArray());
	}
		
	[MethodImpl (MethodImplOptions.NoInlining)]
	public static int ToInt(this string iValue)
	{
		int iResult;
		try{
			// Malformed or overflowing text is caught and gives 0.
			iResult = Convert.ToInt32(iValue);
		}catch{
			iResult = 0;
		}
		return iResult;
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static string Get8Char(this string iValue)
	{
		// Throws when the string is shorter than 8 characters.
		return iValue.Substring(0 , 8);
	}
		
	[MethodImpl (MethodImplOptions.NoInlining)]
	public static string GetLengthCharFromEnd(this string iValue , int length)
	{ 
		if( iValue.Length >= length ){
			// ("abcdef", 3) gives "def"; a shorter string is returned whole.
			return iValue.Substring( iValue.Length - length, length );
		}else{
			return iValue.Substring( 0, iValue.Length );
		}
	}

	/**
	 * @brief 為了建立出完整的Directory, 需要把path作處理, 得到出directory的部分
	 */
	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void CheckDirectory( this string pathStr ){
		
		String tempPathStr;

		// A path with an extension counts as a file, and only its directory is created, so
		// "a/b/c.txt" creates "a/b".
		if (Path.HasExtension (pathStr)) {
			tempPathStr = Path.GetDirectoryName( pathStr );
		} else {
			tempPathStr = pathStr;
		}

		if (!Directory.Exists (tempPathStr)) {
		
			Directory.CreateDirectory (tempPathStr);
		}
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static Boolean ChkPathIsExist( this string pathStr ){
		
		// Uses the same extension rule to choose between a file check and a directory check.
		if (Path.HasExtension (pathStr)) {
			return File.Exists (pathStr);
		} 
		return Directory.Exists (pathStr);
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static string GetSubString( this string pathStr, string chkStr, int subKind ){
		
		int tempPos = pathStr.LastIndexOf( chkStr );
		// Both "not found" (-1) and a match at position 0 return an empty string.
		if (tempPos <= 0){
			return string.Empty;
		}

		// A negative subKind returns the text before the last match. Otherwise the text starts
		// subKind characters after the match, so ("a/b/c", "/", 1) gives "c".
		if (subKind < 0) {
			
			return pathStr.Substring(0, tempPos );

		} else {
			return pathStr.Substring( tempPos + subKind );

		}
	}
}
