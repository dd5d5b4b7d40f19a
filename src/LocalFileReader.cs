/*
 * Opens a text file for line-by-line reading, creating it empty when missing. ReadLine gives null
 * at the end, and the finalizer closes the stream.
 */
using System.IO;

public class LocalFileReader
{
	private readonly string m_fileName;
	protected readonly StreamReader m_reader;

	public LocalFileReader(string i_fileName)
	{
		m_fileName = i_fileName;
    	if (!File.Exists (m_fileName))
		{
			// Creating and closing an empty file lets OpenText succeed on a first run.
			File.CreateText (m_fileName).Close();
		}
		m_reader = File.OpenText (m_fileName);
	}

	~LocalFileReader() 
	{
        Close();
	}

	virtual public string ReadLine ()
	{
		return (m_reader.EndOfStream) ? null : m_reader.ReadLine();
	}

	public void Close ()
	{
		m_reader.Close ();
	}
}
