/// <summary>
/// Data holder pairing an asset bundle's path with its integer id; both properties just read and
/// write their backing fields.
/// </summary>
public class MatBundleInfo
{
    private string path;
    /// <summary>
    /// AB包的位置
    /// </summary>
    public string Path {
        get { return path; }
        set { path = value; }
    }

    private int id;
    /// <summary>
    /// AB包的ID
    /// </summary>
    public int Id {
        get { return id; }
        set { id = value; }
    }

    public MatBundleInfo() {
        
    }
}
