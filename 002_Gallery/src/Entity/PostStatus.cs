/*
 * Post visibility, stored as an int. Draft is zero, so an unset PostStatus reads as Draft.
 */
namespace Gallery.Entity
{
    public enum PostStatus
    {
        Public = 1,
        Draft = 0,
        Recycle = -1
    }
}
