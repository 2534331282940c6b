using System;
using System.Collections;
using System.IO;
using UnityEngine;
[System.Serializable]
public struct WideChar32
{
    /// <summary>
    /// Text is null in a default value, and new string(null) yields an empty string, so such a
    /// value equals one converted from "" and has the same hash.
    /// </summary>
    public char[] Text;
    public override bool Equals(object obj)
    {
        if (!(obj is WideChar32))
        {
            return false;
        }
        WideChar32 o = (WideChar32)obj;
        // Delegating to == keeps Equals and == from disagreeing, and GetHashCode hashes the same
        // string, so values that are equal always hash alike in dictionaries.
        return this == o;
    }
    public override int GetHashCode()
    {
        return new string(Text).GetHashCode();
    }
    public override string ToString()
    {
        return new string(Text);
    }
    public static implicit operator string(WideChar32 w)
    {
        return new string(w.Text);
    }
    public static implicit operator WideChar32(string s)
    {
        // A null string throws NullReferenceException here because ToCharArray is called on it.
        return new WideChar32() { Text = s.ToCharArray() };
    }
    public static bool operator ==(WideChar32 w1, WideChar32 w2)
    {
        string s1 = new string(w1.Text);
        string s2 = new string(w2.Text);
        return String.Equals(s1, s2);
    }
    public static bool operator !=(WideChar32 w1, WideChar32 w2)
    {
        string s1 = new string(w1.Text);
        string s2 = new string(w2.Text);
        return !String.Equals(s1, s2);
    }
}
[System.Serializable]
public struct WideChar64
{
    public char[] Text;
    public override bool Equals(object obj)
    {
        // The type check makes a WideChar64 never equal a WideChar32 or any other struct here
        // through Equals, even with identical characters.
        if (!(obj is WideChar64))
        {
            return false;
        }
        WideChar64 o = (WideChar64)obj;
        return this == o;
    }
    public override int GetHashCode()
    {
        return new string(Text).GetHashCode();
    }
    public override string ToString()
    {
        return new string(Text);
    }
    public static implicit operator string(WideChar64 w)
    {
        return new string(w.Text);
    }
    public static implicit operator WideChar64(string s)
    {
        return new WideChar64() { Text = s.ToCharArray() };
    }
    public static bool operator ==(WideChar64 w1, WideChar64 w2)
    {
        string s1 = new string(w1.Text);
        string s2 = new string(w2.Text);
        return String.Equals(s1, s2);
    }
    public static bool operator !=(WideChar64 w1, WideChar64 w2)
    {
        string s1 = new string(w1.Text);
        string s2 = new string(w2.Text);
        return !String.Equals(s1, s2);
    }
}
[System.Serializable]
public struct WideChar100
{
    public char[] Text;
    public override bool Equals(object obj)
    {
        if (!(obj is WideChar100))
        {
            return false;
        }
        WideChar100 o = (WideChar100)obj;
        return this == o;
    }
    public override int GetHashCode()
    {
        return new string(Text).GetHashCode();
    }
    public override string ToString()
    {
        return new string(Text);
    }
    public static implicit operator string(WideChar100 w)
    {
        return new string(w.Text);
    }
    public static implicit operator WideChar100(string s)
    {
        return new WideChar100() { Text = s.ToCharArray() };
    }
    public static bool operator ==(WideChar100 w1, WideChar100 w2)
    {
        string s1 = new string(w1.Text);
        string s2 = new string(w2.Text);
        return String.Equals(s1, s2);
    }
    public static bool operator !=(WideChar100 w1, WideChar100 w2)
    {
        string s1 = new string(w1.Text);
        string s2 = new string(w2.Text);
        return !String.Equals(s1, s2);
    }
}
[System.Serializable]
public struct WideChar200
{
    public char[] Text;
    public override bool Equals(object obj)
    {
        if (!(obj is WideChar200))
        {
            return false;
        }
        WideChar200 o = (WideChar200)obj;
        return this == o;
    }
    public override int GetHashCode()
    {
        return new string(Text).GetHashCode();
    }
    public override string ToString()
    {
        return new string(Text);
    }
    public static implicit operator string(WideChar200 w)
    {
        return new string(w.Text);
    }
    public static implicit operator WideChar200(string s)
    {
        return new WideChar200() { Text = s.ToCharArray() };
    }
    public static bool operator ==(WideChar200 w1, WideChar200 w2)
    {
        string s1 = new string(w1.Text);
        string s2 = new string(w2.Text);
        return String.Equals(s1, s2);
    }
    public static bool operator !=(WideChar200 w1, WideChar200 w2)
    {
        string s1 = new string(w1.Text);
        string s2 = new string(w2.Text);
        return !String.Equals(s1, s2);
    }
}
public class LineShare : MonoBehaviour
{
    /// <summary>
    /// The Post methods don't check this themselves, so callers must test it before posting if the
    /// app may be absent.
    /// </summary>
    public static bool IsLineInstalled()
    {
        return GAndroidKit.CkhAppIsInstall("jp.naver.line.android");
    }
    private static void Post(string contentStr)
    {
        // Uri throws UriFormatException when the string is not a valid absolute URI, and
        // AbsoluteUri returns the escaped form that the OS receives.
        Uri url = new Uri(contentStr);
        Application.OpenURL(url.AbsoluteUri);
    }

    public static void PostText(string textStr)
    {
        // The text is appended without encoding, and any escaping is left to the Uri built in
        // Post.
        Post("line://msg/text/" + textStr);
    }

    private static IEnumerator WritePostImage(string resName)
    {
        ResObj res = new ResObj();
        // Yielding here waits until RMS finishes loading into res, so loadedObj is only read after
        // the load step.
        yield return (MonoSingleton<RMS>.Inst.LoadEx(resName, res));
        try
        {
            // If the loaded object is not a Texture2D, tt is null and EncodeToPNG throws, so the
            // catch below logs the error and nothing is posted.
            Texture2D tt = res.loadedObj as Texture2D;
            byte[] btt = tt.EncodeToPNG();

            string filenameCache = string.Empty;
            filenameCache = Application.persistentDataPath;
            filenameCache += "/cache.png";

            // FileMode.Create truncates any existing cache.png, so each share overwrites the
            // previous image. The stream is closed before posting so the file is complete when it
            // is read.
            FileStream fileStreamCache = new FileStream(filenameCache, FileMode.Create);
            fileStreamCache.Write(btt, 0, btt.Length);
            fileStreamCache.Close();

            Post("line://msg/image/" + string.Format("file://" + filenameCache));
        }
        catch (Exception ex)
        {
            DLog.Log(null, ex);
        }
    }
    public static void PostImage(string resName)
    {
        // The work runs as a coroutine, so PostImage returns at once and sharing happens only
        // after the load finishes. Failures are logged inside the coroutine and are not reported
        // to the caller.
        CoroutineManager.StartCoroutineEx(WritePostImage(resName), true);
    }
}
