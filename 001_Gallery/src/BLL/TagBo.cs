using CALVOVIA.Model;

namespace Gallery.BLL
{
  /// <summary>
  /// 标签业务对象；标签随文章在 PostBo.SavePost 中保存
  /// </summary>
  public class TagBo : BoBase<TagBo>
  {
  }
}
