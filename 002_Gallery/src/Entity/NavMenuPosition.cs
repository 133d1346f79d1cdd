/*
 * Where a NavMenu entry is shown; the byte backing lets NavMenu cast the stored byte directly.
 */
namespace Gallery.Entity
{
    public enum NavMenuPosition : byte
    {
        Main = 1,
        TopTool = 2,
        FootTool = 3
    }
}
