// Stand-in for the POS program package: built by update-server.sh as POS.EXE and POSLib.dll.
using System.Reflection;

[assembly: AssemblyFileVersion("2.1.0.0")]

class POS
{
	static void Main()
	{
	}
}
