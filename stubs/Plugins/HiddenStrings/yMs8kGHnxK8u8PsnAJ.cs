// Stand-in for the string-hiding accessor: it decodes nothing and returns the id it is given as a decimal string.
using System.Globalization;

namespace X4vckRISblwYfhcLu1
{
	public static class yMs8kGHnxK8u8PsnAJ
	{
		public static string D75ygOBQH(int id)
		{
			return id.ToString(CultureInfo.InvariantCulture);
		}
	}
}
