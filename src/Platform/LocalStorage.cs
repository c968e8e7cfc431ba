using System;
using System.IO;

namespace InfinityWarclicker.Platform
{
  public class LocalStorage
  {
    private string _localFolder;
    private readonly string _localDbName;

    public string LocalDbName
    {
      get
      {
        return _localDbName;
      }
    }

    public LocalStorage()
    {
      // Create: on desktop .NET the personal folder is $HOME/Documents, which may not exist yet,
      // and a missing folder would come back as "" and put the files in the working directory.
      _localFolder = Environment.GetFolderPath(
        Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);

      _localDbName = _localFolder + "/LocalDb.sqlite";
    }

    /// <summary>
    /// OpenOrCreate makes a missing file come back as an empty string and leaves an empty file
    /// behind.
    /// </summary>
    public string LoadFromFile(string fileName)
    {
      string path = System.IO.Path.Combine(_localFolder, fileName);
      string data = null;

      using (var stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None))
      using (StreamReader text = new StreamReader(stream))
      {
        data = text.ReadToEnd();
      }

      return data;
    }

    public void SaveToFile(string fileName, string contents)
    {
      string path = System.IO.Path.Combine(_localFolder, fileName);

      // Truncate needs an existing file, so one is created first.
      if (!File.Exists(path))
      {
        File.Create(path).Dispose();
      }

      // Truncate clears old contents so shorter data leaves no tail behind.
      using (var stream = new FileStream(path, FileMode.Truncate, FileAccess.Write, FileShare.None))
      using (StreamWriter text = new StreamWriter(stream))
      {
        text.Write(contents);
      }
    }
  }
}
