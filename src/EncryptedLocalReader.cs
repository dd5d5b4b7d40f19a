/// <summary>
/// Reads a text file line by line through LocalFileReader, decrypting each line with a Crypter; the
/// end of the file gives null.
/// </summary>
public class EncryptedLocalReader : LocalFileReader
{
    private readonly Crypter _crypter;

    public EncryptedLocalReader(string i_fileName, string i_key, byte[] i_iv) : base(i_fileName)
    {
        _crypter = new Crypter(i_key, i_iv);
    }

    override public string ReadLine()
    {
        return (m_reader.EndOfStream) ? null : _crypter.decrypt(m_reader.ReadLine());
    }
}
