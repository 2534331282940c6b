/*
 * Builds and reads a growable byte buffer used both as a network packet and as a saved file. Typed
 * Push calls append primitives, strings and reflected object fields at a write index, and Get
 * calls read them back in the same order from a separate read index. Objects are walked field by
 * field through four nesting levels: EncodeField and DecodeField handle each leaf type, and the
 * numbered PushTypeData/EncodeArray and GetTypeData/DecodeArray methods handle nested objects and
 * object arrays. SendMsg wraps the written bytes in a six-byte header, masks the frame and sends
 * it on the socket chosen at construction, and Send first maps a numbered Command to its main and
 * sub kinds. Nothing in the stream marks field boundaries or types, so readers must call Get in
 * exactly the order, and with exactly the types, that the writer used.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

#pragma warning disable CS0168
/// <summary>
/// Both indexes count bytes into mData. Bytes in [0, Size) are valid data and bytes in [Index,
/// Size) are still unread. mData.Length can exceed Size, for example after MoveDataToHead, so Size
/// and not Data.Length marks the end of the data.
/// </summary>
public class PacketData
{
	/// 数据数组在存取的索引标记
	private int mGetIndex;
	/// Old get index for val check
	/// Old get index for val check
	private int mOldGetIndex;
	/// 数据数组在添加时的索引标记
	private int mPushIndex;
	/// Number of ID_Warning_GameData_Func_Error
	/// 获取时产生错误编码
	private byte mGetFuncError;
	/// Buffer Size
	/// 包最终大小
	private int mFinalSize;
	/// Data Array
	/// 数据数组（字节流）
	private byte[] mData;
	/// Socket
	/// Socket连接
	private SODSocket mSocket;
	/// isMFC: sent on the MFC socket, else on the game socket
	public PacketData(bool isMFC = false)
	{
		// The socket is fixed here for the object's life; SendMsg, SendAndWaitUntil and the error
		// flag set on a failed send all use this one.
		mSocket = isMFC ? GData.mMFCSocket : GData.mSODSocket;
	}
	/// A packet for a numbered command (enum Command), sent by Send under the kinds that the command stands for
	private int mCommand;
	/// <summary>
	/// Chains to the parameterless form, so a command packet always goes through the game socket
	/// rather than the MFC one.
	/// </summary>
	public PacketData(int command) : this()
	{
		// Only Send and SendAndWaitUntil read this. A packet built with the other constructor
		// keeps 0 here, and 0 has no entry in CommandKinds.
		mCommand = command;
	}
	/// Data Array
	/// 数据数组（字节流）
	public byte[] Data
	{
		// Returns the live buffer, not a copy. Its length is the allocated capacity, which can be
		// larger than Size.
		[MethodImpl(MethodImplOptions.NoInlining)]
		get   { return mData; }		
	}

	/// Get index
	public int Index
	{
		// Read position in bytes; every Get method advances it only when enough unread bytes
		// remain before the write index.
		[MethodImpl(MethodImplOptions.NoInlining)]
		get  { return mGetIndex;}	
	}
	
	/// Push index
	public int Size
	{
		// Write position, which is also the count of valid bytes; SendMsg, Save and every bounds
		// check in the Get methods rely on it.
		[MethodImpl(MethodImplOptions.NoInlining)]
		get  { return mPushIndex; }	
	}
	
	/// Is get occurred error
    /// 读取是否出错
	public bool IsGetError
	{
		// True when the last Get<T> left the read index unmoved, as when Get<int>() finds only 3
		// unread bytes and returns 0. A zero-length string still consumes its 2-byte prefix, so
		// that case does not count as an error.
		[MethodImpl(MethodImplOptions.NoInlining)]
		get  { return mOldGetIndex == mGetIndex; }	
	}
	
	/// Is get func occurred error
	/// 方法中是否操作错误
	public byte GetFuncError
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get  { return mGetFuncError; }	
	}
	
	/// 获取数组类型数据的大小（偏移时）
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static int GetArraySize(FieldInfo fInf)
	{
		/// 反射-获取属性
		object[] arrT = fInf.GetCustomAttributes(false);
		// Only an attribute whose exact type is PJSAttribute counts; the GetType equality test
		// does not match derived attribute types.
		for (int nIndex = 0; nIndex < arrT.Length; nIndex++)
		{
			/// 利用自定义属性取值
			if (arrT[nIndex].GetType() == typeof(PJSAttribute))
				return ((PJSAttribute)arrT[nIndex]).SizeConst;
		}
		// Without a size attribute the decoded array is created empty and no bytes are read for
		// it.
		DLog.Log(null, "Warning: [TypeArray is not base type (SizeConst = {1})] Array -> " + "FieldInfo: {0}" + fInf.ToString());
		return 0;
	}
	
	///(private) 保存文件
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Save(string fPath, bool isXor = false)
	{
		byte nKeyByte = 0;
		try
		{
			StringUtil.CheckDirectory(fPath);
			BinaryWriter binWr = new BinaryWriter(File.Open(fPath, FileMode.Create));
			// With isXor the file holds one key byte followed by Size masked bytes; Read expects
			// exactly that layout and starts reading after the key.
			if (isXor)
			{
				// A new key is drawn from the shared GData random source on each masked save, so
				// two saves of the same data can produce different files.
				nKeyByte = (byte)GData.mRandomSeed.Next(0, 256);
				// This masks mData in place while writing; the original bytes are restored once
				// the save ends.
				StringUtil.XorBytes(mData, nKeyByte);
				binWr.Write(nKeyByte);
			}
			// Only the first Size bytes are written, so spare capacity beyond the write index
			// never reaches the file.
			binWr.Write(mData, 0, Size);
			binWr.Close();
		}
		catch (System.Exception e)
		{
			// An I/O failure is logged here and not rethrown, so the caller gets no signal that
			// the file was not written.
			DLog.Log(null, e);
		}
		finally
		{
			if (isXor && mData != null)
				StringUtil.XorBytes(mData, nKeyByte);
		}
	}
	///(private) 读取文件
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Read(string fPath, bool isXor = false)
	{
		byte nKeyByte = 0;
		// The write index is reset before the file is checked, so a missing file leaves the packet
		// reporting zero bytes of data while mData keeps its old contents.
		mPushIndex = 0;
		try
		{
			if (File.Exists(fPath))
			{
				// The buffer is replaced by the file's bytes, so capacity equals the file length
				// and the whole file counts as valid data.
				mData = File.ReadAllBytes(fPath);
				if (mData != null)
				{
					mPushIndex = mData.Length;
					if (isXor)
					{
						// Reads start at offset 1 to skip the key byte that Save wrote in front of
						// the data.
						mGetIndex = 1;
						nKeyByte = mData[0];
						StringUtil.XorBytes(mData, nKeyByte);
					}
				}
			}
		}
		catch (System.Exception e)
		{
			DLog.Log(null, e);
		}
	}
	///(private) 添加Byte
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushByte(byte dataVal)
	{
		// AllocateSize must run before the store because mData may be null or already full. Every
		// Push method follows this grow, write, advance order.
		AllocateSize(mPushIndex + sizeof(byte));
		mData[mPushIndex] = dataVal;
		mPushIndex += sizeof(byte);
	}
	///(private) 取得Byte
	[MethodImpl(MethodImplOptions.NoInlining)]
	private byte GetByte()
	{
		byte val = 0;
		// A read past the write index returns 0 and leaves the index in place; the other typed Get
		// methods follow the same pattern, and IsGetError detects it.
		if (mGetIndex + sizeof(byte) > mPushIndex)
			return val;
		val = mData[mGetIndex];
		mGetIndex += sizeof(byte);
		return val;
	}
	///(private) 添加Bool
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushBool(bool dataVal)
	{
		AllocateSize(mPushIndex + 1);
		// True is stored as 1 and false as 0.
		mData[mPushIndex] = (Byte)(dataVal == false ? 0 : 1);
		mPushIndex += sizeof(bool);
	}
	///(private) 取得Bool
	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool GetBool()
	{
		bool tBool = false;
		if (mGetIndex + 1 > mPushIndex)
			return tBool;
		// Only the byte value 1 reads as true; any other nonzero byte reads as false.
		tBool = mData[mGetIndex] == 1 ? true : false;
		mGetIndex += 1;
		return tBool;
	}
	///(private) 添加Short
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushShort(short dataVal)
	{
		AllocateSize(mPushIndex + sizeof(short));
		// BitConverter writes in the machine's byte order, so the reader must use the same order.
		// For example, 258 becomes the bytes 02 01 on a little-endian machine.
		Buffer.BlockCopy(System.BitConverter.GetBytes(dataVal), 0, mData, mPushIndex, sizeof(short));
		mPushIndex += sizeof(short);
	}
	///(private) 取得Short
	[MethodImpl(MethodImplOptions.NoInlining)]
	private short GetShort()
	{
		Int16 val = 0;
		if (mGetIndex + sizeof(Int16) > mPushIndex)
			return val;
		val = System.BitConverter.ToInt16(mData, mGetIndex);
		mGetIndex += sizeof(Int16);
		return val;
	}
	///(private) 添加UShort
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushUShort(ushort dataVal)
	{
		AllocateSize(mPushIndex + sizeof(UInt16));
		Buffer.BlockCopy(System.BitConverter.GetBytes(dataVal), 0, mData, mPushIndex, sizeof(UInt16));
		mPushIndex += sizeof(UInt16);
	}
	///(private) 取得UShort
	[MethodImpl(MethodImplOptions.NoInlining)]
	private ushort GetUShort()
	{
		UInt16 val = 0;
		if (mGetIndex + sizeof(UInt16) > mPushIndex)
			return val;
		val = System.BitConverter.ToUInt16(mData, mGetIndex);
		mGetIndex += sizeof(UInt16);
		return val;
	}
	///(private) 添加Int
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushInt(int dataVal)
	{
		AllocateSize(mPushIndex + sizeof(Int32));
		// An int takes 4 bytes, so pushing 1 and then 2 moves the write index from 0 to 8.
		Buffer.BlockCopy(System.BitConverter.GetBytes(dataVal), 0, mData, mPushIndex, sizeof(Int32));
		mPushIndex += sizeof(Int32);
	}
	///(private) 取得Int
	[MethodImpl(MethodImplOptions.NoInlining)]
	private int GetInt()
	{
		Int32 val = 0;
		if (mGetIndex + sizeof(Int32) > mPushIndex)
			return val;
		val = System.BitConverter.ToInt32(mData, mGetIndex);
		mGetIndex += sizeof(Int32);
		return val;
	}
	///(private) 添加UInt
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushUInt(uint dataVal)
	{
		AllocateSize(mPushIndex + sizeof(UInt32));
		Buffer.BlockCopy(System.BitConverter.GetBytes(dataVal), 0, mData, mPushIndex, sizeof(UInt32));
		mPushIndex += sizeof(UInt32);
	}
	///(private) 取得UInt
	[MethodImpl(MethodImplOptions.NoInlining)]
	private uint GetUInt()
	{
		UInt32 val = 0;
		if (mGetIndex + sizeof(UInt32) > mPushIndex)
			return val;
		val = System.BitConverter.ToUInt32(mData, mGetIndex);
		mGetIndex += sizeof(UInt32);
		return val;
	}
	///(private) 添加Long
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushLong(long dataVal)
	{
		AllocateSize(mPushIndex + sizeof(Int64));
		Buffer.BlockCopy(System.BitConverter.GetBytes(dataVal), 0, mData, mPushIndex, sizeof(Int64));
		mPushIndex += sizeof(Int64);
	}
	///(private) 取得Long
	[MethodImpl(MethodImplOptions.NoInlining)]
	private long GetLong()
	{
		Int64 val = 0;
		if (mGetIndex + sizeof(Int64) > mPushIndex)
			return val;
		val = System.BitConverter.ToInt64(mData, mGetIndex);
		mGetIndex += sizeof(Int64);
		return val;
	}
	///(private) 添加ULong
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushULong(ulong dataVal)
	{
		AllocateSize(mPushIndex + sizeof(UInt64));
		Buffer.BlockCopy(System.BitConverter.GetBytes(dataVal), 0, mData, mPushIndex, sizeof(UInt64));
		mPushIndex += sizeof(UInt64);
	}
	///(private) 取得ULong
	[MethodImpl(MethodImplOptions.NoInlining)]
	private ulong GetULong()
	{
		UInt64 val = 0;
		if (mGetIndex + sizeof(UInt64) > mPushIndex)
			return val;
		val = System.BitConverter.ToUInt64(mData, mGetIndex);
		mGetIndex += sizeof(UInt64);
		return val;
	}
	///(private) 添加Float
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushFloat(float dataVal)
	{
		AllocateSize(mPushIndex + sizeof(Single));
		Buffer.BlockCopy(System.BitConverter.GetBytes(dataVal), 0, mData, mPushIndex, sizeof(Single));
		mPushIndex += sizeof(Single);
	}
	///(private) 取得Float
	[MethodImpl(MethodImplOptions.NoInlining)]
	private float GetFloat()
	{
		Single val = 0.0f;
		if (mGetIndex + sizeof(Single) > mPushIndex)
			return val;
		val = System.BitConverter.ToSingle(mData, mGetIndex);
		mGetIndex += sizeof(Single);
		return val;
	}
	///(private) 添加Double
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushDouble(double dataVal)
	{
		AllocateSize(mPushIndex + sizeof(Double));
		Buffer.BlockCopy(System.BitConverter.GetBytes(dataVal), 0, mData, mPushIndex, sizeof(Double));
		mPushIndex += sizeof(Double);
	}
	///(private) 取得Double
	[MethodImpl(MethodImplOptions.NoInlining)]
	private double GetDouble()
	{
		Double val = 0.0f;
		if (mGetIndex + sizeof(Double) > mPushIndex)
		   return val;
		val = System.BitConverter.ToDouble(mData, mGetIndex);
		mGetIndex += sizeof(Double);
		return val;
	}
	///(private) 添加String
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushString(string dataStr)
	{
		// The prefix counts UTF-16 code units, not bytes. For example, "ab" is written as the
		// 2-byte count 2 followed by 4 bytes of text, 6 bytes in total.
		UInt16 len = (UInt16)dataStr.Length;
		PushUShort(len);
		// Room for the text is reserved after PushUShort has already moved the write index past
		// the prefix.
		AllocateSize(mPushIndex + len * sizeof(char));
		Buffer.BlockCopy(Encoding.Unicode.GetBytes(dataStr), 0, mData, mPushIndex, len * sizeof(char));
		mPushIndex += len * sizeof(char);
	}
	///(private) 添加UTF8String
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushUTF8String(string dataStr)
	{
		// Here the prefix counts encoded bytes, unlike PushString, which counts characters. For
		// example, "é" writes the count 2 and then two bytes.
		byte[] dtBytes = Encoding.UTF8.GetBytes(dataStr);
		UInt16 len = (UInt16)dtBytes.Length;
		PushUShort(len);
		AllocateSize(mPushIndex + len);
		Buffer.BlockCopy(dtBytes, 0, mData, mPushIndex, len);
		mPushIndex += len * sizeof(byte);
	}
	///(private) 取得String
	[MethodImpl(MethodImplOptions.NoInlining)]
	private string GetString()
	{
		string tStr;
		UInt16 len = GetUShort();
		// A zero count returns an empty string after only the 2-byte prefix has been consumed.
		if (len <= 0)
			return string.Empty;
		// When the announced text would run past the write index, an empty string is returned and
		// the read index stays just after the prefix.
		if (mGetIndex + len * sizeof(char) > mPushIndex)
			return string.Empty;
		tStr = Encoding.Unicode.GetString(mData, mGetIndex, len * sizeof(char));
		mGetIndex += len * sizeof(char);
		return tStr;
	}
	///(private) 取得UTF8String
	[MethodImpl(MethodImplOptions.NoInlining)]
	private string GetUTF8String()
	{
		string tStr;
		UInt16 len = GetUShort();
		if (len <= 0)
			return string.Empty;
		if (mGetIndex + len > mPushIndex)
			return string.Empty;
		tStr = Encoding.UTF8.GetString(mData, mGetIndex, len);
		mGetIndex += len;
		return tStr;
	}
	///(private) 取得数据
	[MethodImpl(MethodImplOptions.NoInlining)]
	private object GetData<T>(object dataObj, bool isUTF8)
	{
		try 
		{
			// Saved before each read so that IsGetError can compare it with the index afterwards.
			mOldGetIndex = mGetIndex;
			// Dispatch is by exact type, so an enum or any other type not listed falls through to
			// the reflected-object branch.
			if (typeof(T) == typeof(bool))
				return GetBool();
			else if (typeof(T) == typeof(byte))
				return GetByte();
			else if (typeof(T) == typeof(short))
				return GetShort();
			else if (typeof(T) == typeof(ushort))
				return GetUShort();
			else if (typeof(T) == typeof(int))
				return GetInt();
			else if (typeof(T) == typeof(uint))
				return GetUInt();
			else if (typeof(T) == typeof(long))
				return GetLong();
			else if (typeof(T) == typeof(ulong))
				return GetULong();
			else if (typeof(T) == typeof(float))
				return GetFloat();
			else if (typeof(T) == typeof(double))
				return GetDouble();
			else if (typeof(T) == typeof(string))
			{
				// The caller must pass the same isUTF8 choice the writer used: both string layouts
				// start with a 2-byte prefix, but they differ in what it counts.
				if(isUTF8)
					return GetUTF8String();
				else
					return GetString();
			}
			else if (typeof(T) == typeof(TCommItemData))
			{
				// The target object supplies the int array to fill, so that array's length decides
				// how many ints are read.
				GetCommItem(ref dataObj);
				return dataObj;
			}
			else
			{
				// Fills the passed object's fields in place. With Get<T>() the object is null,
				// GetTypeData returns at once, and null comes back.
				GetTypeData(ref dataObj, isUTF8);
				return dataObj;
			}
		}
		catch
		{
			// Any exception during a read is reported as an unsupported type, and the passed
			// object is returned, possibly only partly filled.
			DLog.Log(null, "Warning: ID_Warning_GameData_Type_Not_Suport TYPE NAME => " + typeof(T));
			return dataObj;
		}
	}
	///(private) 编码1
	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool EncodeField(object dataObj, FieldInfo fieldInfo)
	{
		try
		{
			// Each branch pushes the value and adds the same byte count to mFinalSize, which
			// PushTypeData checks against the growth of the write index.
			if (fieldInfo.FieldType.Name.Equals("Byte"))
			{
				byte val = (byte)fieldInfo.GetValue(dataObj);
				PushByte(val);
				mFinalSize += sizeof(byte);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Boolean"))
			{
				bool val = (bool)fieldInfo.GetValue(dataObj);
				PushBool(val);
				mFinalSize += sizeof(bool);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Int16"))
			{
				Int16 val = (Int16)fieldInfo.GetValue(dataObj);
				PushShort(val);
				mFinalSize += sizeof(Int16);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("UInt16"))
			{
				UInt16 val = (UInt16)fieldInfo.GetValue(dataObj);
				PushUShort(val);
				mFinalSize += sizeof(UInt16);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Int32"))
			{
				Int32 val = (Int32)fieldInfo.GetValue(dataObj);
				PushInt(val);
				mFinalSize += sizeof(Int32);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("UInt32"))
			{
				UInt32 val = (UInt32)fieldInfo.GetValue(dataObj);
				PushUInt(val);
				mFinalSize += sizeof(UInt32);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Int64"))
			{
				Int64 val = (Int64)fieldInfo.GetValue(dataObj);
				PushLong(val);
				mFinalSize += sizeof(Int64);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("UInt64"))
			{
				UInt64 val = (UInt64)fieldInfo.GetValue(dataObj);
				PushULong(val);
				mFinalSize += sizeof(UInt64);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Single"))
			{
				Single val = (Single)fieldInfo.GetValue(dataObj);
				PushFloat(val);
				mFinalSize += sizeof(Single);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Double"))
			{
				Double val = (Double)fieldInfo.GetValue(dataObj);
				PushDouble(val);
				mFinalSize += sizeof(Double);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("String"))
			{
				string val = (string)fieldInfo.GetValue(dataObj);
				PushString(val);
				// Counts the 2-byte prefix plus two bytes per character, matching what PushString
				// writes; for example, "hi" adds 6.
				mFinalSize += 2 + val.Length * sizeof(char);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Byte[]"))
			{
				// Primitive arrays are written with no length prefix. The reader takes the element
				// count from the field's PJSAttribute SizeConst, so the array must hold exactly
				// that many elements for the stream to stay aligned.
				byte[] val = (byte[])fieldInfo.GetValue(dataObj);
				AllocateSize(mPushIndex + val.Length);
				// Size equals mPushIndex here, so the bytes land right at the write position.
				Buffer.BlockCopy(val, 0, mData, Size, val.Length);
				mPushIndex += val.Length;
				mFinalSize += val.Length * sizeof(byte);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Boolean[]"))
			{
				bool[] val = (bool[])fieldInfo.GetValue(dataObj);
				AllocateSize(mPushIndex + val.Length);
				// Buffer.BlockCopy copies bools as one byte each, so a bool array of length n adds
				// n bytes.
				Buffer.BlockCopy(val, 0, mData, Size, val.Length);
				mPushIndex += val.Length;
				mFinalSize += val.Length * sizeof(byte);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Int16[]"))
			{
				Int16[] val = (Int16[])fieldInfo.GetValue(dataObj);
				// The byte count is added before the loop, and each element is then pushed
				// separately at 2 bytes apiece.
				mFinalSize += val.Length * sizeof(Int16);
				for (int i = 0; i < val.Length; i++)
					PushShort(val[i]);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("UInt16[]"))
			{
				UInt16[] val = (UInt16[])fieldInfo.GetValue(dataObj);
				mFinalSize += val.Length * sizeof(UInt16);
				for (int i = 0; i < val.Length; i++)
					PushUShort(val[i]);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Int32[]"))
			{
				Int32[] val = (Int32[])fieldInfo.GetValue(dataObj);
				mFinalSize += val.Length * sizeof(Int32);
				for (int i = 0; i < val.Length; i++)
					PushInt(val[i]);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("UInt32[]"))
			{
				UInt32[] val = (UInt32[])fieldInfo.GetValue(dataObj);
				mFinalSize += val.Length * sizeof(UInt32);
				for (int i = 0; i < val.Length; i++)
					PushUInt(val[i]);
				return true;
			}
			// False tells the caller that the field is not a leaf type, so the caller tries the
			// array and nested-object paths next.
			return false;
		}
		catch (System.Exception e)
		{
			// After an exception the field is logged and false is returned, so the caller goes on
			// to try the array and nested-object paths for the same field.
			DLog.Log(null, "Warning: ID_Warning_GameData_Error (Encode error) \n" + e.ToString());
		}
		return false;
	}
	///(private) 编码2
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void EncodeArray(object dataObj, FieldInfo fieldInfo)
	{
		// The array itself gets no count prefix. Each element must be non-null, because its
		// runtime type supplies the fields. Leaf fields are encoded directly, array fields go one
		// level deeper to EncodeArray2, and other fields go to PushTypeData2.
		Array dataArr = (Array)fieldInfo.GetValue(dataObj);
		for (int n1 = 0; n1 < dataArr.Length; n1++)
		{
			object c1 = dataArr.GetValue(n1);
			FieldInfo[] fieldInfoC1 = c1.GetType().GetFields();
			for (int n2 = 0; n2 < fieldInfoC1.Length; n2++)
			{
				if (EncodeField(c1, fieldInfoC1[n2]))
					continue;
				if (fieldInfoC1[n2].FieldType.IsArray)
				{
					EncodeArray2(c1, fieldInfoC1[n2]);
					continue;
				}
				object c2 = fieldInfoC1[n2].GetValue(c1);
				PushTypeData2(c2, fieldInfoC1[n2]);
			}
		}
	}
	///(private) 编码3
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void EncodeArray2(object dataObj, FieldInfo fieldInfo)
	{
		// Same walk as EncodeArray one nesting level down, handing deeper fields to EncodeArray3
		// and PushTypeData3.
		Array dataArr = (Array)fieldInfo.GetValue(dataObj);
		for (int n1 = 0; n1 < dataArr.Length; n1++)
		{
			object c1 = dataArr.GetValue(n1);
			FieldInfo[] fieldInfoC1 = c1.GetType().GetFields();
			for (int n2 = 0; n2 < fieldInfoC1.Length; n2++)
			{
				if (EncodeField(c1, fieldInfoC1[n2]))
					continue;
				if (fieldInfoC1[n2].FieldType.IsArray)
				{
					EncodeArray3(c1, fieldInfoC1[n2]);
					continue;
				}
				object c2 = fieldInfoC1[n2].GetValue(c1);
				PushTypeData3(c2, fieldInfoC1[n2]);
			}
		}
	}
	///(private) 编码4
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void EncodeArray3(object dataObj, FieldInfo fieldInfo)
	{
		// Third level; deeper arrays and objects go to EncodeArray4 and PushTypeData4.
		Array dataArr = (Array)fieldInfo.GetValue(dataObj);
		for (int n1 = 0; n1 < dataArr.Length; n1++)
		{
			object c1 = dataArr.GetValue(n1);
			FieldInfo[] fieldInfoC1 = c1.GetType().GetFields();
			for (int n2 = 0; n2 < fieldInfoC1.Length; n2++)
			{
				if (EncodeField(c1, fieldInfoC1[n2]))
					continue;
				if (fieldInfoC1[n2].FieldType.IsArray)
				{
					EncodeArray4(c1, fieldInfoC1[n2]);
					continue;
				}
				object c2 = fieldInfoC1[n2].GetValue(c1);
				PushTypeData4(c2, fieldInfoC1[n2]);
			}
		}
	}
	///(private) 编码5
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void EncodeArray4(object dataObj, FieldInfo fieldInfo)
	{
		Array dataArr = (Array)fieldInfo.GetValue(dataObj);
		for (int n1 = 0; n1 < dataArr.Length; n1++)
		{
			object c1 = dataArr.GetValue(n1);
			FieldInfo[] fieldInfoC1 = c1.GetType().GetFields();
			for (int n2 = 0; n2 < fieldInfoC1.Length; n2++)
			{
				// Last level: only leaf types are written, and any other field is passed over
				// without a log and writes no bytes.
				EncodeField(c1, fieldInfoC1[n2]);
			}
		}
	}
	///(private) 添加类型数据
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushTypeData(object dataObj)
	{
		// A null object writes nothing and leaves mFinalSize untouched.
		if (dataObj == null)
			return;
		// Records the write index before encoding, so the bytes actually written can be compared
		// with what EncodeField counted.
		int lastIndex = Size;
		// Reset only here, at the top level; nested PushTypeData and EncodeArray calls keep adding
		// to it through EncodeField.
		mFinalSize = 0;
		FieldInfo[] fieldInfo = dataObj.GetType().GetFields();
		for (int n1 = 0; n1 < fieldInfo.Length; n1++)
		{
			try
			{
				// Fields are taken in the order GetFields returns. GetTypeData reads them in that
				// same order, so the writer and the reader must see the same field list.
				if (EncodeField(dataObj, fieldInfo[n1]))
					continue;
				if (fieldInfo[n1].FieldType.IsArray)
				{
					EncodeArray(dataObj, fieldInfo[n1]);
					continue;
				}
				object c1 = fieldInfo[n1].GetValue(dataObj);
				PushTypeData2(c1, fieldInfo[n1]);
				continue;
			}
			catch
			{
				// A failing field stops the object there; the fields after it are not written, and
				// the size check below is skipped.
				UnityEngine.Debug.LogError(fieldInfo[n1].Name + " => Pack FAILED");
				return;
			}
		}
		// For example, an object with an int and the string "hi" counts 4 + 6 = 10, so the write
		// index must have grown by exactly 10 for the method to return without logging.
		lastIndex += mFinalSize;
		if (Size == lastIndex)
			return;
		UnityEngine.Debug.LogError(dataObj.GetType().Name + "=> DataObj = null");
	}
	///(private) 添加类型数据2
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushTypeData2(object dataObj, FieldInfo fieldInfo)
	{
		if (dataObj == null)
			return;
		// Uses the value's runtime type for its field list, one level below PushTypeData.
		FieldInfo[] fieldInfo2 = dataObj.GetType().GetFields();
		for (int n1 = 0; n1 < fieldInfo2.Length; n1++)
		{
			try
			{
				if (EncodeField(dataObj, fieldInfo2[n1]))
					continue;
				if (fieldInfo2[n1].FieldType.IsArray)
				{
					EncodeArray2(dataObj, fieldInfo2[n1]);
					continue;
				}
				object c2 = fieldInfo2[n1].GetValue(dataObj);
				PushTypeData3(c2, fieldInfo2[n1]);
				continue;
			}
			catch
			{
				// An exception ends this object's walk and leaves its remaining fields unwritten,
				// while the outer level carries on with its own fields.
				DLog.Log(null, fieldInfo2[n1].Name + " => Pack FAILED2");
				return;
			}
		}
	}
	///(private) 推入数据3
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushTypeData3(object dataObj, FieldInfo fieldInfo)
	{
		if (dataObj == null)
			return;
		// Third nesting level, with the same leaf, array and nested-object order as the levels
		// above.
		FieldInfo[] fieldInfo3 = dataObj.GetType().GetFields();
		for (int n1 = 0; n1 < fieldInfo3.Length; n1++)
		{
			try
			{
				if (EncodeField(dataObj, fieldInfo3[n1]))
					continue;
				if (fieldInfo3[n1].FieldType.IsArray)
				{
					EncodeArray3(dataObj, fieldInfo3[n1]);
					continue;
				}
				object c3 = fieldInfo3[n1].GetValue(dataObj);
				PushTypeData4(c3, fieldInfo3[n1]);
				continue;
			}
			catch
			{
				DLog.Log(null, fieldInfo3[n1].Name + " => Pack FAILED3");
				return;
			}
		}
	}
	///(private) 推入数据4
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushTypeData4(object dataObj, FieldInfo fieldInfo)
	{
		if (dataObj == null)
			return;
		FieldInfo[] fieldInfo4 = dataObj.GetType().GetFields();
		for (int n1 = 0; n1 < fieldInfo4.Length; n1++)
		{
			try
			{
				// Fourth and last level: fields that are not leaf types are logged and write no
				// bytes, and the walk goes on.
				if (!EncodeField(dataObj, fieldInfo4[n1]))
				{
					DLog.Log(null, fieldInfo4[n1].Name + " => Pack FAILED4");
				}
				continue;
			}
			catch
			{
				DLog.Log(null, fieldInfo4[n1].Name + " => Pack FAILED5");
				return;
			}
		}
	}
	///(private) 解码1
	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool DecodeField(ref object dataObj, FieldInfo fieldInfo, bool isUTF8)
	{
		try
		{
			// A null target reads nothing and reports false.
			if (dataObj == null)
				return false;
			// Each branch reads exactly the bytes its EncodeField counterpart writes.
			if (fieldInfo.FieldType.Name.Equals("Byte"))
			{
				Byte val = GetByte();
				// SetValue on a boxed struct changes only the box, which is why callers write the
				// object back into its parent after decoding.
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Boolean"))
			{
				bool val = GetBool();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Int16"))
			{
				Int16 val = GetShort();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("UInt16"))
			{
				UInt16 val = GetUShort();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Int32"))
			{
				Int32 val = GetInt();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("UInt32"))
			{
				UInt32 val = GetUInt();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Int64"))
			{
				Int64 val = GetLong();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("UInt64"))
			{
				UInt64 val = GetULong();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Single"))
			{
				Single val = GetFloat();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Double"))
			{
				double val = GetDouble();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("String"))
			{
				string val;
				if (isUTF8)
					val = GetUTF8String();
				else
					val = GetString();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Byte[]"))
			{
				// The element count comes from the field's PJSAttribute SizeConst, not from the
				// stream. For example, SizeConst 4 reads 4 bytes here, or 4 ints (16 bytes) for an
				// Int32[] field.
				byte[] val = new byte[GetArraySize(fieldInfo)];
				Buffer.BlockCopy(Data, Index, val, 0, val.Length);
				this.mGetIndex += val.Length;
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Boolean[]"))
			{
				bool[] val = new bool[GetArraySize(fieldInfo)];
				Buffer.BlockCopy(Data, Index, val, 0, val.Length);
				this.mGetIndex += val.Length;
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Int16[]"))
			{
				short[] val = new short[GetArraySize(fieldInfo)];
				for (int s = 0; s < val.Length; s++)
					val[s] = GetShort();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("UInt16[]"))
			{
				ushort[] val = new ushort[GetArraySize(fieldInfo)];
				for (int s = 0; s < val.Length; s++)
					val[s] = GetUShort();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("Int32[]"))
			{
				Int32[] val = new Int32[GetArraySize(fieldInfo)];
				for (int s = 0; s < val.Length; s++)
					val[s] = GetInt();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			else if (fieldInfo.FieldType.Name.Equals("UInt32[]"))
			{
				UInt32[] val = new UInt32[GetArraySize(fieldInfo)];
				for (int s = 0; s < val.Length; s++)
					val[s] = GetUInt();
				fieldInfo.SetValue(dataObj, val);
				return true;
			}
			// False tells the caller to try the array and nested-object paths for this field.
			return false;
		}
		catch
		{
			// An exception is treated as not decoded, so the caller then tries the array and
			// nested-object paths for the same field.
			DLog.Log(null, "Warning: ID_Warning_GameData_Error (Decode error)");
			return false;
		}
	}
	///(private) 解码2
	[MethodImpl(MethodImplOptions.NoInlining)]
	private Array DecodeArray(object dataObj, FieldInfo fieldInfo, bool isUTF8)
	{
		// Decodes into the array the target already holds, so it must be allocated with the
		// writer's element count and must have non-null elements; no count is read from the
		// stream.
		Array dataArr = (Array)fieldInfo.GetValue(dataObj);
		for (int s = 0; s < dataArr.Length; s++)
		{
			// Each element is handled as a boxed object; for struct elements the changes land in
			// the box, and the SetValue at the end of the loop writes it back into the array.
			object element = dataArr.GetValue(s);
			FieldInfo[] elementFields = element.GetType().GetFields();
			for (int i = 0; i < elementFields.Length; i++)
			{
				if (!DecodeField(ref element, elementFields[i], isUTF8))
				{
					if (elementFields[i].FieldType.IsArray)
					{
						// Deeper array fields go to DecodeArray2 and other nested objects to
						// GetTypeData2, mirroring EncodeArray's dispatch.
						Array arr = DecodeArray2(element, elementFields[i], isUTF8);
						elementFields[i].SetValue(element, arr);
						continue;
					}
					object child = elementFields[i].GetValue(element);
					GetTypeData2(ref child, elementFields[i], isUTF8);
					elementFields[i].SetValue(element, child);
				}
			}
			dataArr.SetValue(element, s);
		}
		return dataArr;
	}
	///(private) 解码3
	[MethodImpl(MethodImplOptions.NoInlining)]
	private Array DecodeArray2(object dataObj, FieldInfo fieldInfo, bool isUTF8)
	{
		// Second level of DecodeArray's walk; deeper fields go to DecodeArray3 and GetTypeData3.
		Array dataArr = (Array)fieldInfo.GetValue(dataObj);
		for (int s = 0; s < dataArr.Length; s++)
		{
			object element = dataArr.GetValue(s);
			FieldInfo[] elementFields = element.GetType().GetFields();
			for (int i = 0; i < elementFields.Length; i++)
			{
				if (!DecodeField(ref element, elementFields[i], isUTF8))
				{
					if (elementFields[i].FieldType.IsArray)
					{
						Array arr = DecodeArray3(element, elementFields[i], isUTF8);
						elementFields[i].SetValue(element, arr);
						continue;
					}
					object child = elementFields[i].GetValue(element);
					GetTypeData3(ref child, elementFields[i], isUTF8);
					elementFields[i].SetValue(element, child);
				}
			}
			dataArr.SetValue(element, s);
		}
		return dataArr;
	}
	///(private) 解码4
	[MethodImpl(MethodImplOptions.NoInlining)]
	private Array DecodeArray3(object dataObj, FieldInfo fieldInfo, bool isUTF8)
	{
		// Third level; deeper fields go to DecodeArray4 and GetTypeData4.
		Array dataArr = (Array)fieldInfo.GetValue(dataObj);
		for (int s = 0; s < dataArr.Length; s++)
		{
			object element = dataArr.GetValue(s);
			FieldInfo[] elementFields = element.GetType().GetFields();
			for (int i = 0; i < elementFields.Length; i++)
			{
				if (!DecodeField(ref element, elementFields[i], isUTF8))
				{
					if (elementFields[i].FieldType.IsArray)
					{
						Array arr = DecodeArray4(element, elementFields[i], isUTF8);
						elementFields[i].SetValue(element, arr);
						continue;
					}
					object child = elementFields[i].GetValue(element);
					GetTypeData4(ref child, elementFields[i], isUTF8);
					elementFields[i].SetValue(element, child);
				}
			}
			dataArr.SetValue(element, s);
		}
		return dataArr;
	}
	///(private) 解码5
	[MethodImpl(MethodImplOptions.NoInlining)]
	private Array DecodeArray4(object dataObj, FieldInfo fieldInfo, bool isUTF8)
	{
		Array dataArr = (Array)fieldInfo.GetValue(dataObj);
		for (int s = 0; s < dataArr.Length; s++)
		{
			object element = dataArr.GetValue(s);
			FieldInfo[] elementFields = element.GetType().GetFields();
			for (int i = 0; i < elementFields.Length; i++)
			{
				// Last level: only leaf fields are read, and other fields are left as they are
				// without consuming bytes.
				DecodeField(ref element, elementFields[i], isUTF8);
			}
			dataArr.SetValue(element, s);
		}
		return dataArr;
	}
	///(private) 取得类型数据
	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool GetTypeData(ref object dataObj, bool isUTF8)
	{
		if (dataObj == null)
			return false;
		// Fields are read in GetFields order, mirroring PushTypeData.
		FieldInfo[] fieldInfo = dataObj.GetType().GetFields();
		for (int n1 = 0; n1 < fieldInfo.Length; n1++)
		{
			try
			{
				if (!DecodeField(ref dataObj, fieldInfo[n1], isUTF8))
				{
					if (fieldInfo[n1].FieldType.IsArray)
					{
						Array arr = DecodeArray(dataObj, fieldInfo[n1], isUTF8);
						fieldInfo[n1].SetValue(dataObj, arr);
						continue;
					}
					object c1 = fieldInfo[n1].GetValue(dataObj);
					GetTypeData2(ref c1, fieldInfo[n1], isUTF8);
					// Writing c1 back is required when the field is a struct: GetValue returned a
					// boxed copy, and the decoded values live only in that copy.
					fieldInfo[n1].SetValue(dataObj, c1);
				}
				continue;
			}
			catch
			{
				DLog.Log(null, "Warning: ID_Warning_GameData_Error (Decode error =>" + fieldInfo[n1].Name + "TYPE err)");
				// One failing field stops the walk and returns false, with the read index left
				// wherever that field stopped.
				return false;
			}
		}
		// True once the walk finishes without an exception.
		return true;
	}
	///(private) 取得类型数据2
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void GetTypeData2(ref object dataObj, FieldInfo fieldInfo, bool isUTF8)
	{
		if (dataObj == null)
			return;
		// Callers reach this only after DecodeField has returned false for this same field, so for
		// a non-leaf field type this check reads nothing.
		if (DecodeField(ref dataObj, fieldInfo, isUTF8))
			return;
		// The field list comes from the declared field type, while the encoder uses the value's
		// runtime type; the two lists match only when the value is exactly of the declared type.
		FieldInfo[] fieldInfo2 = fieldInfo.FieldType.GetFields();
		for (int n1 = 0; n1 < fieldInfo2.Length; n1++)
		{
			try
			{
				if(!DecodeField(ref dataObj, fieldInfo2[n1], isUTF8))
				{
					if (fieldInfo2[n1].FieldType.IsArray)
					{
						Array arr2 = DecodeArray2(dataObj, fieldInfo2[n1], isUTF8);
						fieldInfo2[n1].SetValue(dataObj, arr2);
						continue;
					}
					object c2 = fieldInfo2[n1].GetValue(dataObj);
					GetTypeData3(ref c2, fieldInfo2[n1], isUTF8);
					// Written back so that decoded struct values reach the parent object instead
					// of staying in the boxed copy.
					fieldInfo2[n1].SetValue(dataObj, c2);
				}
				continue;
			}
			catch
			{
				DLog.Log(null, "Warning: ID_Warning_GameData_Error (Decode error =>" + fieldInfo2[n1].Name + "TYPE err2)");
				return;
			}
		}
	}
	///(private) 取得数据3
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void GetTypeData3(ref object dataObj, FieldInfo fieldInfo, bool isUTF8)
	{
		if (dataObj == null)
			return;
		if (DecodeField(ref dataObj, fieldInfo, isUTF8))
			return;
		FieldInfo[] fieldInfo3 = fieldInfo.FieldType.GetFields();
		for (int n1 = 0; n1 < fieldInfo3.Length; n1++)
		{
			try
			{
				if (!DecodeField(ref dataObj, fieldInfo3[n1], isUTF8))
				{
					if (fieldInfo3[n1].FieldType.IsArray)
					{
						Array arr3 = DecodeArray3(dataObj, fieldInfo3[n1], isUTF8);
						fieldInfo3[n1].SetValue(dataObj, arr3);
						continue;
					}
					object c3 = fieldInfo3[n1].GetValue(dataObj);
					GetTypeData4(ref c3, fieldInfo3[n1], isUTF8);
					fieldInfo3[n1].SetValue(dataObj, c3);
				}
				continue;
			}
			catch
			{
				DLog.Log(null, "Warning: ID_Warning_GameData_Error (Decode error =>" + fieldInfo3[n1].Name + "TYPE err3)");
				return;
			}
		}
	}
	///(private) 取得类型数据4
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void GetTypeData4(ref object dataObj, FieldInfo fieldInfo, bool isUTF8)
	{
		if (dataObj == null)
			return;
		if (DecodeField(ref dataObj, fieldInfo, isUTF8))
			return;
		FieldInfo[] fieldInfo4 = fieldInfo.FieldType.GetFields();
		for (int n1 = 0; n1 < fieldInfo4.Length; n1++)
		{
			try
			{
				// Fourth and last level: the first field that is not a leaf type is logged and
				// ends this object's read, leaving its later fields unread.
				if (!DecodeField(ref dataObj, fieldInfo4[n1], isUTF8))
				{
					DLog.Log(null, "Warning: ID_Warning_GameData_Error (Decode error =>" + fieldInfo4[n1].Name + "TYPE err4)");
					return;
				}
				continue;
			}
			catch
			{
				DLog.Log(null, "Warning: ID_Warning_GameData_Error (Decode error =>" + fieldInfo4[n1].Name + "TYPE err5)");
				return;
			}
		}
	}
	///(private) 添加CommItem入包
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PushCommItem(object dataObj)
	{
		// Exactly three public fields are required, or nothing is written. The layout depends on
		// field order: the first two fields are read as bytes and the third as an int array.
		FieldInfo[] fieles = dataObj.GetType().GetFields();
		byte bVal;
		int[] iArr;
		if (fieles.Length != 3)
			return;
		bVal = (byte)fieles[0].GetValue(dataObj);
		PushByte(bVal);
		// A first byte of 0 ends the item after one byte. For example, {0, …} writes 1 byte, while
		// {1, 5, int[2]} writes 1 + 1 + 8 = 10 bytes.
		if (bVal == 0)
			return;
		bVal = (byte)fieles[1].GetValue(dataObj);
		PushByte(bVal);
		iArr = (int[])fieles[2].GetValue(dataObj);
		// The ints are written without a count, so the reader's preallocated array must have the
		// same length.
		for (int n = 0; n < iArr.Length; n++)
		{
			PushInt(iArr[n]);
		}
	}
	///(private) 添入CommItem解包
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void GetCommItem(ref object dataObj)
	{
		FieldInfo[] fieles = dataObj.GetType().GetFields();
		byte bVal;
		int[] iArr;
		if (fieles.Length != 3)
			return;
		bVal = GetByte();
		fieles[0].SetValue(dataObj, bVal);
		// Stops after one byte when the first byte is 0, leaving the other two fields as they
		// were, which mirrors PushCommItem.
		if (bVal == 0)
			return;
		bVal = GetByte();
		fieles[1].SetValue(dataObj, bVal);
		// The target's existing array is filled in place, so its length decides how many ints are
		// read.
		iArr = (int[])fieles[2].GetValue(dataObj);
		for (int n = 0; n < iArr.Length; n++)
		{
			iArr[n] = GetInt();
		}
		fieles[2].SetValue(dataObj, iArr);
	}
	/// 重置
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Clear()
	{
		// The next push allocates a fresh buffer sized exactly for that push.
		mGetIndex = 0;
		mPushIndex = 0;
		mData = null;
	}
	/// 移动数据头
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MoveDataToHead()
	{
		if (mData == null)
		{
			mPushIndex = 0;
		}
		else
		{
			// Shifts the unread bytes to offset 0. For example, with Size 10 and Index 4 the last
			// 6 bytes move to the front, giving Size 6 and Index 0; the capacity stays the same.
			Buffer.BlockCopy(mData, mGetIndex, mData, 0, mPushIndex - mGetIndex);
			mPushIndex -= mGetIndex;
		}
		mGetIndex = 0;
	}
	/// 添加数据大小
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AllocateSize(int dataSize)
	{
		// Grows to exactly dataSize with no extra room, so each push past the end resizes and
		// copies the buffer; a request that already fits changes nothing.
		if (mData == null)
		{
			mData = new byte[dataSize];
			return;
		}
		if (dataSize <= mData.Length)
			return;
		System.Array.Resize(ref mData, dataSize);
	}
	/// 发包
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SendMsg(byte mainKind, byte subKind, bool passError = false)
	{
		// Frame layout: 2 fixed bytes, a 2-byte total length, the main kind byte, the sub kind
		// byte, then the Size payload bytes. For example, 10 payload bytes make a 16-byte frame
		// whose length field holds 16.
		byte[] sendBuff = new byte[6 + Size];
		sendBuff[0] = 221;   // DD
		sendBuff[1] = 144;   // 90
		// Takes the first two of the four bytes BitConverter gives for the total length, which are
		// its low-order bytes on a little-endian machine.
		Buffer.BlockCopy(System.BitConverter.GetBytes(sendBuff.Length), 0, sendBuff, 2, 2);
		sendBuff[4] = mainKind;
		sendBuff[5] = subKind;
		if (Size > 0)
			Buffer.BlockCopy(Data, 0, sendBuff, 6, Size);
		// The whole frame, header included, is masked byte by byte with one fixed value, so the
		// receiver must undo the mask before it can read the length.
		for (int i = 0; i < sendBuff.Length; ++i)
		{
			sendBuff[i] ^= (byte)115;  // 73
		}
		try
		{
			mSocket.ConnSocket.Send(sendBuff);
		}
		catch
		{
			// With passError set, the socket's error state is left alone and only the log records
			// the failure.
			if (passError == false)
				mSocket.ConnectError = (byte)EConnectError.SendMsgError;
			DLog.LogError(null, "Send fail ==> Main[" + mainKind  + "], Sub[" + subKind);
		}
	}
	/// 添加数据
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Push<T>(T pushData, bool isUTF8 = false)
	{
		try
		{
			object obj = (object)pushData;
			// Exact-type dispatch: types not listed here, including enums, go through reflected
			// field encoding.
			if (typeof(T) == typeof(bool))
				PushBool((bool)obj);
			else if (typeof(T) == typeof(byte))
				PushByte((byte)obj);
			else if (typeof(T) == typeof(short))
				PushShort((short)obj);
			else if (typeof(T) == typeof(ushort))
				PushUShort((ushort)obj);
			else if (typeof(T) == typeof(int))
				PushInt((int)obj);
			else if (typeof(T) == typeof(uint))
				PushUInt((uint)obj);
			else if (typeof(T) == typeof(long))
				PushLong((long)obj);
			else if (typeof(T) == typeof(ulong))
				PushULong((ulong)obj);
			else if (typeof(T) == typeof(float))
				PushFloat((float)obj);
			else if (typeof(T) == typeof(double))
				PushDouble((double)obj);
			else if (typeof(T) == typeof(string))
			{
				if (isUTF8)
					PushUTF8String((string)obj);
				else
					PushString((string)obj);
			}
			else if (typeof(T) == typeof(TCommItemData))
				PushCommItem(obj);
			else
				PushTypeData(obj);
		}
		catch (Exception e)
		{
			// An exception is logged with the type name, and any bytes pushed before it stay in
			// the buffer.
			DLog.Log(this, e.Message + "\n TYPE == > " + typeof(T));
		}
	}
	/// 添加数据数组
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PushBytes(byte[] dataBytes, int dataIndex, int dataSize)
	{
		// Each guard returns silently without writing: a null array, a negative start index, a
		// zero size, or a range running past the array's end.
		if (dataBytes == null)
			return;
		if (dataIndex < 0)
		    return;
		if (dataSize == 0)
			return;
		// For example, a 10-byte array with dataIndex 8 and dataSize 4 is rejected here, since 12
		// > 10.
		if (dataBytes.Length < (dataIndex + dataSize))
		   return;
		AllocateSize(mPushIndex + dataSize);
		System.Array.Copy(dataBytes, dataIndex, mData, mPushIndex, dataSize);
		mPushIndex += dataSize;
	}
	/// 添加数据数组
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PushBytes(byte[] dataBytes)
	{
		PushBytes(dataBytes, 0, dataBytes.Length);
	}
	/// 添加数据 (a numbered command's packet)
	public void Add<T>(T pushData)
	{
		// Uses Push's defaults, so strings go out in the UTF-16 layout.
		Push(pushData);
	}
	/// Sends a numbered command's packet under its game server kinds
	public void Send()
	{
		// A command with no entry in CommandKinds, including the 0 kept by packets built without a
		// command, makes the dictionary lookup throw KeyNotFoundException.
		byte[] kinds = CommandKinds[mCommand];
		SendMsg(kinds[0], kinds[1]);
	}
	/// Sends, then handles the replies at once until the given command's reply has been handled
	public void SendAndWaitUntil(int waitCommand)
	{
		Send();
		// The wait uses the reply command's kinds, not the sent one's; for example, waiting on
		// KickoutGuildMemberResult waits for main 18, sub 45.
		byte[] kinds = CommandKinds[waitCommand];
		mSocket.WaitServerNow(kinds[0], kinds[1]);
	}
	/// The game server kinds (main, sub) of each numbered command
	private static readonly Dictionary<int, byte[]> CommandKinds = new Dictionary<int, byte[]>
	{
		{ (int)Command.ApproveGuildMember, new byte[] { 18, 38 } },
		{ (int)Command.KickoutGuildMember, new byte[] { 18, 42 } },
		{ (int)Command.KickoutGuildMemberResult, new byte[] { 18, 45 } },
	};
	/// 获取数据
	[MethodImpl(MethodImplOptions.NoInlining)]
	public T Get<T>(bool isUTF8 = false)
	{
		// No target object is passed, so only the primitive and string types produce a value; a
		// reference type comes back null.
		return (T)GetData<T>(null, isUTF8);
	}
	/// 获取数据
	[MethodImpl(MethodImplOptions.NoInlining)]
	public T Get<T>(T dataObj, bool isUTF8 = false)
	{
		// The passed object is filled in place and returned. For a struct T, the filled copy is
		// the return value, not the caller's variable.
		return (T)GetData<T>(dataObj, isUTF8);
	}
	/// 获取数据数组
	[MethodImpl(MethodImplOptions.NoInlining)]
	public byte[] GetBytes(int dataSize)
	{
		byte[] dataBytes = null;
		// Returns null when dataSize is 0 or negative, or when fewer than dataSize unread bytes
		// remain; the read index moves only on success.
		if (dataSize > 0)
		{
			if (mGetIndex + dataSize > mPushIndex)
				return dataBytes;
			dataBytes = new byte[dataSize];
			System.Array.Copy(mData, mGetIndex, dataBytes, 0, dataSize);
			mGetIndex += dataSize;
		}
		return dataBytes;
	}
	/// 加载Text资源
	[MethodImpl(MethodImplOptions.NoInlining)]
	public IEnumerator LoadTextAstData(string fileName)
	{
		ResObj rj = new ResObj();
		// Runs as a coroutine, so the caller must drive it, for example through StartCoroutine;
		// the bytes are appended only after the load finishes.
		yield return MonoSingleton<RMS>.Inst.LoadEx(fileName, rj);
		if (rj.loadedObj != null)
		{
			// The asset's bytes are appended at the write index, so loading into a non-empty
			// packet keeps the earlier data in front.
			PushBytes((rj.loadedObj as TextAsset).bytes);
		}
		// The resource is released only after its bytes have been copied into this buffer.
		rj.DelObj();
		rj = null;
	}
	/// 保存
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SaveToFile(string fPath, bool isXor = false)
	{
		Save(fPath, isXor);
	}
	/// 读取
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ReadFromFile(string fPath, bool isXor = false)
	{
		Read(fPath, isXor);
	}
}
#pragma warning restore CS0168

/// Commands that a packet is built for by number (new PacketData(command))
public enum Command
{
	/// <summary>
	/// These numbers are only keys into PacketData's CommandKinds; the wire carries the mapped main
	/// and sub kinds instead.
	/// </summary>
	ApproveGuildMember = 1113,
	KickoutGuildMember = 1187,
	/// the guild's member list (18/45), sent after a kick
	KickoutGuildMemberResult = 1188,
}
