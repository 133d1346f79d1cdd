/*
 * Editor page for creating or editing an article, gallery or topic. LoadPostDetail reads the
 * editor type and post id from the request, loads the post or a blank one, and fetches its photos
 * and attachments using the photo and attach types converted from the editor type. Both the title
 * and UCType are derived from EditorType, and the title also depends on PostId.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;

using CALVOVIA.Common;
using CALVOVIA.Model;

using Gallery.BLL;
using Gallery.Common;
using Gallery.Entity;

namespace Gallery.UI {
    public class PostEditorPage : UserCenterPageBase {
        private PostBo _postBo = BoBase<PostBo>.New;
        private PhotoBo _photoBo = BoBase<PhotoBo>.New;
        private AttachFileBo _attachBo = BoBase<AttachFileBo>.New;
        private TagBo _tagBo = BoBase<TagBo>.New;

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            LoadPostDetail();
        }

        protected override string TruePageTitle {
            get {
                // Throws KeyNotFoundException if EditorType has no entry in PostTypeNameDic.
                // EditorType Gallery with PostId 0 gives "发布图集"; with PostId 5 it gives "编辑图集".
                string typeName = PostTypeNameDic[EditorType];
                string opr;
                if (PostId > 0) {
                    opr = "编辑";
                }
                else {
                    opr = "发布";
                }
                return string.Format(
                    "{0}{1}",
                    opr,//0
                    typeName//1
                    );
            }
        }

        protected PostType EditorType { get; private set; }
        protected PhotoType PhotoType { get; private set; }
        protected AttachBelongTypes AttachType { get; private set; }
        protected override int UCType {
            get {
                // Computed once and cached in _ucType, so the first read fixes the value and must
                // come after LoadPostDetail has set EditorType. The default shares the Article
                // value 100.
                if (!_ucType.HasValue) {
                    switch (EditorType) {
                        case PostType.Article:
                        default:
                            _ucType = 100;
                            break;
                        case PostType.Gallery:
                            _ucType = 101;
                            break;
                        case PostType.Topic:
                            _ucType = 102;
                            break;
                    }
                }
                return _ucType.Value;
            }
        }
        private int? _ucType = null;

        #region Post Detail
        protected int PostId { get; private set; }
        protected Post ThePost { get; private set; }
        protected List<Photo> PhotoList { get; private set; }
        protected List<AttachFile> AttachList { get; private set; }
        private void LoadPostDetail() {
            // EditorType comes from the GET parameter, with Article as the fallback.
            EditorType = Helper.Get<PostType>("EditorType", HttpMethod.Get, PostType.Article);
            PhotoType = LogicHelper.ConvertToPhotoType(EditorType);
            AttachType = LogicHelper.ConvertToAttachType(EditorType);
            PostId = Helper.Get<int>("PostId", 0);
            ThePost = _postBo.GetPost(PostId);
            // When GetPost returns null a blank Post is used; the photo and attachment queries
            // below still run with the requested PostId.
            if (ThePost == null) {
                ThePost = new Post();
            }

            PhotoType photoType = LogicHelper.ConvertToPhotoType(EditorType);
            PhotoList = _photoBo.GetPhotoList(PostId, photoType);

            AttachBelongTypes attachType = LogicHelper.ConvertToAttachType(EditorType);
            AttachList = _attachBo.GetAttachFileList(PostId, attachType);
        }
        #endregion

    }
}
