/*
 * Owner kinds for an attachment; AttachFile casts a stored byte to these values.
 */
namespace Gallery.Entity
{
    public enum AttachBelongTypes
    {
        Article = 1,
        Gallery = 2,
        Topic = 3
    }
}
