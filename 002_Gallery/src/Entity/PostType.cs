/*
 * Post category, stored as an int; an unset value reads as Article (0).
 */
namespace Gallery.Entity
{
    public enum PostType
    {
        Article = 0,
        Gallery = 1,
        Topic = 2
    }
}
