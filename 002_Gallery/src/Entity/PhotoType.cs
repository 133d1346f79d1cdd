/*
 * Photo category, stored as an int and cast in Photo.SetProperty; its values match PostType one
 * for one.
 */
namespace Gallery.Entity
{
    public enum PhotoType
    {
        Article = 0,
        Gallery = 1,
        Topic = 2
    }
}
