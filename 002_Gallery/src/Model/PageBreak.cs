/*
 * One page's span in a content string. Length is EndIndex minus StartIndex, and GetPageContent
 * cuts that span; for example, start 100 and end 250 give 150 characters.
 */
namespace Gallery.Model
{
    public class PageBreak
    {
        public int Page
        {
            get;
            set;
        }
        public int StartIndex
        {
            get;
            set;
        }
        public int EndIndex
        {
            get;
            set;
        }
        public int Length
        {
            get { return EndIndex - StartIndex; }
        }

        public string GetPageContent(string content)
        {
            return content.Substring(StartIndex, Length);
        }
    }
}
