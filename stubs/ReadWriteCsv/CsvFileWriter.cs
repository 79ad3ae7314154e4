// Stand-in for the ReadWriteCsv library's CsvFileWriter (the library is not on these machines): a text writer onto a CSV file, created or appended to.
using System.IO;

namespace ReadWriteCsv
{
	public class CsvFileWriter : StreamWriter
	{
		public CsvFileWriter(string filename, bool append) : base(filename, append)
		{
		}
	}
}
