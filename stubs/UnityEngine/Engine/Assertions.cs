// Stand-in for the UnityEngine.Assertions namespace: a first-commit file (CsvReadWrite.cs) imports it and calls
// nothing in it, so it holds only the Assert class, empty.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
