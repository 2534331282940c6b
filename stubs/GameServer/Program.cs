// Stand-in for the game server, the MFC server and the HTTP data server (see README.md).
class Program
{
	static int Main(string[] args)
	{
		return 0;
	}
}
