/// <summary>The folder the game keeps its saved files in (the data path, with a closing slash).</summary>
public partial class SharePathManager
{
    public string SavePath
    {
        get { return DataPath + "/"; }
    }
}
