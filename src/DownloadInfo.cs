/// <summary>
/// One download: the source URL and the file its text is saved to.
/// </summary>
public class DownloadInfo
{
    public string url;
    public string saveFile;

    public DownloadInfo()
    {
    }

    public DownloadInfo(string url, string saveFile)
    {
        this.url = url;
        this.saveFile = saveFile;
    }
}
