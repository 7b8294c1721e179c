/// <summary>
/// Font asset paths under the Resources Fonts folder; only the class itself can create instances.
/// </summary>
public class BundleFont
{
    private const string fontsFolder = "Fonts/";

    public static BundleFont calibriBold = new BundleFont(fontsFolder + "Calibri Bold SDF");


    public readonly string path;

    private BundleFont(string path)
    {
        this.path = path;
    }
}
