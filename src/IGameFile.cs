/// <summary>
/// Lets a type name its game file and read or write it.
/// </summary>
public interface IGameFile
{
	string FileID();
	void Read(GameFile.GameFileReader file);
	void Write(GameFile.GameFileWriter file);
}
