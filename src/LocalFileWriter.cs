/*
 * Opens a file for writing, replacing any existing contents, with AutoFlush so each line reaches
 * the file as it is written; the finalizer closes it.
 */
using System.IO;

public class LocalFileWriter
{
	private readonly string m_fileName;
	protected readonly StreamWriter m_writer;

	public LocalFileWriter(string i_fileName)
	{
		m_fileName = i_fileName;
		m_writer = File.CreateText(m_fileName);
		m_writer.AutoFlush = true;
	}

	~LocalFileWriter() {
        Close();
	}

	virtual public void WriteLine(string i_line)
	{
		m_writer.WriteLine (i_line);
	}

	public void Close()
	{
		m_writer.Close();
	}
}
