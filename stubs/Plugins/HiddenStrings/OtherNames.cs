// Stand-ins for the other forms of the string-hiding accessor: the two-number one hands on to yMs8kGHnxK8u8PsnAJ.D75ygOBQH; those given a hidden string return it as it is.
using X4vckRISblwYfhcLu1;

/// <summary>
/// Takes two numbers; the first is the id.
/// </summary>
public static class cq4NoGTXpc1v8lYC5a { public static string SHnySj8PD(int id, int key) { return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(id); } }

public static class DSFUSP { public static string D75ygOBQH(string hidden) { return hidden; } }

public static class StrEncoder { public static string D(string hidden) { return hidden; } }

public static class ObfuscatedPrefs { public static string DeObfuscateKey(string hidden) { return hidden; } }
