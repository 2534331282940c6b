// The start: plays the Unity player's part (see README.md).
class Program
{
	static int Main(string[] args)
	{
		return 0;
	}
}
