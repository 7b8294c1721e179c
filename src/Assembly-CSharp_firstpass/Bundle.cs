/*
 * Loads sprites, sprite sheets and TextMeshPro font assets from Resources at the path each
 * descriptor holds.
 */
using TMPro;
using UnityEngine;

internal static class Bundle
{
    public static Sprite SpriteFor(BundleImage image)
    {
        return Resources.Load<Sprite>(image.path);
    }

    public static Sprite[] SpriteSheetFor(BundleImage image)
    {
        // LoadAll returns every sprite at the path, such as sliced sheet frames.
        return Resources.LoadAll<Sprite>(image.path);
    }
    
    public static TMP_FontAsset FontAssetFor(BundleFont font)
    {
        return Resources.Load<TMP_FontAsset>(font.path);
    }
}
