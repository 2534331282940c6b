// Stand-in for the string-hiding start-up call: the accessor decodes nothing, so there is nothing to prepare.
namespace Abv9LVGLme6DnuTi2C
{
	public static class QG1JNMDDCVMQeEY2Tq
	{
		public static void jja()
		{
		}
	}
}
