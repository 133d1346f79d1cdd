namespace CALVOVIA.Model
{
    /// <summary>
    /// 读取请求参数的来源
    /// </summary>
    public enum HttpMethod
    {
        Get,
        Post
    }
}
