/*
 * Writes 300 generated strings through a StringHeap into a new Book and closes it. It then reopens
 * the file and reads each string back by the Guid it was given, counting how many equal the
 * originals. The exit code is 2 on wrong arguments, 0 when all 300 match and 1 otherwise.
 */
using System;
using System.Text;

using Ixronex.Common;

// Stores about a megabyte of strings in a Book through StringHeap, reopens the file and loads
// them back. Usage: StringHeapExample.exe <book file>
internal static class Program
{
	private static int Main(string[] args)
	{
		if (args.Length != 1)
		{
			Console.Error.WriteLine("usage: StringHeapExample <book file>");
			return 2;
		}
		string path = args[0];

		// Lengths cycle from 3000 to 3600 with the index modulo 7: index 8 gives 3000 + 1 * 100 =
		// 3100 characters, and index 6 gives 3600.
		string[] strings = new string[300];
		for (int index = 0; index < strings.Length; index++)
		{
			strings[index] = Line(index, 3000 + (index % 7) * 100);
		}
		// String 0 gets 12000 characters, more than one 4096-byte Book page holds even at one byte
		// per character.
		strings[0] = Line(0, 12000);

		Book book = Book.CreateNew(path);
		StringHeap heap = StringHeap.CreateNew(book);
		Guid[] ids = new Guid[strings.Length];
		for (int index = 0; index < strings.Length; index++)
		{
			ids[index] = heap.StoreString(strings[index]);
		}
		Guid again = heap.StoreString(strings[1]);
		// The heap is found again after reopening only through this Id, so it is read before the
		// Book closes.
		Guid heapId = heap.Id;
		book.Close();
		Console.WriteLine("stored {0} strings in {1}; storing string 1 again gave {2}", strings.Length, path,
			again == ids[1] ? "the same id" : "a new id");

		book = Book.LoadExisting(path);
		heap = StringHeap.LoadExisting(book, heapId);
		int same = 0;
		for (int index = 0; index < strings.Length; index++)
		{
			string loaded = heap.LoadString(ids[index]);
			if (loaded == strings[index])
			{
				same++;
			}
			if (index < 3)
			{
				Console.WriteLine("{0} ({1} characters): {2}...", ids[index], loaded.Length, loaded.Substring(0, 60));
			}
		}
		Console.WriteLine("loaded back {0} of {1} strings unchanged", same, strings.Length);
		Console.WriteLine("ContainsString(a Guid never stored): {0}", heap.ContainsString(Guid.NewGuid()));
		book.Close();
		return same == strings.Length ? 0 : 1;
	}

	/// <summary>
	/// Prefixes "String n: ", repeats the sentence until the text is at least length long, then
	/// cuts it to exactly length characters.
	/// </summary>
	private static string Line(int number, int length)
	{
		StringBuilder s = new StringBuilder();
		s.AppendFormat("String {0}: ", number);
		while (s.Length < length)
		{
			s.Append("the quick brown fox jumps over the lazy dog ");
		}
		return s.ToString(0, length);
	}
}
