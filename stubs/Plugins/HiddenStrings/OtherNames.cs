// Stand-ins for the other names of the string-hiding accessor: each hands on to yMs8kGHnxK8u8PsnAJ.D75ygOBQH; those given a hidden string return it as it is.
using X4vckRISblwYfhcLu1;

public static class StringTable { public static string Get(int id) { return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(id); } }

public static class EncryptedStrings { public static string Get(int id) { return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(id); } }

public static class ObfuscatedStrings { public static string Get(int id) { return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(id); } }

public static class ProtectedStrings { public static string Get(int id) { return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(id); } }

public static class StringKey { public static string Decrypt(int id) { return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(id); } }

public static class StringDecryptor
{
	public static string Decrypt(int id) { return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(id); }
	public static string Get(int id) { return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(id); }
}

public static class Res { public static string Str(int id) { return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(id); } }

public static class RS
{
	public static readonly Strings mString = new Strings();

	public sealed class Strings { public string this[int id] { get { return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(id); } } }
}

/// <summary>
/// Takes two numbers; the first is the id.
/// </summary>
public static class cq4NoGTXpc1v8lYC5a { public static string SHnySj8PD(int id, int key) { return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(id); } }

public static class DSFUSP { public static string D75ygOBQH(string hidden) { return hidden; } }

public static class StrEncoder { public static string D(string hidden) { return hidden; } }

public static class ObfuscatedPrefs { public static string DeObfuscateKey(string hidden) { return hidden; } }
